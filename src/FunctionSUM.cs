/*
 * Registers the SUM worksheet function under its localized names and evaluates it by converting
 * all arguments to doubles and adding them in order.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionSUM : Function
    {
        public FunctionSUM(int locationId)
        {
            string[] SUMName = { "SUM", "SUMMER", "SUMME", "SUMA", "SOMME", "SOMMA", "SOMA" };

            _ID = 4;
            _Name = "SUM";
            // locationId indexes the seven-entry name table, so values outside 0 to 6 throw.
            LocalName = SUMName[locationId];
            _MinPar = 0;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (byte i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionSUM */

        /************************************************************
         * Public methods
         ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers = Functions.ObjectToDouble(Values);
            double Result = 0;

            // With no values the loop is skipped and 0 is returned. Values 1, 2 and 3.5 give 6.5.
            for (int i = 0; i < DNumbers.Length; i++)
            {
                Result += DNumbers[i];
            }

            return Result;
        }/* Calculate */
    }
}
