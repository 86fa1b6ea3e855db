/*
 * Implements SQRT. The constructor registers id 20 with one value argument. Calculate converts the
 * argument to a double and returns its square root.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function SQRT</summary>
    internal class FunctionSQRT : Function
    {
        public FunctionSQRT(int locationId)
        {
            string[] SQRTName = { "SQRT", "ROT", "WURZEL", "RAIZ", "RACINE", "RADQ", "RAIZQ" };

            _ID = 20;
            _Name = "SQRT";
            LocalName = SQRTName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionSQRT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Sqrt returns NaN for a negative argument instead of throwing, so an input of -4
            // yields NaN.
            return Math.Sqrt(DValues[0]);
        }/* Calculate */
    }
}
