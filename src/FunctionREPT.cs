/*
 * Implements the spreadsheet REPT function. The constructor registers id 30, exactly two value
 * arguments and the localized name. Calculate joins the text argument to itself as many times as
 * the number argument says.
 */
using System;

namespace Docs.Excel
{
    /// <summary>Class of function REPT</summary>
    internal class FunctionREPT : Function
    {
        public FunctionREPT(int locationId)
        {
            // locationId picks the localized name by its index in this array, so any index outside
            // 0 to 6 throws.
            string[] REPTName = { "REPT", "GJENTA", "WIEDERHOLEN", "REPETIR", "REPT", "RIPETI", "REPETIR" };

            _ID = 30;
            _Name = "REPT";
            LocalName = REPTName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }/* FunctionREPT */

        /************************************************************
        * Public methods
        ***********************************************************/

        public override Object
        Calculate(Object[] Values)
        {
            // Values[1] is the text and Values[0] the number of times.
            string Text = Convert.ToString(Values[1]);
            // The cast to int drops the fraction, so a count of 2.9 repeats the text twice. A
            // count of zero or less never enters the loop and returns an empty string.
            int Times = (int)Functions.ObjectToDouble(new object[] { Values[0] })[0];
            System.Text.StringBuilder Result = new System.Text.StringBuilder();
            for (int i = 0; i < Times; i++)
            {
                Result.Append(Text);
            }
            return Result.ToString();
        }/* Calculate */
    }
}
