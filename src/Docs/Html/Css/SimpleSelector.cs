using System;

namespace Docs.Html.Css
{
    /// <summary>
    /// One compound of a selector ("div.a#b"): each part is one SimpleSelector, chained through
    /// Child. Combinator (' ' or '>') links the compound to the one before it.
    /// </summary>
    internal class SimpleSelector
    {
        public char? Combinator;
        public string ElementName;
        public string Class;
        public string ID;
        /// <summary>
        /// A pseudo-class, pseudo-element or attribute part; such selectors never match.
        /// </summary>
        public string Pseudo;
        public SimpleSelector Child;

        /// <summary>
        /// True when the tag meets this part and every part chained after it.
        /// </summary>
        public bool Matches(HtmlTag tag)
        {
            if (Pseudo != null)
                return false;
            if (ElementName != null && !string.Equals(ElementName, tag.Name, StringComparison.OrdinalIgnoreCase))
                return false;
            if (ID != null && (tag.Attributes["id"] == null || tag.Attributes["id"].Value != ID))
                return false;
            if (Class != null && (tag.Attributes["class"] == null
                || Array.IndexOf(tag.Attributes["class"].Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries), Class) < 0))
                return false;
            return Child == null || Child.Matches(tag);
        }
    }
}
