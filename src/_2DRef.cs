/*
 * Wraps a fixed-size array of objects that is read and written by index.
 */
namespace Docs.Excel
{
    internal class _2DRef
    {
        private object[] Values;

        public _2DRef(int TotalNumber)
        {
            // All slots start null and the size never changes. Count returns this length, and
            // indexes outside it throw.
            Values = new object[TotalNumber];

        }/* c-s */

        /*********************************************
        * Public methods
        ********************************************/


        public object this[int index]
        {
            get { return Values[index]; }
            set { Values[index] = value; }
        }/* this */

        public int Count
        {
            get { return Values.Length; }
        }/* Count */

    }/* _2DRef */
}
