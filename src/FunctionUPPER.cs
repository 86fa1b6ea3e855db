/*
 * Registers the UPPER worksheet function, which returns its argument as text converted to upper
 * case.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionUPPER : Function
    {
        #region Constructor
        public FunctionUPPER(int locationId)
        {
            string[] UPPERName = { "UPPER", "STORE", "GROSS", "MAYUSC", "MAJUSCULE", "MAIUSC", "MAIÚSCULAS" };

            _ID = 113;
            _Name = "UPPER";
            LocalName = UPPERName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* c-s */
        #endregion

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Convert.ToString and ToUpper both follow the current culture, so numbers are turned
            // into local text and casing uses that culture's rules.
            return Convert.ToString(Values[0]).ToUpper();
        }/* Calculate */
    }
}
