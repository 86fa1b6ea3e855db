using System;

namespace Docs.Excel
{
    /// <summary>Class of function MOD</summary>
    internal class FunctionMOD : Function
    {
        public FunctionMOD(int locationId)
        {
            string[] MODName = { "MOD", "REST", "REST", "RESIDUO", "MOD", "RESTO", "RESTO" };

            _ID = 39;
            _Name = "MOD";
            LocalName = MODName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionMOD */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[1] is the number and DValues[0] the divisor. The result takes the sign of
            // the divisor, e.g. MOD(-3,2) gives 1.
            return DValues[1] - DValues[0] * Math.Floor(DValues[1] / DValues[0]);
        }/* Calculate */
    }
}
