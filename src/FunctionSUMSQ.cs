/*
 * Registers the SUMSQ worksheet function and evaluates it as the sum of the squares of all
 * converted argument values.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionSUMSQ : Function
    {
        public FunctionSUMSQ(int locationId)
        {
            string[] SUMSQName = { "SUMSQ", "SUMMERKVADRAT", "QUADRATESUMME", "SUMA.CUADRADOS", "SOMME.CARRES", "SOMMA.Q", "SOMARQUAD" };

            _ID = 321;
            _Name = "SUMSQ";
            LocalName = SUMSQName[locationId];
            // At least one argument is required, unlike SUM, which accepts none.
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionSUMSQ */

        /************************************************************
         * Public methods
         ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double Result = 0;
            double[] DNumbers;

            DNumbers = Functions.ObjectToDouble(Values);

            foreach (double DNumber in DNumbers)
            {

                // Each value is squared with Math.Pow, so negatives count positively: 3 and -4
                // give 9 + 16 = 25.
                Result = Result + Math.Pow(DNumber, 2.0);
            }

            return Result;
        }
    }
}
