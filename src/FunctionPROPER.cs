/*
 * Capitalizes each word of one text argument. The constructor sets the inherited metadata with one
 * of seven names chosen by locationId. Calculate lowers the whole text, then raises each letter
 * that starts the text or follows a non-letter.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function PROPER</summary>
    internal class FunctionPROPER : Function
    {
        public FunctionPROPER(int locationId)
        {
            string[] PROPERName = { "PROPER", "STOR.FORBOKSTAV", "GROSS2", "NOMPROPIO", "NOMPROPRE", "MAIUSC.INIZ", "INICIAL.MAIÚSCULA" };

            _ID = 114;
            _Name = "PROPER";
            LocalName = PROPERName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionPROPER */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Lowering first means only word starts end up upper case, so "hELLO wORLD" becomes
            // "Hello World". A null argument becomes an empty string.
            char[] Text = Convert.ToString(Values[0]).ToLower().ToCharArray();
            // A letter that follows a non-letter (or starts the text) is made upper case.
            for (int i = 0; i < Text.Length; i++)
            {
                // Text[i - 1] may already have been raised, which does not matter because a case
                // change keeps a letter a letter. Digits and apostrophes count as non-letters, so
                // "2nd" becomes "2Nd" and "o'neil" becomes "O'Neil".
                if (i == 0 || !Char.IsLetter(Text[i - 1])) Text[i] = Char.ToUpper(Text[i]);
            }
            return new string(Text);
        }/* Calculate */
    }
}
