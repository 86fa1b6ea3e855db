/*
 * Evaluates ASIN on one number: the constructor declares a single value argument and picks the
 * local name by locationId, and Calculate converts the argument to double and returns its arcsine
 * in radians.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function ASIN</summary>
    internal class FunctionASIN : Function
    {
        public FunctionASIN(int locationId)
        {
            string[] ASINName = { "ASIN", "ARCSIN", "ARCSIN", "ASENO", "ASIN", "ARCSEN", "ASEN" };

            _ID = 98;
            _Name = "ASIN";
            LocalName = ASINName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionASIN */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // Inputs outside -1 to 1 make Math.Asin return NaN rather than throw an exception.
            return Math.Asin(DValues[0]);
        }/* Calculate */
    }
}
