/*
 * Computes a logical AND over up to 30 arguments: the constructor fixes the function's number,
 * local name and argument limits, and Calculate folds every non-empty value into one boolean.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function AND</summary>
    internal class FunctionAND : Function
    {
        public FunctionAND(int locationId)
        {
            // One name per locale, chosen by locationId, so a locationId outside 0 to 6 throws
            // IndexOutOfRangeException.
            string[] ANDName = { "AND", "OG", "UND", "Y", "ET", "E", "E" };

            _ID = 36;
            _Name = "AND";
            LocalName = ANDName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionAND */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            System.Globalization.CultureInfo EnUSCC = new System.Globalization.CultureInfo("en-US", false);
            bool Result = true;
            // Empty values are skipped; numbers count as true when not 0.
            for (int i = 0; i < Values.Length; i++)
            {
                if (Values[i] == null || Values[i].ToString() == "") continue;
                // The & is not short-circuit, so every later value is still converted. Text that
                // is not a boolean throws FormatException even after a false. For example, true,
                // empty, 0 gives false, and input that is all empty stays true.
                Result = Result & Convert.ToBoolean(Values[i], EnUSCC);
            }
            return Result;
        }/* Calculate */
    }
}
