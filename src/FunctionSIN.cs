/*
 * Implements SIN. The constructor registers id 15 with one value argument and a name for each
 * location. Calculate converts the argument to a double and returns its sine.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function SIN</summary>
    internal class FunctionSIN : Function
    {
        public FunctionSIN(int locationId)
        {
            string[] SINName = { "SIN", "SIN", "SIN", "SENO", "SIN", "SEN", "SEN" };

            _ID = 15;
            _Name = "SIN";
            LocalName = SINName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionSIN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // The argument is in radians, so 1.5707963 gives about 1. Math.Sin returns NaN for an
            // infinite argument.
            return Math.Sin(DValues[0]);
        }/* Calculate */
    }
}
