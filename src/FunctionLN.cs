/*
 * Computes the natural logarithm of one argument. The constructor sets the inherited metadata, and
 * Calculate converts the value to a double and takes its log.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function LN</summary>
    internal class FunctionLN : Function
    {
        public FunctionLN(int locationId)
        {
            // All seven entries are the same, so locationId only has to be in range 0 to 6 here.
            string[] LNName = { "LN", "LN", "LN", "LN", "LN", "LN", "LN" };

            _ID = 22;
            _Name = "LN";
            LocalName = LNName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionLN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Log(1) is 0. For 0 it returns negative infinity and for a negative input NaN,
            // rather than throwing.
            return Math.Log(DValues[0]);
        }/* Calculate */
    }
}
