/*
 * Rounds one argument away from zero to the next odd integer. The constructor sets the inherited
 * metadata with one of seven names chosen by locationId.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ODD</summary>
    internal class FunctionODD : Function
    {
        public FunctionODD(int locationId)
        {
            string[] ODDName = { "ODD", "AVRUND.TIL.ODDETALL", "UNGERADE", "REDONDEA.IMPAR", "IMPAIR", "DISPARI", "ÍMPAR" };

            _ID = 298;
            _Name = "ODD";
            LocalName = ODDName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionODD */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Rounds away from zero to an odd integer, e.g. 0 gives 1 and -2 gives -3.
            double Result = Math.Ceiling((Math.Abs(DValues[0]) + 1) / 2) * 2 - 1;
            // The magnitude is rounded first and the sign restored afterward. So 2.5 gives
            // Ceiling(1.75) * 2 - 1 = 3, -2.5 gives -3, and an odd 3 stays 3.
            return DValues[0] < 0 ? -Result : Result;
        }/* Calculate */
    }
}
