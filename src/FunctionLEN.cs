/*
 * Computes one-argument LEN. The constructor sets the inherited metadata with one of seven names
 * chosen by locationId, and Calculate counts the characters of the argument's string form.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function LEN</summary>
    internal class FunctionLEN : Function
    {
        public FunctionLEN(int locationId)
        {
            string[] LENName = { "LEN", "LENGDE", "LÄNGE", "LARGO", "NBCAR", "LUNGHEZZA", "NÚM.CARACT" };

            _ID = 32;
            _Name = "LEN";
            LocalName = LENName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionLEN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Convert.ToString turns a null argument into an empty string, giving 0; "abc" gives
            // 3.0, boxed as a double rather than an int.
            return (double)Convert.ToString(Values[0]).Length;
        }/* Calculate */
    }
}
