/*
 * Registers the VALUE worksheet function, which converts its argument's text to a number.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    internal class FunctionVALUE : Function
    {
        #region Constructors

        public FunctionVALUE(int locationId)
        {
            string[] VALUEName = { "VALUE", "VERDI", "WERT", "VALOR", "CNUM", "VALORE", "VALOR" };
            
            _ID = 33;
            _Name = "VALUE";
            LocalName = VALUEName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';

        }/* c-s */

        #endregion       

        public override Object
        Calculate(Object[] Values)
        {            
            string s = Values[0].ToString();
            // Parsing follows the current culture, so the decimal separator is the local one. Text
            // that is not a number throws FormatException.
            return Convert.ToDouble(s, CultureInfo.CurrentCulture);
        }/* Calculate */
    }
}
