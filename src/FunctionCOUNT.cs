using System;

namespace Docs.Excel
{
    /// <summary>Class of function COUNT</summary>
    internal class FunctionCOUNT : Function
    {
        public FunctionCOUNT()
        {
            // Built without an argument; the names follow Functions.LocId, set before this.
            string[] COUNTName = { "COUNT", "ANTALL", "ANZAHL", "CONTAR", "NB", "CONTA.NUMERI", "CONT.NÚM" };

            _ID = 0;
            _Name = "COUNT";
            LocalName = COUNTName[Functions.LocId];
            _MinPar = 0;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionCOUNT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double Result = 0;
            // Only values that read as numbers are counted; empty cells, text and booleans are not.
            for (int i = 0; i < Values.Length; i++)
            {
                if (Functions.IsDouble(Values[i])) Result++;
            }
            return Result;
        }/* Calculate */
    }
}
