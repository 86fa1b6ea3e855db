/*
 * Implements SLN, the straight-line depreciation per period. The constructor registers id 142 with
 * three value arguments. Calculate converts all three to doubles and divides cost minus salvage by
 * life.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function SLN</summary>
    internal class FunctionSLN : Function
    {
        public FunctionSLN(int locationId)
        {
            string[] SLNName = { "SLN", "LINAVS", "LIA", "SLN", "AMORLIN", "AMMORT.COST", "AMORT" };

            _ID = 142;
            _Name = "SLN";
            LocalName = SLNName[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionSLN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Example: cost 1000, salvage 100 and life 9 give (1000 - 100) / 9 = 100. A life of 0
            // is a double division, so it yields infinity or NaN instead of throwing.
            double[] DNumbers = Functions.ObjectToDouble(Values);
            // DNumbers[2] is the cost, [1] the salvage and [0] the life.
            return (DNumbers[2] - DNumbers[1]) / DNumbers[0];
        }/* Calculate */
    }
}
