/*
 * Registers the TODAY worksheet function, which takes no arguments and returns the current local
 * date through FunctionDATE.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionTODAY : Function
    {
        private int locationId;

        public FunctionTODAY(int locationId)
        {
            string[] TODAYName = { "TODAY", "IDAG", "HEUTE", "HOY", "AUJOURDHUI", "OGGI", "HOJE" };

            _ID = 221;
            _Name = "TODAY";
            LocalName = TODAYName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
        }/* FunctionTODAY */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            DateTime dt = DateTime.Now;
            // Day, month and year are passed in that order, and the time of day is not passed on.
            // Values is not read.
            return new FunctionDATE(locationId).Calculate(dt.Day, dt.Month, dt.Year);
        }/* Calculate */
    }
}
