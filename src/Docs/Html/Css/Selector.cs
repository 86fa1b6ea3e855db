using System.Collections.Generic;

namespace Docs.Html.Css
{
    /// <summary>
    /// A selector: its compounds from left to right.
    /// </summary>
    internal class Selector
    {
        public List<SimpleSelector> SimpleSelectors = new List<SimpleSelector>();

        /// <summary>
        /// Matches right to left: the last compound against the tag, then each earlier one against
        /// the parent ('>') or any ancestor (' ').
        /// </summary>
        public bool Matches(HtmlTag tag)
        {
            return Matches(tag, SimpleSelectors.Count - 1);
        }

        bool Matches(HtmlTag tag, int index)
        {
            if (!SimpleSelectors[index].Matches(tag))
                return false;
            if (index == 0)
                return true;
            switch (SimpleSelectors[index].Combinator)
            {
                case '>':
                    return tag.Parent != null && Matches(tag.Parent, index - 1);
                case ' ':
                    for (HtmlTag parent = tag.Parent; parent != null; parent = parent.Parent)
                    {
                        if (Matches(parent, index - 1))
                            return true;
                    }
                    return false;
            }
            return false;
        }
    }
}
