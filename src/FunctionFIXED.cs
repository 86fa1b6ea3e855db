using System;

namespace Docs.Excel
{
    /// <summary>Class of function FIXED</summary>
    internal class FunctionFIXED : Function
    {
        public FunctionFIXED(int locationId)
        {
            string[] FIXEDName = { "FIXED", "FASTSATT", "FEST", "DECIMAL", "CTXT", "FISSO", "FIXA" };

            _ID = 14;
            _Name = "FIXED";
            LocalName = FIXEDName[locationId];
            _MinPar = 1;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionFIXED */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            System.Globalization.CultureInfo EnUSCC = new System.Globalization.CultureInfo("en-US", false);
            // Last argument first: the number is at the highest index, the decimals (default 2)
            // below it and a true no_commas value (index 0 of three) drops the group separators.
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
            // Formatted in the current culture, like TEXT.
            string Format = (Last == 2 && Convert.ToBoolean(Values[0], EnUSCC)) ? "F" : "N";
            return Value.ToString(Format + Decimals);
        }/* Calculate */
    }
}
