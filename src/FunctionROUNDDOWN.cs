using System;

namespace Docs.Excel
{
    /// <summary>Class of function ROUNDDOWN</summary>
    internal class FunctionROUNDDOWN : Function
    {
        public FunctionROUNDDOWN(int locationId)
        {
            string[] ROUNDDOWNName = { "ROUNDDOWN", "AVRUND.NED", "ABRUNDEN", "REDONDEAR.MENOS", "ARRONDI.INF", "ARROTONDA.PER.DIF", "ARRED.PARA.BAIXO" };

            _ID = 213;
            _Name = "ROUNDDOWN";
            LocalName = ROUNDDOWNName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionROUNDDOWN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[0] is the number of digits and DValues[1] the value. Decimal arithmetic
            // keeps 10^digits exact, so 1.1 with 2 digits stays 1.1; -2 digits work to the left of
            // the point, e.g. 1250 gives 1200 (toward zero).
            decimal Precision = (decimal)Math.Pow(10, Math.Truncate(DValues[0]));
            decimal Value = (decimal)DValues[1];
            return (double)(Math.Truncate(Value * Precision) / Precision);
        }/* Calculate */
    }
}
