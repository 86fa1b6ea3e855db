/*
 * Lowers the case of one text argument. The constructor sets the inherited metadata with one of
 * seven names chosen by locationId, and Calculate converts the value to a string and lowers it.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function LOWER</summary>
    internal class FunctionLOWER : Function
    {
        public FunctionLOWER(int locationId)
        {
            string[] LOWERName = { "LOWER", "SMÅ", "KLEIN", "MINUSC", "MINUSCULE", "MINUSC", "MINÚSCULAS" };

            _ID = 112;
            _Name = "LOWER";
            LocalName = LOWERName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionLOWER */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // ToLower with no argument follows the current culture's casing rules. A null argument
            // becomes an empty string through Convert.ToString.
            return Convert.ToString(Values[0]).ToLower();
        }/* Calculate */
    }
}
