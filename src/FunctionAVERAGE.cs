/*
 * Computes the mean of up to 30 arguments: Calculate converts all values to doubles, then sums and
 * counts only the positions whose raw value is not empty.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function AVERAGE</summary>
    internal class FunctionAVERAGE : Function
    {
        public FunctionAVERAGE(int locationId)
        {
            string[] AVERAGEName = { "AVERAGE", "GJENNOMSNITT", "MITTELWERT", "PROMEDIO", "MOYENNE", "MEDIA", "MÉDIA" };

            _ID = 5;
            _Name = "AVERAGE";
            LocalName = AVERAGEName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }/* FunctionAVERAGE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DNumbers = Functions.ObjectToDouble(Values);
            double Result = 0;
            int Count = 0;
            // Empty values are skipped, not counted as 0.
            for (int i = 0; i < DNumbers.Length; i++)
            {
                // The raw Values[i] is checked beside DNumbers[i], so the positions must match.
                // For example, 2, empty, 4 sums to 6 over a count of 2 and gives 3.
                if (Values[i] == null || Values[i].ToString() == "") continue;
                Result += DNumbers[i];
                Count++;
            }
            // If every value is empty, Count stays 0 and the double division returns NaN.
            return Result / Count;
        }/* Calculate */
    }
}
