using System;

namespace Docs.Excel
{
    /// <summary>Class of function DATE</summary>
    internal class FunctionDATE : Function
    {
        public FunctionDATE(int locationId)
        {
            string[] DATEName = { "DATE", "DATO", "DATUM", "FECHA", "DATE", "DATA", "DATA" };

            _ID = 65;
            _Name = "DATE";
            LocalName = DATEName[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionDATE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Values[2] is the year, Values[1] the month and Values[0] the day.
            return Calculate(DValues[0], DValues[1], DValues[2]);
        }/* Calculate */

        /// <summary>
        /// Public overload so that TODAY, NOW and DATEVALUE can reuse the same serial rule.
        /// </summary>
        public object
        Calculate(double Day, double Month, double Year)
        {
            // Years below 1900 are counted from 1900; months and days outside their range
            // carry over, e.g. month 13 is January of the next year.
            if (Year < 1900) Year += 1900;
            DateTime dt = new DateTime((int)Year, 1, 1).AddMonths((int)Month - 1).AddDays((int)Day - 1);
            // Serials count days from 1899-12-31; from 1900-03-01 on one is added for the
            // 1900-02-29 that Excel counts, so 1900-03-01 is 61.
            double Result = (dt - new DateTime(1899, 12, 31, 0, 0, 0)).Days;
            if (Result >= 60) Result++;
            return Result;
        }/* Calculate */
    }
}
