/*
 * Evaluates ATAN on one number: the constructor declares a single value argument and the local
 * name, and Calculate converts it with Functions.ObjectToDouble and returns its arctangent in
 * radians.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ATAN</summary>
    internal class FunctionARCTAN : Function
    {
        public FunctionARCTAN(int locationId)
        {
            string[] ARCTANName = { "ATAN", "ARCTAN", "ARCTAN", "ATAN", "ATAN", "ARCTAN", "ATAN" };

            _ID = 18;
            _Name = "ATAN";
            LocalName = ARCTANName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionARCTAN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Atan returns a result between -π/2 and π/2, so 1 gives about 0.785.
            return Math.Atan(DValues[0]);
        }/* Calculate */
    }
}
