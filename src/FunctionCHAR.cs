/*
 * Turns a character code into a one-character string: the constructor declares one value argument,
 * and Calculate converts it to double, truncates it to int and maps it to a UTF-16 character.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function CHAR</summary>
    internal class FunctionCHAR : Function
    {
        public FunctionCHAR(int locationId)
        {
            string[] CHARName = { "CHAR", "TEGNKODE", "ZEICHEN", "CARACTER", "CAR", "CODICE.CARATT", "CARÁCT" };

            _ID = 111;
            _Name = "CHAR";
            LocalName = CHARName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionCHAR */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // For example, 65.9 truncates to 65 and gives "A". Codes below 0 or above 65535 make
            // Convert.ToChar throw OverflowException.
            return Convert.ToChar((int)DValues[0]).ToString();
        }/* Calculate */
    }
}
