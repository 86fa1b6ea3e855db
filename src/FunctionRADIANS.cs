/*
 * Converts degrees to radians. The constructor sets the inherited metadata with one of seven names
 * chosen by locationId, and Calculate converts the value to a double and scales it.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function RADIANS</summary>
    internal class FunctionRADIANS : Function
    {
        public FunctionRADIANS(int locationId)
        {
            string[] RADIANSName = { "RADIANS", "RADIANER", "BOGENMASS", "RADIANES", "RADIANS", "RADIANTI", "RADIANOS" };

            _ID = 342;
            _Name = "RADIANS";
            LocalName = RADIANSName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionRADIANS */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // For example, 180 degrees gives Math.PI, 90 gives Math.PI / 2, and -45 gives -Math.PI
            // / 4.
            return DValues[0] * Math.PI / 180;
        }/* Calculate */
    }
}
