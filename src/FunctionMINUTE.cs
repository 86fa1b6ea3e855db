using System;

namespace Docs.Excel
{
    /// <summary>Class of function MINUTE</summary>
    internal class FunctionMINUTE : Function
    {
        public FunctionMINUTE(int locationId)
        {
            string[] MINUTEName = { "MINUTE", "MINUTT", "MINUTE", "MINUTO", "MINUTE", "MINUTO", "MINUTO" };

            _ID = 72;
            _Name = "MINUTE";
            LocalName = MINUTEName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionMINUTE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Only the time part of the serial is used; text goes through TIMEVALUE.
            return Functions.ExcelDateToCSharp(Values).Minute;
        }/* Calculate */
    }
}
