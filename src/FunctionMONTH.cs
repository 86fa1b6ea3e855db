using System;

namespace Docs.Excel
{
    /// <summary>Class of function MONTH</summary>
    internal class FunctionMONTH : Function
    {
        public FunctionMONTH(int locationId)
        {
            // The local name is picked by locationId, which must be 0 to 6.
            string[] MONTHName = { "MONTH", "MÅNED", "MONAT", "MES", "MOIS", "MESE", "MÊS" };

            _ID = 68;
            _Name = "MONTH";
            LocalName = MONTHName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionMONTH */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Serials count days from 1899-12-31; above 59 one day is taken off, as in
            // BasicExcelCell, so 61 is 1900-03-01.
            if (DValues[0] > 59) DValues[0]--;
            // Serial 59 is 1900-02-28, and 60 also falls in February. A fraction only adds a time
            // of day.
            DateTime dt = new DateTime(1899, 12, 31, 0, 0, 0).AddDays(DValues[0]);
            return dt.Month;
        }/* Calculate */
    }
}
