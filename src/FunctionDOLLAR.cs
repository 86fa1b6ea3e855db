using System;

namespace Docs.Excel
{
    /// <summary>Class of function DOLLAR</summary>
    internal class FunctionDOLLAR : Function
    {
        public FunctionDOLLAR(int locationId)
        {
            string[] DOLLARName = { "DOLLAR", "VALUTA", "DM", "MONEDA", "EURO", "VALUTA", "MOEDA" };

            _ID = 13;
            _Name = "DOLLAR";
            LocalName = DOLLARName[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionDOLLAR */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Last argument first: the number is at the highest index, the decimals (default 2)
            // below it.
            int Last = Values.Length - 1;
            double Value = Functions.ObjectToDouble(new object[] { Values[Last] })[0];
            double Decimals = Last >= 1 ? Math.Truncate(Functions.ObjectToDouble(new object[] { Values[Last - 1] })[0]) : 2;
            // Negative decimals round to the left of the point, e.g. 1234.5 with -2 gives 1200.
            if (Decimals < 0)
            {
                double Precision = Math.Pow(10, -Decimals);
                Value = Math.Round(Value / Precision, MidpointRounding.AwayFromZero) * Precision;
                Decimals = 0;
            }
            Value = Math.Round(Value, (int)Decimals, MidpointRounding.AwayFromZero);
            // The currency format of the current culture.
            return Value.ToString("C" + Decimals);
        }/* Calculate */
    }
}
