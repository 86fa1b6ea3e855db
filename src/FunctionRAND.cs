/*
 * Returns a random number. The constructor sets the inherited metadata for a function with no
 * parameters, with one of seven names chosen by locationId.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function RAND</summary>
    internal class FunctionRAND : Function
    {
        public FunctionRAND(int locationId)
        {
            string[] RANDName = { "RAND", "TILFELDIG", "ZUFALLSZAHL", "ALEATORIO", "ALEA", "CASUALE", "ALEATÓRIO" };

            _ID = 63;
            _Name = "RAND";
            LocalName = RANDName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
        }/* FunctionRAND */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Each call builds a new Random and ignores Values. NextDouble returns a value at
            // least 0.0 and less than 1.0.
            return new Random().NextDouble();
        }/* Calculate */
    }
}
