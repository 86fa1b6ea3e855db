using System;

namespace Docs.Excel
{
    /// <summary>Class of function IF</summary>
    internal class FunctionIF : Function
    {
        public FunctionIF(int locationId)
        {
            string[] IFName = { "IF", "HVIS", "WENN", "SI", "SI", "SE", "SE" };

            _ID = 1;
            _Name = "IF";
            LocalName = IFName[locationId];
            _MinPar = 2;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionIF */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            System.Globalization.CultureInfo EnUSCC = new System.Globalization.CultureInfo("en-US", false);
            // Last argument first: with three values [2] is the test, [1] the true value and [0]
            // the false value; with two values a false test returns false.
            int Last = Values.Length - 1;
            if (Convert.ToBoolean(Values[Last], EnUSCC))
                return Values[Last - 1];
            return Last == 2 ? Values[0] : false;
        }/* Calculate */
    }
}
