/*
 * Registers the SYD worksheet function and computes sum-of-years'-digits depreciation for one
 * period from exactly four converted values.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionSYD : Function
    {
        public FunctionSYD(int locationId)
        {
            string[] SYDName = { "SYD", "ÅRSAVS", "DIA", "SYD", "SYD", "AMMORT.ANNUO", "AMORTD" };

            _ID = 143;
            _Name = "SYD";
            LocalName = SYDName[locationId];
            _MinPar = 4;
            _MaxPar = 4;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionSYD */

        /************************************************************
         * Public methods
         ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers;
            double Value;
            double RemainingLife;
            double Life;


            double SummatoryYearsDigits;
            double PeriodDepreciationExpense;

            DNumbers = Functions.ObjectToDouble(Values);

            // Index 3 minus index 2 is the depreciable amount, index 1 is the life and index 0 is
            // the period. RemainingLife therefore counts the period itself.
            Value = DNumbers[3] - DNumbers[2];
            RemainingLife = DNumbers[1] - DNumbers[0] + 1;
            Life = DNumbers[1];

            PeriodDepreciationExpense = (Value) * RemainingLife;
            // Doubling here takes the place of dividing the digit sum Life*(Life+1) by 2. An
            // amount of 22500 with Life 10 and period 1 gives 22500*10*2 / (10*11) = 4090.91.
            PeriodDepreciationExpense *= 2;
            SummatoryYearsDigits = Life * (Life + 1);

            return PeriodDepreciationExpense / SummatoryYearsDigits;
        }/* Calculate */
    }
}
