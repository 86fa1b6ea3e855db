/*
 * Negates one argument as a boolean. The constructor sets the inherited metadata with one of seven
 * names chosen by locationId, and Calculate converts the value to bool and inverts it.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function NOT</summary>
    internal class FunctionNOT : Function
    {
        public FunctionNOT(int locationId)
        {
            string[] NOTName = { "NOT", "IKKE", "NICHT", "NO", "NON", "NON", "NÃO" };

            _ID = 38;
            _Name = "NOT";
            LocalName = NOTName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionNOT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            System.Globalization.CultureInfo EnUSCC = new System.Globalization.CultureInfo("en-US", false);
            // A number converts to true when it is not 0, so NOT(0) gives true and NOT(2) gives
            // false. Text that is not a boolean makes Convert.ToBoolean throw FormatException.
            return !Convert.ToBoolean(Values[0], EnUSCC);
        }/* Calculate */
    }
}
