/*
 * Finds the smallest of up to thirty arguments. The constructor marks every parameter slot with
 * class 'R'. Calculate converts all values to doubles, skips the empty ones and keeps a running
 * minimum.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function MIN</summary>
    internal class FunctionMIN : Function
    {
        public FunctionMIN(int locationId)
        {
            string[] MINName = { "MIN", "MIN", "MIN", "MIN", "MIN", "MIN", "MÍNIMO" };

            _ID = 6;
            _Name = "MIN";
            LocalName = MINName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionMIN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers = Functions.ObjectToDouble(Values);
            double Result = 0;
            int Count = 0;
            // Empty values are skipped, not counted as 0.
            for (int i = 0; i < DNumbers.Length; i++)
            {
                // Values and DNumbers share the index i, so this relies on the converted array
                // holding one double per value in the same order.
                if (Values[i] == null || Values[i].ToString() == "") continue;
                // Count == 0 lets the first non-empty value seed Result. That way all-positive
                // input such as 5 and 2 returns 2, not the starting 0.
                if (Count == 0 || DNumbers[i] < Result) Result = DNumbers[i];
                Count++;
            }
            // No values give 0.
            return Result;
        }/* Calculate */
    }
}
