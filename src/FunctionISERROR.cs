/*
 * Computes one-argument ISERROR. The constructor sets the inherited metadata and picks one of
 * seven names by locationId, and Calculate hands the single argument to a shared helper for the
 * answer.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ISERROR</summary>
    internal class FunctionISERROR : Function
    {
        public FunctionISERROR(int locationId)
        {
            string[] ISERRORName = { "ISERROR", "ERFEIL", "ISTFEHLER", "ESERROR", "ESTERREUR", "VAL.ERRORE", "É.ERROS" };

            _ID = 3;
            _Name = "ISERROR";
            LocalName = ISERRORName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionISERROR */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // The raw argument goes to Functions.IsErorr as it is, with no conversion to a double
            // first.
            return Functions.IsErorr(Values[0]);
        }/* Calculate */
    }
}
