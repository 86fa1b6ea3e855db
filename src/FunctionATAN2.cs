/*
 * Evaluates ATAN2 from two numbers: the constructor declares exactly two value arguments, and
 * Calculate converts both with Functions.ObjectToDouble and returns the angle in radians.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ATAN2</summary>
    internal class FunctionATAN2 : Function
    {
        public FunctionATAN2(int locationId)
        {
            string[] ATAN2Name = { "ATAN2", "ARCTAN2", "ARCTAN2", "ATAN2", "ATAN2", "ARCTAN.2", "ATAN2" };

            _ID = 97;
            _Name = "ATAN2";
            LocalName = ATAN2Name[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionATAN2 */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Because arguments arrive last first, ATAN2(1, 0) reaches this method as [0, 1], and
            // Math.Atan2(0, 1) returns 0. When both values are zero the result is 0, not an error.
            double[] DValues = Functions.ObjectToDouble(Values);
            // ATAN2(x, y): DValues[1] is x and DValues[0] is y.
            return Math.Atan2(DValues[0], DValues[1]);
        }/* Calculate */
    }
}
