/*
 * Multiplies up to thirty arguments. The constructor marks every parameter slot with class 'R'.
 * Calculate converts all values to doubles, skips the empty ones and keeps a running product.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function PRODUCT</summary>
    internal class FunctionPRODUCT : Function
    {
        public FunctionPRODUCT(int locationId)
        {
            string[] PRODUCTName = { "PRODUCT", "PRODUKT", "PRODUKT", "PRODUCTO", "PRODUIT", "PRODOTTO", "PRODUTO" };

            _ID = 183;
            _Name = "PRODUCT";
            LocalName = PRODUCTName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionPRODUCT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers = Functions.ObjectToDouble(Values);
            // Result starts at 0, so a call whose values are all empty returns 0, not 1.
            double Result = 0;
            int Count = 0;
            // Empty values are skipped, not counted as 0.
            for (int i = 0; i < DNumbers.Length; i++)
            {
                // Values and DNumbers share the index i, so this relies on one converted double
                // per value, in the same order.
                if (Values[i] == null || Values[i].ToString() == "") continue;
                // Count == 0 lets the first non-empty value seed Result instead of being
                // multiplied into the starting 0. So 3, empty, 4 gives 12.
                Result = Count == 0 ? DNumbers[i] : Result * DNumbers[i];
                Count++;
            }
            // No values give 0.
            return Result;
        }/* Calculate */
    }
}
