/*
 * Describes ACOS under ID 99 with exactly one value argument and a localized name picked by
 * location index. Calculate returns the arc cosine, in radians, of that argument converted to a
 * double.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ACOS</summary>
    class FunctionACOS : Function
    {
        // ACOS("#" ; "Degrees")
        /// <summary>Constructor</summary>
        public FunctionACOS(int locationId)
        {
            string[] ACOSName = {"ACOS", "ARCCOS", "ARCCOS", "ACOS", "ACOS", "ARCCOS", "ACOS"};
            _ID = 99;
            _Name = "ACOS";

            LocalName = ACOSName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        /// <summary>Method Calculate</summary>
        /// <param name="Values">Parameters</param>
        public override object Calculate(object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Math.Acos returns NaN rather than throwing when the value lies outside -1 to 1, for
            // example 2.
            return Math.Acos(DValues[0]);
        }
    }
}
