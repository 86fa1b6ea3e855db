/*
 * Implements SUBSTITUTE with three or four value arguments. Calculate reads the text, the search
 * text and the replacement from the end of the argument array. It then replaces every occurrence,
 * or, when a fourth argument is given, only the occurrence with that number.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function SUBSTITUTE</summary>
    internal class FunctionSUBSTITUTE : Function
    {
        public FunctionSUBSTITUTE(int locationId)
        {
            string[] SUBSTITUTEName = { "SUBSTITUTE", "BYTT.UT", "WECHSELN", "SUSTITUIR", "SUBSTITUE", "SOSTITUISCI", "SUBST" };

            _ID = 120;
            _Name = "SUBSTITUTE";
            LocalName = SUBSTITUTEName[locationId];
            _MinPar = 3;
            _MaxPar = 4;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionSUBSTITUTE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Last argument first: with four values [3] is the text, [2] the old text, [1] the
            // new text and [0] the instance to replace; with three all instances are replaced.
            int Last = Values.Length - 1;
            string Text = Convert.ToString(Values[Last]);
            string Old = Convert.ToString(Values[Last - 1]);
            string New = Convert.ToString(Values[Last - 2]);
            // An empty search text returns the input unchanged; string.Replace would throw on an
            // empty old value.
            if (Old == "") return Text;
            // Last is 2 only when there are three arguments. This Replace compares ordinally and
            // replaces every match.
            if (Last == 2) return Text.Replace(Old, New);
            int Instance = (int)Functions.ObjectToDouble(new object[] { Values[0] })[0];
            int Index = -1;
            // Each pass searches from one past the previous match, so overlapping matches count.
            // For example, in "aaa" with the search text "aa", instance 2 is found at index 1.
            for (int i = 0; i < Instance; i++)
            {
                Index = Text.IndexOf(Old, Index + 1, StringComparison.Ordinal);
                // If the text has fewer occurrences than the instance asked for, the text is
                // returned as it is.
                if (Index < 0) return Text;
            }
            // Example: "a-b-c" with old "-", new "+" and instance 2 finds index 3 and gives
            // "a-b+c".
            return Text.Remove(Index, Old.Length).Insert(Index, New);
        }/* Calculate */
    }
}
