/*
 * Computes one-argument INT. The constructor sets the inherited metadata and picks one of seven
 * names by locationId, and Calculate turns the single argument into a double and rounds it down.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function INT</summary>
    internal class FunctionINT : Function
    {
        public FunctionINT(int locationId)
        {
            string[] INTName = { "INT", "HELTALL", "GANZZAHL", "ENTERO", "ENT", "INT", "INT" };

            _ID = 25;
            _Name = "INT";
            LocalName = INTName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionINT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Floor rounds toward negative infinity, so 2.7 gives 2 but -2.3 gives -3, not
            // -2.
            return Math.Floor(DValues[0]);
        }/* Calculate */
    }
}
