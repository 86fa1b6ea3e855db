using System.Collections.Generic;
using System.Linq;

namespace Docs.Html.Css
{
    /// <summary>
    /// The rules of a style sheet.
    /// </summary>
    internal class CssDocument
    {
        public List<RuleSet> RuleSets = new List<RuleSet>();

        /// <summary>
        /// The declarations of the rules that match the tag, in ascending order of their most
        /// specific matching selector (source order among equals), with !important ones last.
        /// </summary>
        public List<Declaration> GetDeclarations(HtmlTag tag)
        {
            IComparer<Selector> comparer = new SelectorComparer();
            List<KeyValuePair<Selector, RuleSet>> matched = new List<KeyValuePair<Selector, RuleSet>>();
            foreach (RuleSet ruleSet in RuleSets)
            {
                Selector best = null;
                foreach (Selector selector in ruleSet.Selectors)
                {
                    if (selector.Matches(tag) && (best == null || comparer.Compare(selector, best) > 0))
                        best = selector;
                }
                if (best != null)
                    matched.Add(new KeyValuePair<Selector, RuleSet>(best, ruleSet));
            }
            List<Declaration> declarations = matched.OrderBy(pair => pair.Key, comparer).SelectMany(pair => pair.Value.Declarations).ToList();
            return declarations.Where(declaration => !declaration.Important).Concat(declarations.Where(declaration => declaration.Important)).ToList();
        }
    }
}
