/*
 * Turns date text into a serial day number: the text is parsed into a DateTime, and its day, month
 * and year go through FunctionDATE's public overload, so both functions share one serial rule.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    /// <summary>Class of function DATEVALUE</summary>
    internal class FunctionDATEVALUE : Function
    {
        /// <summary>
        /// Kept from the constructor so that Calculate can build the FunctionDATE it delegates to.
        /// </summary>
        private int locationId;

        public FunctionDATEVALUE(int locationId)
        {
            this.locationId = locationId;
            string[] DATEVALUEName = { "DATEVALUE", "DATOVERDI", "DATWERT", "FECHANUMERO", "DATEVAL", "DATA.VALORE", "DATA.VALOR" };

            _ID = 140;
            _Name = "DATEVALUE";
            LocalName = DATEVALUEName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionDATEVALUE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Parsed in the current culture, like TIMEVALUE; the time part is dropped.
            DateTime dt = DateTime.Parse(Convert.ToString(Values[0], CultureInfo.CurrentCulture));
            // A new FunctionDATE is built on each call. Text that DateTime.Parse cannot read
            // throws FormatException before this line runs.
            return new FunctionDATE(locationId).Calculate(dt.Day, dt.Month, dt.Year);
        }/* Calculate */
    }
}
