/*
 * Registers the SUBTOTAL worksheet function under its localized names and evaluates it. The first
 * converted value is taken as a function code, and only code 9 sums the values that follow.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionSUBTOTAL : Function
    {
        public FunctionSUBTOTAL(int locationId)
        {
            string[] SUBTOTALName = { "SUBTOTAL", "DELSUM", "TEILERGEBNIS", "SUBTOTALES", "SOUS.TOTAL", "SUBTOTALE", "SUBTOTAL" };

            _ID = 344;
            _Name = "SUBTOTAL";
            // locationId picks one of the seven localized names, so it must lie in 0 to 6; any
            // other value throws.
            LocalName = SUBTOTALName[locationId];
            _MinPar = 0;
            _MaxPar = 30;
            _RetClass = 'V';
            // There is one parameter class letter per allowed argument, so the first slot differs
            // from the 29 that follow.
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            for (byte i = 1; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionSUBTOTAL */

        /************************************************************
         * Public methods
         ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers = Functions.ObjectToDouble(Values);
            double Result = 0;

            // Without arguments there is no function code, so the result is #VALUE!.
            if (DNumbers.Length == 0) return "#VALUE!";
            // With values 9, 2 and 3 the code is 9, and 2 + 3 = 5 is returned. With any other code
            // the loop is skipped and 0 is returned.
            if (DNumbers[0] == 9)
            {
                for (int i = 1; i < DNumbers.Length; i++)
                {
                    Result += DNumbers[i];
                }
            }

            return Result;
        }/* Calculate */
    }
}
