using System;

namespace Docs.Html.Css
{
    /// <summary>
    /// One term of a CSS value. Value keeps the unit ("12px"), the '#' of a hex colour and the
    /// whole text of a function ("rgb(1,2,3)"); strings are unquoted.
    /// </summary>
    internal class Term
    {
        public string Value;
        public TypeOfTerm Type;
        /// <summary>
        /// ',' or '/' before the term; null when only whitespace separates it.
        /// </summary>
        public char? Seperator;

        /// <summary>
        /// True for hex colours, rgb/rgba functions, colour names and "transparent".
        /// </summary>
        public bool IsColor
        {
            get
            {
                string value = Value.ToLowerInvariant();
                switch (Type)
                {
                    case TypeOfTerm.Hex:
                        return true;
                    case TypeOfTerm.Function:
                        return value.StartsWith("rgb");
                    case TypeOfTerm.Ident:
                        return value == "transparent" || Array.IndexOf(ColorConverter.ColorNames, value) >= 0;
                }
                return false;
            }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
