using System.Collections.Generic;

namespace Docs.Html.Css
{
    /// <summary>
    /// A CSS rule: selectors and the declarations they apply.
    /// </summary>
    internal class RuleSet
    {
        public List<Selector> Selectors = new List<Selector>();
        public List<Declaration> Declarations = new List<Declaration>();
    }
}
