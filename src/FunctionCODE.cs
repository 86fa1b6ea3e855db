/*
 * Returns the numeric code of a text's first character: the constructor declares one value
 * argument, and Calculate turns it into a string and reads its first UTF-16 unit as a double. For
 * example, "Abc" gives 65, and an empty string throws IndexOutOfRangeException.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function CODE</summary>
    internal class FunctionCODE : Function
    {
        public FunctionCODE(int locationId)
        {
            string[] CODEName = { "CODE", "KODE", "CODE", "CODIGO", "CODE", "CODICE", "CÓDIGO" };

            _ID = 121;
            _Name = "CODE";
            LocalName = CODEName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionCODE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // The code of the first character.
            return (double)Convert.ToString(Values[0])[0];
        }/* Calculate */
    }
}
