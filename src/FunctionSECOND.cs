using System;

namespace Docs.Excel
{
    /// <summary>Class of function SECOND</summary>
    internal class FunctionSECOND : Function
    {
        public FunctionSECOND(int locationId)
        {
            string[] SECONDName = { "SECOND", "SEKUND", "SEKUNDE", "SEGUNDO", "SECONDE", "SECONDO", "SEGUNDO" };

            _ID = 73;
            _Name = "SECOND";
            LocalName = SECONDName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionSECOND */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Only the time part of the serial is used; text goes through TIMEVALUE.
            return Functions.ExcelDateToCSharp(Values).Second;
        }/* Calculate */
    }
}
