/*
 * Registers the YEAR worksheet function, which returns the calendar year of a spreadsheet date
 * serial counted from the same base as WEEKDAY.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionYEAR : Function
    {
        #region Constructor
        public FunctionYEAR(int locationId)
        {
            string[] YEARName = { "YEAR", "ÅR", "JAHR", "AÑO", "ANNEE", "ANNO", "ANO" };
                    
            _ID = 69;
            _Name = "YEAR";
            LocalName = YEARName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* c-s */
        #endregion       

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues;
            DateTime dt = new DateTime(1899, 12, 31, 0, 0, 0);

            DValues = Functions.ObjectToDouble(Values);

            // As in WEEKDAY, serials from 59 up lose one day before the addition.
            if (DValues[0] >= 59)
            {
                //Excel Documentation: Except when the system is using 1904 date windowing; 
                //in that case, it's 1.
                DValues[0]--;
            }
            // A fractional part only adds a time of day and does not change the year. Serial 367
            // becomes 366 days after 1899-12-31, which is 1901-01-01, so 1901 is returned.
            dt = dt.AddDays(DValues[0]);
            return dt.Year;
        }/* Calculate  YEAR */
    }
}
