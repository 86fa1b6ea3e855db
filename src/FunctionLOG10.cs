/*
 * Computes the base-10 logarithm of one argument. The constructor sets the inherited metadata, and
 * Calculate converts the value to a double and takes its log.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function LOG10</summary>
    internal class FunctionLOG10 : Function
    {
        public FunctionLOG10(int locationId)
        {
            // All seven names match, so locationId here only has to be in range 0 to 6.
            string[] LOG10Name = { "LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10" };

            _ID = 23;
            _Name = "LOG10";
            LocalName = LOG10Name[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionLOG10 */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Log10(1000) gives 3. Zero gives negative infinity and a negative input NaN,
            // with no exception.
            return Math.Log10(DValues[0]);
        }/* Calculate */
    }
}
