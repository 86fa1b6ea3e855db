/*
 * Converts cell error and boolean codes to display text, and converts error text back to its code.
 * GetTypeError reads a boolean when FlagErrBool is 0 and an error code otherwise. GetIdOfError is
 * the inverse for the seven error strings only.
 */
namespace Docs.Excel
{
    internal struct ErrorType
    {
        /// <summary>
        /// When FlagErrBool is 0, Error 1 gives "true" and every other value gives "false".
        /// Otherwise Error is looked up among the seven codes in the switch.
        /// </summary>
        public static string GetTypeError(byte Error, byte FlagErrBool)
        {
            if (FlagErrBool == 0)
            {
                if (Error == 1)
                    return "true";
                else
                    return "false";
            }
            switch (Error)
            {
                case 0x00:
                    return "#NULL!";
                case 0x07:
                    return "#DIV/0!";
                case 0x0F:
                    return "#VALUE!";
                case 0x17:
                    return "#REF!";
                case 0x1D:
                    return "#NAME?";
                case 0x24:
                    return "#NUM!";
                case 0x2A:
                    return "#N/A";

                default:
                    // An unknown error code stops debug builds at the assert. Release builds
                    // return an empty string.
                    System.Diagnostics.Debug.Assert(false);
                    return "";

            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "#n/a" is not found. Any unmatched text,
        /// including null, falls to the default and returns 255.
        /// </summary>
        public static byte GetIdOfError(string Value)
        {
            switch (Value)
            {
                case "#NULL!":
                    return 0x00;
                case "#DIV/0!":
                    return 0x07;
                case "#VALUE!":
                    return 0x0F;
                case "#REF!":
                    return 0x17;
                case "#NAME?":
                    return 0x1D;
                case "#NUM!":
                    return 0x24;
                case "#N/A":
                    return 0x2A;
                default:
                    return 255;
            }
        }
    }
}
