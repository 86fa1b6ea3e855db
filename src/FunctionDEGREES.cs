/*
 * Converts an angle from radians to degrees: the constructor declares one value argument, and
 * Calculate converts it to double and scales it by 180/π.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function DEGREES</summary>
    internal class FunctionDEGREES : Function
    {
        public FunctionDEGREES(int locationId)
        {
            string[] DEGREESName = { "DEGREES", "GRADER", "GRAD", "GRADOS", "DEGRES", "GRADI", "GRAUS" };

            _ID = 343;
            _Name = "DEGREES";
            LocalName = DEGREESName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionDEGREES */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // For example, π gives 180, and 1 gives about 57.3.
            return DValues[0] * 180 / Math.PI;
        }/* Calculate */
    }
}
