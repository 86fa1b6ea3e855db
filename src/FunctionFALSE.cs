/*
 * Supplies the constant false: the constructor declares no arguments and an empty parameter-class
 * array, and Calculate ignores Values and returns a boxed false.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function FALSE</summary>
    internal class FunctionFALSE : Function
    {
        public FunctionFALSE(int locationId)
        {
            string[] FALSEName = { "FALSE", "USANN", "FALSCH", "FALSO", "FAUX", "FALSO", "FALSO" };

            _ID = 35;
            _Name = "FALSE";
            LocalName = FALSEName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            // _MaxPar is 0 here, so this assigns an empty array and the field is not left null.
            _ParamClass = new char[_MaxPar];
        }/* FunctionFALSE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            return false;
        }/* Calculate */
    }
}
