using System.Collections.Generic;
using System.Text;

namespace Docs.Html.Css
{
    /// <summary>
    /// The value of a CSS declaration: a list of terms.
    /// </summary>
    internal class Expression
    {
        public List<Term> Terms = new List<Term>();

        /// <summary>
        /// The terms joined by their separators, or by a space.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < Terms.Count; i++)
            {
                if (i > 0)
                    text.Append(Terms[i].Seperator ?? ' ');
                text.Append(Terms[i].Value);
            }
            return text.ToString();
        }
    }
}
