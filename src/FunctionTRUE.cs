/*
 * Registers the TRUE worksheet function, which takes no arguments and always returns the boolean
 * true.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionTRUE : Function
    {
        public FunctionTRUE(int locationId)
        {
            string[] TRUEName = { "TRUE", "SANN", "WAHR", "VERDADERO", "VRAI", "VERO", "VERDADEIRO" };

            _ID = 34;
            _Name = "TRUE";
            LocalName = TRUEName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            // With _MaxPar at 0, the parameter class array is empty.
            _ParamClass = new char[_MaxPar];
        }/* FunctionTRUE */

        /************************************************************
         * Public methods
         ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            return true;
        }/* Calculate */
    }
}
