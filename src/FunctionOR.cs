/*
 * Computes a logical OR over up to thirty arguments. The constructor marks every parameter slot
 * with class 'R'. Calculate converts each non-empty value to bool with a fixed en-US culture and
 * combines the results.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function OR</summary>
    internal class FunctionOR : Function
    {
        public FunctionOR(int locationId)
        {
            string[] ORName = { "OR", "ELLER", "ODER", "O", "OU", "O", "OU" };

            _ID = 37;
            _Name = "OR";
            LocalName = ORName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionOR */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            System.Globalization.CultureInfo EnUSCC = new System.Globalization.CultureInfo("en-US", false);
            bool Result = false;
            // Empty values are skipped; numbers count as true when not 0.
            for (int i = 0; i < Values.Length; i++)
            {
                if (Values[i] == null || Values[i].ToString() == "") continue;
                // The non-short-circuit | converts every non-empty value even after one is true.
                // Any value that cannot become a bool therefore still throws.
                Result = Result | Convert.ToBoolean(Values[i], EnUSCC);
            }
            // When every value is null or empty, the result stays false.
            return Result;
        }/* Calculate */
    }
}
