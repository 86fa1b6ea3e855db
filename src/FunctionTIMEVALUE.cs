/*
 * Registers the TIMEVALUE worksheet function. It parses text with the current culture and returns
 * the time part as a day fraction through FunctionTIME.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    internal class FunctionTIMEVALUE : Function
    {
        /// <summary>
        /// Stored so that the FunctionTIME built in Calculate gets the same location.
        /// </summary>
        private int locationId;
        public FunctionTIMEVALUE(int locationId)
        {
            this.locationId = locationId;
            string[] TIMEVALUEName = { "TIMEVALUE", "TIDSVERDI", "ZEITWERT", "VALHORA", "TEMPSVAL", "ORARIO.VALORE", "VALOR.TEMPO" };

            _ID = 141;
            _Name = "TIMEVALUE";
            LocalName = TIMEVALUEName[this.locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';

        }/* c-s */

        /************************************************************
         * Public methods
         ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {            
            string date = Convert.ToString(Values[0], CultureInfo.CurrentCulture);
            // DateTime.Parse throws FormatException for text it cannot read. Any date part is
            // ignored, and fractions of a second are dropped when the components are taken.
            DateTime dt = DateTime.Parse(date);
            double hour = Convert.ToDouble(dt.Hour);
            double min = Convert.ToDouble(dt.Minute);
            double sec = Convert.ToDouble(dt.Second);
            
            // "14:30:15" gives 52215 seconds, which FunctionTIME returns as 0.60434028.
            return new FunctionTIME(locationId).Calculate(hour, min, sec);
        }/* Calculate */
    }
}
