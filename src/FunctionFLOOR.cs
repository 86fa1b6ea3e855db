/*
 * Computes a two-argument floor to a multiple. The constructor fills the inherited metadata fields
 * and takes the display name from a seven-entry table, so locationId must be 0 to 6 or the
 * indexing throws IndexOutOfRangeException. Calculate converts both arguments to doubles and
 * rounds the number down by whole multiples of the significance.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function FLOOR</summary>
    internal class FunctionFLOOR : Function
    {
        public FunctionFLOOR(int locationId)
        {
            string[] FLOORName = { "FLOOR", "AVRUND.GJELDENDE.MULTIPLUM.NED", "UNTERGRENZE", "MULTIPLO.INFERIOR", "PLANCHER", "ARROTONDA.DIFETTO", "ARRED.DEFEITO" };

            _ID = 285;
            _Name = "FLOOR";
            LocalName = FLOORName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionFLOOR */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[1] is the number and DValues[0] the significance.
            return Math.Floor(DValues[1] / DValues[0]) * DValues[0];
        }/* Calculate */
    }
}
