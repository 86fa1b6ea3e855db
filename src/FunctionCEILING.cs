/*
 * Rounds a number up to a multiple of a significance: the constructor declares two value
 * arguments, and Calculate divides, takes the ceiling and multiplies back.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function CEILING</summary>
    internal class FunctionCEILING : Function
    {
        public FunctionCEILING(int locationId)
        {
            string[] CEILINGName = { "CEILING", "AVRUND.GJELDENDE.MULTIPLUM", "OBERGRENZE", "MULTIPLO.SUPERIOR", "PLAFOND", "ARROTONDA.ECCESSO", "ARRED.EXCESSO" };

            _ID = 288;
            _Name = "CEILING";
            LocalName = CEILINGName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionCEILING */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // For example, 2.3 with 0.5 gives Ceiling(4.6) = 5, times 0.5 = 2.5. A negative number
            // moves toward zero, so -2.3 with 1 gives -2. A significance of 0 gives NaN.
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[1] is the number and DValues[0] the significance.
            return Math.Ceiling(DValues[1] / DValues[0]) * DValues[0];
        }/* Calculate */
    }
}
