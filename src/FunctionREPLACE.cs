/*
 * Replaces part of a text with new text. The constructor sets the inherited metadata with one of
 * seven names chosen by locationId. Calculate converts the start and count, clamps them to the old
 * text, then removes and inserts at that position.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function REPLACE</summary>
    internal class FunctionREPLACE : Function
    {
        public FunctionREPLACE(int locationId)
        {
            string[] REPLACEName = { "REPLACE", "ERSTATT", "ERSETZEN", "REEMPLAZAR", "REMPLACER", "RIMPIAZZA", "SUBSTITUIR" };

            _ID = 119;
            _Name = "REPLACE";
            LocalName = REPLACEName[locationId];
            _MinPar = 4;
            _MaxPar = 4;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionREPLACE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Values[3] is the old text, Values[2] the 1-based start, Values[1] the number of
            // characters and Values[0] the new text.
            string Text = Convert.ToString(Values[3]);
            // DValues[0] is the start and DValues[1] the count, in the order they are put in the
            // array.
            double[] DValues = Functions.ObjectToDouble(new object[] { Values[2], Values[1] });
            // Start is clamped to the text length, so a start past the end appends. For example,
            // "abc" with start 9, count 1 and new "X" gives Start 3 and "abcX".
            int Start = Math.Min((int)DValues[0] - 1, Text.Length);
            // Count is capped at the characters left. For example, "abcdef" with start 3, count 10
            // and new "Z" gives Start 2 and Count 4, returning "abZ".
            int Count = Math.Min((int)DValues[1], Text.Length - Start);
            // Removal comes before insertion at the same index, so the new text may be longer or
            // shorter than the part it replaces.
            return Text.Remove(Start, Count).Insert(Start, Convert.ToString(Values[0]));
        }/* Calculate */
    }
}
