/*
 * Compares two values as text: the constructor declares two value arguments, and Calculate
 * converts both with Convert.ToString and returns whether the strings are equal. A null becomes an
 * empty string, so null and empty text compare equal. Numbers are formatted in the current culture
 * before the comparison.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function EXACT</summary>
    internal class FunctionEXACT : Function
    {
        public FunctionEXACT(int locationId)
        {
            string[] EXACTName = { "EXACT", "EKSAKT", "IDENTISCH", "IGUAL", "EXACT", "IDENTICO", "EXACTO" };

            _ID = 117;
            _Name = "EXACT";
            LocalName = EXACTName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionEXACT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Case-sensitive comparison.
            return Convert.ToString(Values[1]) == Convert.ToString(Values[0]);
        }/* Calculate */
    }
}
