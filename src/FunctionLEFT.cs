using System;

namespace Docs.Excel
{
    /// <summary>Class of function LEFT</summary>
    internal class FunctionLEFT : Function
    {
        public FunctionLEFT(int locationId)
        {
            // The local name is picked by locationId, which must be 0 to 6.
            string[] LEFTName = { "LEFT", "VENSTRE", "LINKS", "IZQUIERDA", "GAUCHE", "SINISTRA", "ESQUERDA" };

            _ID = 115;
            _Name = "LEFT";
            LocalName = LEFTName[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionLEFT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Last argument first: with two values [1] is the text and [0] the count, which is 1
            // when left out.
            string Text = Convert.ToString(Values[Values.Length - 1]);
            // The cast cuts a fraction toward zero, so a count of 2.9 takes 2 characters.
            int Count = Values.Length == 2 ? (int)Functions.ObjectToDouble(new object[] { Values[0] })[0] : 1;
            // A count beyond the text is capped, so LEFT("ab",5) gives "ab".
            Count = Math.Min(Count, Text.Length);
            return Text.Substring(0, Count);
        }/* Calculate */
    }
}
