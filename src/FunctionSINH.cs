/*
 * Implements SINH. The constructor registers id 229 with one value argument and the localized
 * names. Calculate returns the hyperbolic sine of the converted argument.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function SINH</summary>
    internal class FunctionSINH : Function
    {
        public FunctionSINH(int locationId)
        {
            string[] SINHName = { "SINH", "SINH", "SINHYP", "SENOH", "SINH", "SENH", "SENH" };

            _ID = 229;
            _Name = "SINH";
            LocalName = SINHName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionSINH */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Sinh grows quickly: an argument above about 710 gives positive infinity rather
            // than an exception.
            return Math.Sinh(DValues[0]);
        }/* Calculate */
    }
}
