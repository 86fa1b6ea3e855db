using System;

namespace Docs.Excel
{
    /// <summary>Class of function ROUNDUP</summary>
    internal class FunctionROUNDUP : Function
    {
        public FunctionROUNDUP(int locationId)
        {
            string[] ROUNDUPName = { "ROUNDUP", "AVRUND.OPP", "AUFRUNDEN", "REDONDEAR.MAS", "ARRONDI.SUP", "ARROTONDA.PER.ECC", "ARRED.PARA.CIMA" };

            _ID = 212;
            _Name = "ROUNDUP";
            LocalName = ROUNDUPName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionROUNDUP */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[0] is the number of digits and DValues[1] the value. Decimal arithmetic
            // keeps 10^digits exact, so 1.1 with 2 digits stays 1.1; -2 digits work to the left of
            // the point, e.g. 1250 gives 1300 (away from zero).
            decimal Precision = (decimal)Math.Pow(10, Math.Truncate(DValues[0]));
            decimal Value = (decimal)DValues[1];
            return (double)(Math.Sign(Value) * Math.Ceiling(Math.Abs(Value) * Precision) / Precision);
        }/* Calculate */
    }
}
