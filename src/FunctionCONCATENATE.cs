/*
 * Joins up to 30 values into one string: the constructor declares the limits and local name, and
 * Calculate appends the string form of each value in argument order.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function CONCATENATE</summary>
    internal class FunctionCONCATENATE : Function
    {
        public FunctionCONCATENATE(int locationId)
        {
            string[] CONCATENATEName = { "CONCATENATE", "KJEDE.SAMMEN", "VERKETTEN", "CONCATENAR", "CONCATENER", "CONCATENA", "CONCATENAR" };

            _ID = 336;
            _Name = "CONCATENATE";
            LocalName = CONCATENATEName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionCONCATENATE */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Values arrive last argument first, so they are joined from the end.
            string Result = "";
            for (int i = Values.Length - 1; i >= 0; i--)
            {
                // Convert.ToString turns null into an empty string, so empty arguments add
                // nothing, and numbers take the current culture's format. For example, "a", "b"
                // arrives as ["b", "a"] and builds "ab".
                Result += Convert.ToString(Values[i]);
            }
            return Result;
        }/* Calculate */
    }
}
