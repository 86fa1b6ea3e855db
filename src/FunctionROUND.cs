using System;

namespace Docs.Excel
{
    /// <summary>Class of function ROUND</summary>
    internal class FunctionROUND : Function
    {
        public FunctionROUND(int locationId)
        {
            string[] ROUNDName = { "ROUND", "AVRUND", "RUNDEN", "REDONDEAR", "ARRONDI", "ARROTONDA", "ARRED" };

            _ID = 27;
            _Name = "ROUND";
            LocalName = ROUNDName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionROUND */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[0] is the number of digits and DValues[1] the value. Decimal arithmetic
            // keeps 10^digits exact, so 1.1 with 2 digits stays 1.1; -2 digits work to the left of
            // the point, e.g. 1250 gives 1300 (halves away from zero).
            decimal Precision = (decimal)Math.Pow(10, Math.Truncate(DValues[0]));
            decimal Value = (decimal)DValues[1];
            return (double)(Math.Round(Value * Precision, MidpointRounding.AwayFromZero) / Precision);
        }/* Calculate */
    }
}
