/*
 * Describes ABS under ID 24 with exactly one value argument and a localized name picked by
 * location index. Calculate returns the absolute value of that argument after converting it to a
 * double.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ABS</summary>
    class FunctionABS : Function
    {
        // ABS("#"):("Value")
        /// <summary>Constructor</summary>
        public FunctionABS(int locationId)
        {
            string[] ABSName = {"ABS", "ABS", "ABS", "ABS", "ABS", "ASS", "ABS"};
            _ID = 24;
            _Name = "ABS";

            // locationId must lie from 0 to 6, the range InitFunctions produces; any other value
            // throws IndexOutOfRangeException.
            LocalName = ABSName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        /// <summary>Method Calculate</summary>
        /// <param name="values">Parameters</param>
        public override object Calculate(object[] values)
        {
            double[] val = Functions.ObjectToDouble(values);
            return Math.Abs(val[0]);
        }
    }
}
