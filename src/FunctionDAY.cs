using System;

namespace Docs.Excel
{
    /// <summary>Class of function DAY</summary>
    internal class FunctionDAY : Function
    {
        public FunctionDAY(int locationId)
        {
            string[] DAYName = { "DAY", "DAG", "TAG", "DIA", "JOUR", "GIORNO", "DIA" };

            _ID = 67;
            _Name = "DAY";
            LocalName = DAYName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionDAY */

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
            DateTime dt = new DateTime(1899, 12, 31, 0, 0, 0).AddDays(DValues[0]);
            return dt.Day;
        }/* Calculate */
    }
}
