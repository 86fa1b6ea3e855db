/*
 * Extracts a substring from text given a start and a length. The constructor sets the inherited
 * metadata with one of seven names chosen by locationId. Calculate converts only the two numeric
 * arguments and clamps both to the text.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function MID</summary>
    internal class FunctionMID : Function
    {
        public FunctionMID(int locationId)
        {
            string[] MIDName = { "MID", "DELTEKST", "TEIL", "EXTRAE", "STXT", "STRINGA.ESTRAI", "EXT.TEXTO" };

            _ID = 31;
            _Name = "MID";
            LocalName = MIDName[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionMID */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Values[2] is the text, Values[1] the 1-based start and Values[0] the length.
            string Text = Convert.ToString(Values[2]);
            // Only length and start are converted: DValues[0] is the length and DValues[1] the
            // start.
            double[] DValues = Functions.ObjectToDouble(new object[] { Values[0], Values[1] });
            // Start is clamped to the text length, so a start past the end yields an empty string.
            // For example, "abc" with start 5 gives Start 3.
            int Start = Math.Min((int)DValues[1] - 1, Text.Length);
            // The length is capped at the characters left after Start. For example, "abcdef" with
            // start 2 and length 10 gives Start 1 and length 5, returning "bcdef".
            return Text.Substring(Start, Math.Min((int)DValues[0], Text.Length - Start));
        }/* Calculate */
    }
}
