/*
 * Registers the TRIM worksheet function. It strips leading and trailing white space and shrinks
 * each inner run of spaces to a single space.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    internal class FunctionTRIM : Function
    {
        #region Constructor
        public FunctionTRIM(int locationId)
        {
            string[] TRIMName = { "TRIM", "TRIMME", "GLÄTTEN", "ESPACIOS", "SUPPRESPACE", "ANNULLA.SPAZI", "COMPACTAR" };

            _ID = 118;
            _Name = "TRIM";
            LocalName = TRIMName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* c-s */
        #endregion

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            string TrimString = Convert.ToString(Values[0]);
            // String.Trim removes any white space at the ends, tabs included, while the loop below
            // collapses only space characters.
            TrimString = TrimString.Trim();

            for (int i = 0; i < TrimString.Length; i++)
            {
                // Because the ends are already trimmed, every inner run of spaces ends at a
                // non-space character, which the inner loop finds as j.
                if (TrimString.Substring(i, 1) == " ")
                {
                    for (int j = i + 1; j < TrimString.Length; j++)
                    {
                        if (TrimString.Substring(j, 1) != " ")
                        {
                            // The space at i is kept and the rest of the run is removed. In "a
                            // b", i = 1 and j = 4, so 2 characters go and "a b" remains. The outer
                            // loop rereads Length on each pass, so the shortened string is
                            // handled.
                            int RemoveCount = j - i - 1;
                            if (RemoveCount <= 0)
                            {
                                break;
                            }
                            TrimString = TrimString.Remove(i, RemoveCount);
                            break;
                        }
                        
                    }
                    
                }
            }
            return TrimString;
        }/* Calculate */

    }
}
