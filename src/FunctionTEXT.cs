/*
 * Registers the TEXT worksheet function, which formats a number as a string using a .NET numeric
 * format string.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionTEXT : Function
    {
        public FunctionTEXT(int locationId)
        {
            string[] TEXTName = { "TEXT", "TEKST", "TEXT", "TEXTO", "TEXTE", "TESTO", "TEXTO" };

            _ID = 48;
            _Name = "TEXT";
            LocalName = TEXTName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }/* FunctionTEXT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Values[1] is the number and Values[0] is the format. A non-numeric number argument
            // throws before any formatting is done.
            if (!Functions.IsDouble(Values[1])) { throw new Exception("Incorrect value."); }
            string format = Convert.ToString(Values[0]);                                    
            // Parsing uses en-US, so a string such as "3.5" reads the dot as the decimal point.
            // ToString then applies the format in the current culture; 3.14159 with "0.00" gives
            // "3.14" under an English culture.
            return Convert.ToDouble(Values[1], new System.Globalization.CultureInfo("en-US", false)).ToString(format);
        }// Calculate
    }
}
