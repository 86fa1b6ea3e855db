/*
 * Evaluates the hyperbolic cosine of one number: the constructor declares one value argument, and
 * Calculate converts it to double and passes it to Math.Cosh.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function COSH</summary>
    internal class FunctionCOSH : Function
    {
        public FunctionCOSH(int locationId)
        {
            string[] COSHName = { "COSH", "COSH", "COSHYP", "COSH", "COSH", "COSH", "COSH" };

            _ID = 230;
            _Name = "COSH";
            LocalName = COSHName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionCOSH */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // The result is never below 1, so 0 gives 1. It grows quickly enough that large inputs
            // of either sign overflow to positive infinity.
            return Math.Cosh(DValues[0]);
        }/* Calculate */
    }
}
