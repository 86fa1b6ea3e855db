/*
 * Registers the TRUNC worksheet function, which cuts a number toward zero at a given number of
 * digits. The digit count picks a power of ten; the number is divided by it, truncated and
 * multiplied back.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionTRUNC : Function
    {
        #region Constructor
        public FunctionTRUNC(int locationId)
        {
            string[] TRUNCName = { "TRUNC", "AVKORT", "KÜRZEN", "TRUNCAR", "TRONQUE", "TRONCA", "TRUNCAR" };

            _ID = 197;
            _Name = "TRUNC";
            LocalName = TRUNCName[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }/* c-s */
        #endregion

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues;
            double TruncIndex;

            // With one value the digits are 0.
            if (Values.Length == 1) Values = new object[] { 0, Values[0] };
            DValues = Functions.ObjectToDouble(Values);
            // DValues[0] holds the digits and DValues[1] the number. Only the sign of the digits
            // chooses which branch builds Precision.
            int Sign = Math.Sign(DValues[0]);
            double Value = 0;
            double Precision = 0;

            if (Sign > 0)
            {
                // Positive digits start at 0.1 and multiply by 0.1 per further digit, so 2 gives
                // 0.01. Then 1234.567 becomes 123456.7, is truncated to 123456, and the result is
                // 1234.56.
                Precision = 0.1;
                DValues[0] = Math.Abs(DValues[0]);
                for (byte i = 1; i < DValues[0]; i++)
                {
                    Precision *= 0.1;
                }
            }

            if (Sign == 0)
            {
                Precision = 1.0;
            }

            if (Sign < 0)
            {
                // Negative digits give a factor of 10 per digit, so -2 gives 100. Then 1234.567
                // becomes 12.34567, is truncated to 12, and the result is 1200.
                Precision = 10;
                DValues[0] = Math.Abs(DValues[0]);
                for (byte i = 1; i < DValues[0]; i++)
                {
                    Precision *= 10;
                }
            }

            // Decimal arithmetic keeps 0.29 with 2 digits at 29, where doubles give 28.999….
            TruncIndex = (double)((decimal)DValues[1] / (decimal)Precision);
            // Math.Truncate rounds toward zero, so -1.79 with 0 digits gives -1, not -2.
            double Truncated = Math.Truncate(TruncIndex);
            Value = (double)((decimal)Truncated * (decimal)Precision);

            return Value;
        }/* Calculate */
    }
}
