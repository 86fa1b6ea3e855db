/*
 * Returns the constant pi. The constructor sets the inherited metadata for a function with no
 * parameters and picks one of seven names by locationId.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function PI</summary>
    internal class FunctionPI : Function
    {
        public FunctionPI(int locationId)
        {
            string[] PIName = { "PI", "PI", "PI", "PI", "PI", "PI.GRECO", "PI" };

            _ID = 19;
            _Name = "PI";
            LocalName = PIName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            // _MaxPar is 0, so this is an empty array.
            _ParamClass = new char[_MaxPar];
        }/* FunctionPI */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Values is never read, because the function takes no arguments.
            return Math.PI;
        }/* Calculate */
    }
}
