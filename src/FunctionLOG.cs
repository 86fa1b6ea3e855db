using System;

namespace Docs.Excel
{
    /// <summary>Class of function LOG</summary>
    internal class FunctionLOG : Function
    {
        public FunctionLOG(int locationId)
        {
            // Every entry is the same, but locationId must still be 0 to 6.
            string[] LOGName = { "LOG", "LOG", "LOG", "LOG", "LOG", "LOG", "LOG" };

            _ID = 109;
            _Name = "LOG";
            LocalName = LOGName[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionLOG */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Both values are converted together, so DValues keeps the order of Values.
            double[] DValues = Functions.ObjectToDouble(Values);
            // With two values DValues[1] is the number and DValues[0] the base; the base is 10
            // otherwise.
            if (DValues.Length == 2) return Math.Log(DValues[1], DValues[0]);
            // Example: LOG(8,2) arrives as {2, 8} and gives 3, while LOG(100) gives 2.
            return Math.Log10(DValues[0]);
        }/* Calculate */
    }
}
