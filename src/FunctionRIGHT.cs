using System;

namespace Docs.Excel
{
    /// <summary>Class of function RIGHT</summary>
    internal class FunctionRIGHT : Function
    {
        public FunctionRIGHT(int locationId)
        {
            string[] RIGHTName = { "RIGHT", "HØYRE", "RECHTS", "DERECHA", "DROITE", "DESTRA", "DIREITA" };

            _ID = 116;
            _Name = "RIGHT";
            LocalName = RIGHTName[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionRIGHT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Last argument first: with two values [1] is the text and [0] the count, which is 1
            // when left out.
            string Text = Convert.ToString(Values[Values.Length - 1]);
            int Count = Values.Length == 2 ? (int)Functions.ObjectToDouble(new object[] { Values[0] })[0] : 1;
            // Capping keeps the start index from going below 0, so RIGHT("ab",5) gives "ab".
            Count = Math.Min(Count, Text.Length);
            // Example: RIGHT("abcdef",2) starts at index 4 and gives "ef".
            return Text.Substring(Text.Length - Count, Count);
        }/* Calculate */
    }
}
