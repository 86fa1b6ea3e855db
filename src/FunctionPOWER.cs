/*
 * Raises a base to a power. The constructor sets the inherited metadata with one of seven names
 * chosen by locationId, and Calculate converts both arguments to doubles and calls Math.Pow.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function POWER</summary>
    internal class FunctionPOWER : Function
    {
        public FunctionPOWER(int locationId)
        {
            string[] POWERName = { "POWER", "OPPHØYD.I", "POTENZ", "POTENCIA", "PUISSANCE", "POTENZA", "POTÊNCIA" };

            _ID = 337;
            _Name = "POWER";
            LocalName = POWERName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionPOWER */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues = Functions.ObjectToDouble(Values);
            // DValues[1] is the base and DValues[0] the power.
            return Math.Pow(DValues[1], DValues[0]);
        }/* Calculate */
    }
}
