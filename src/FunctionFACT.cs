/*
 * Computes a factorial: the constructor declares one value argument, and Calculate multiplies the
 * integers from 2 up to the argument.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function FACT</summary>
    internal class FunctionFACT : Function
    {
        public FunctionFACT(int locationId)
        {
            string[] FACTName = { "FACT", "FAKULTET", "FAKULTÄT", "FACT", "FACT", "FATTORIALE", "FATORIAL" };

            _ID = 184;
            _Name = "FACT";
            LocalName = FACTName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionFACT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Because Result starts at 1, an argument of 0, 1 or any negative number skips the
            // loop and returns 1.
            double Result = 1;
            // The fraction is dropped, e.g. 4.9 gives 24.
            for (int i = 2; i <= DValues[0]; i++)
            {
                // For example, 5 builds 2*3*4*5 = 120. Past 170 the double product overflows to
                // positive infinity.
                Result *= i;
            }
            return Result;
        }/* Calculate */
    }
}
