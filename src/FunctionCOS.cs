/*
 * Evaluates COS on one number: the constructor declares one value argument and the local name, and
 * Calculate converts it with Functions.ObjectToDouble and returns its cosine.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function COS</summary>
    internal class FunctionCOS : Function
    {
        public FunctionCOS(int locationId)
        {
            string[] COSName = { "COS", "COS", "COS", "COS", "COS", "COS", "COS" };

            _ID = 16;
            _Name = "COS";
            LocalName = COSName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionCOS */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // The argument is in radians, so π gives -1. Infinite or NaN input gives NaN.
            return Math.Cos(DValues[0]);
        }/* Calculate */
    }
}
