/*
 * Registers the TAN worksheet function and returns the tangent of its single argument.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionTAN : Function
    {
        public FunctionTAN(int locationId)
        {
            string[] TANName = { "TAN", "TAN", "TAN", "TAN", "TAN", "TAN", "TAN" };

            _ID = 17;
            _Name = "TAN";
            LocalName = TANName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionTAN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers;
            DNumbers = Functions.ObjectToDouble(Values);
            // Math.Tan works in radians, so an angle in degrees must be converted first;
            // 0.7853981634 (pi/4) gives about 1.
            return Math.Tan(DNumbers[0]);
        }/* Calculate */
    }
}
