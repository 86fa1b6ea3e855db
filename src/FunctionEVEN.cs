/*
 * Rounds a number away from zero to the nearest even integer: the constructor declares one value
 * argument, and Calculate works on the absolute value and then restores the sign.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function EVEN</summary>
    internal class FunctionEVEN : Function
    {
        public FunctionEVEN(int locationId)
        {
            string[] EVENName = { "EVEN", "AVRUND.TIL.PARTALL", "GERADE", "REDONDEA.PAR", "PAIR", "PARI", "PAR" };

            _ID = 279;
            _Name = "EVEN";
            LocalName = EVENName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionEVEN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // For example, 3 gives Ceiling(1.5) = 2, times 2 = 4. An even 2 stays 2, and 0 gives 0
            // because Math.Sign(0) is 0.
            double[] DValues = Functions.ObjectToDouble(Values);
            // Rounds away from zero to an even integer, e.g. -1.5 gives -2.
            return Math.Sign(DValues[0]) * Math.Ceiling(Math.Abs(DValues[0]) / 2) * 2;
        }/* Calculate */
    }
}
