/*
 * Returns the current local date and time as one number. The constructor keeps locationId.
 * Calculate builds a date helper and a time helper with it and adds their results.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function NOW</summary>
    internal class FunctionNOW : Function
    {
        /// <summary>
        /// Kept so Calculate can build FunctionDATE and FunctionTIME with the same locationId.
        /// </summary>
        private int locationId;

        public FunctionNOW(int locationId)
        {
            this.locationId = locationId;
            string[] NOWName = { "NOW", "NÅ", "JETZT", "AHORA", "MAINTENANT", "ADESSO", "AGORA" };

            _ID = 74;
            _Name = "NOW";
            LocalName = NOWName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
        }/* FunctionNOW */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Local time: the date serial plus the time of day.
            DateTime dt = DateTime.Now;
            // The cast requires FunctionDATE.Calculate to return a boxed double; any other type
            // makes the unboxing throw InvalidCastException.
            double Date = (double)new FunctionDATE(locationId).Calculate(dt.Day, dt.Month, dt.Year);
            // Seconds are the finest unit passed, so the milliseconds of DateTime.Now are dropped.
            // The same double cast rule holds for FunctionTIME.
            return Date + (double)new FunctionTIME(locationId).Calculate(dt.Hour, dt.Minute, dt.Second);
        }/* Calculate */
    }
}
