using System;

namespace Docs.Excel
{
    /// <summary>Class of function HOUR</summary>
    internal class FunctionHOUR : Function
    {
        public FunctionHOUR(int locationId)
        {
            string[] HOURName = { "HOUR", "TIME", "STUNDE", "HORA", "HEURE", "ORA", "HORA" };

            _ID = 71;
            _Name = "HOUR";
            LocalName = HOURName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionHOUR */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Only the time part of the serial is used; text goes through TIMEVALUE.
            return Functions.ExcelDateToCSharp(Values).Hour;
        }/* Calculate */
    }
}
