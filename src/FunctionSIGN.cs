/*
 * Implements SIGN. The constructor registers id 26 with one value argument. Calculate converts
 * that argument to a double and returns -1, 0 or 1, also as a double.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function SIGN</summary>
    internal class FunctionSIGN : Function
    {
        public FunctionSIGN(int locationId)
        {
            string[] SIGNName = { "SIGN", "FORTEGN", "VORZEICHEN", "SIGNO", "SIGNE", "SEGNO", "SINAL" };

            _ID = 26;
            _Name = "SIGN";
            LocalName = SIGNName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionSIGN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Sign throws ArithmeticException for a NaN double, so a NaN argument gives no
            // result.
            return (double)Math.Sign(DValues[0]);
        }/* Calculate */
    }
}
