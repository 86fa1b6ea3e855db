/*
 * Registers the TIME worksheet function and turns hour, minute and second into a fraction of a
 * day. The array overload unpacks the converted values and calls the numeric overload, which
 * FunctionTIMEVALUE also calls directly.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionTIME : Function
    {
        public FunctionTIME(int locationId)
        {
            string[] TIMEName = { "TIME", "TID", "ZEIT", "NSHORA", "TEMPS", "ORARIO", "TEMPO" };

            _ID = 66;
            _Name = "TIME";
            LocalName = TIMEName[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionTIME */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double Hour;
            double Min;
            double Sec;
            double[] DValues;

            DValues = Functions.ObjectToDouble(Values);
            // The third converted value is the hour and the first is the seconds.
            Hour = DValues[2];
            Min = DValues[1];
            Sec = DValues[0];

            return Calculate(Hour, Min, Sec);
        }/* Calculate */

        /// <summary>
        /// Only the hour is range-checked. Minutes and seconds are added as given, so 90 minutes
        /// adds 5400 seconds and negative values lower the total.
        /// </summary>
        public object
        Calculate(double Hour, double Min, double Sec)
        {

            if (Hour > 23)
            {
                // Hours past 23 wrap modulo 24, so 25 becomes 1.
                Hour %= 24;
            }

            if (Hour < 0) { throw new Exception("Incorrect hour value."); }

            double NormalizedValue;

            double Seconds;
            Seconds = Hour * 3600;
            Seconds += Min * 60;
            Seconds += Sec;

            // The total is divided by 86400 seconds per day and rounded to 8 decimals. 6:30:00 is
            // 23400 seconds, and 0.2708333... rounds to 0.27083333.
            NormalizedValue = Seconds * (1.0 / 86400.0);
            NormalizedValue *= 1e8;
            NormalizedValue = Math.Round(NormalizedValue);
            NormalizedValue *= 1e-8;

            return NormalizedValue;
        }/* Calculate */
    }
}
