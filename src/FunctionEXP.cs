/*
 * Evaluates e raised to one number: the constructor declares one value argument, and Calculate
 * converts it with Functions.ObjectToDouble and passes it to Math.Exp.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function EXP</summary>
    internal class FunctionEXP : Function
    {
        public FunctionEXP(int locationId)
        {
            string[] EXPName = { "EXP", "EKSP", "EXP", "EXP", "EXP", "EXP", "EXP" };

            _ID = 21;
            _Name = "EXP";
            LocalName = EXPName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionEXP */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // For example, 0 gives 1 and 1 gives about 2.718. Inputs above about 709.78 overflow
            // to positive infinity, and very negative inputs give 0.
            return Math.Exp(DValues[0]);
        }/* Calculate */
    }
}
