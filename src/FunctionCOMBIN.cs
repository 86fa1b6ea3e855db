/*
 * Counts the ways to choose items from a set: the constructor declares two value arguments, and
 * Calculate truncates both and builds the binomial coefficient as a running product.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function COMBIN</summary>
    internal class FunctionCOMBIN : Function
    {
        public FunctionCOMBIN(int locationId)
        {
            string[] COMBINName = { "COMBIN", "KOMBINASJON", "KOMBIN", "COMBINAT", "COMBIN", "COMBINAZIONE", "COMBIN" };

            _ID = 276;
            _Name = "COMBIN";
            LocalName = COMBINName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionCOMBIN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[1] is the number of items and DValues[0] the number chosen.
            double N = Math.Truncate(DValues[1]);
            double K = Math.Truncate(DValues[0]);
            double Result = 1;
            for (int i = 1; i <= K; i++)
            {
                // Each step multiplies first and then divides. For N 5 and K 2: 1*4/1 = 4, then
                // 4*5/2 = 10. A K above N hits a zero factor and gives 0, a K of 0 or less skips
                // the loop and gives 1, and Math.Round removes floating-point drift.
                Result = Result * (N - K + i) / i;
            }
            return Math.Round(Result);
        }/* Calculate */
    }
}
