/*
 * Turns style sheet text into a CssDocument. ParseText removes comments and HTML comment markers,
 * and ParseRules then walks the text, using FindOutside to find each prelude and its brace block.
 * Preludes are split at commas into selectors by ParseSelector, and blocks are split at semicolons
 * into declarations by ParseDeclarations and ParseExpression. FindOutside and Split share one
 * rule: separators inside quotes or parentheses do not count. Rules in an accepted @media block
 * are parsed recursively into the same document, so all rule sets keep their source order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Docs.Html.Css
{
    /// <summary>
    /// Reads a style sheet into rule sets. It never throws: comments and &lt;!-- --&gt; are
    /// skipped, at-rules are skipped except @media blocks not only for print, whose rules are
    /// kept, and a sheet cut off inside a block or string ends there.
    /// </summary>
    internal class CssParser
    {
        public CssParser() { }

        public CssDocument ParseText(string css)
        {
            CssDocument document = new CssDocument();
            css = Regex.Replace(css, @"/\*.*?(\*/|$)", " ", RegexOptions.Singleline).Replace("<!--", " ").Replace("-->", " ");
            ParseRules(css, document);
            return document;
        }

        void ParseRules(string css, CssDocument document)
        {
            int pos = 0;
            while (pos < css.Length)
            {
                int brace = FindOutside(css, pos, "{;}");
                // Text after the last brace or semicolon that has no block is dropped.
                if (brace < 0)
                    return;
                string prelude = css.Substring(pos, brace - pos).Trim();
                pos = brace + 1;
                // A ';' ends an at-statement such as @import; a stray '}' is skipped.
                if (css[brace] != '{')
                    continue;
                // Nested mode skips over the inner blocks of an @media rule. A block left open
                // runs to the end, and pos then passes the length, so the loop stops.
                int end = FindOutside(css, pos, "}", true);
                if (end < 0)
                    end = css.Length;
                string block = css.Substring(pos, end - pos);
                pos = end + 1;
                if (prelude.StartsWith("@"))
                {
                    // Substring(6) drops "@media". "@media print, screen" is parsed because one
                    // medium is not print, and "@media print" is skipped. A bare "@media" gives
                    // one empty medium, so it is parsed.
                    if (prelude.ToLower().StartsWith("@media") && !prelude.Substring(6).Split(',').All(media => media.Trim().ToLower() == "print"))
                        ParseRules(block, document);
                    continue;
                }
                RuleSet ruleSet = new RuleSet();
                // Commas inside parentheses, as in ":not(a,b)", do not split the selector list.
                foreach (string text in Split(prelude, ','))
                {
                    Selector selector = ParseSelector(text.Trim());
                    if (selector != null)
                        ruleSet.Selectors.Add(selector);
                }
                ruleSet.Declarations = ParseDeclarations(block);
                // ParseSelector returns null only for blank text, so this drops a rule whose
                // prelude is empty, such as "{ color: red }".
                if (ruleSet.Selectors.Count > 0)
                    document.RuleSets.Add(ruleSet);
            }
        }

        /// <summary>
        /// Index of the first of chars outside strings and parentheses, or -1. With nested, a '{'
        /// opens a block whose '}' is skipped.
        /// </summary>
        static int FindOutside(string text, int from, string chars, bool nested = false)
        {
            // Holds the open quote character while inside a string. Every other character,
            // parentheses included, is ignored until the same quote closes the string.
            char quote = '\0';
            // A ')' or '}' met at depth 0 is not counted down, so it can itself be returned when
            // it is in chars.
            int depth = 0;
            for (int i = from; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                    quote = c;
                else if (c == '(' || (nested && c == '{'))
                    depth++;
                else if ((c == ')' || (nested && c == '}')) && depth > 0)
                    depth--;
                else if (depth == 0 && chars.IndexOf(c) >= 0)
                    return i;
            }
            return -1;
        }

        static List<string> Split(string text, char separator)
        {
            // Always returns at least one part: "" gives [""], and "a,,b" gives "a", "" and "b".
            List<string> parts = new List<string>();
            int pos = 0;
            while (true)
            {
                int end = FindOutside(text, pos, separator.ToString());
                if (end < 0)
                {
                    parts.Add(text.Substring(pos));
                    return parts;
                }
                parts.Add(text.Substring(pos, end - pos));
                pos = end + 1;
            }
        }

        /// <summary>
        /// Reads "name: terms [!important]" pairs; names are lower-cased and empty ones dropped.
        /// </summary>
        static List<Declaration> ParseDeclarations(string block)
        {
            List<Declaration> declarations = new List<Declaration>();
            foreach (string part in Split(block, ';'))
            {
                // The first colon splits the name from the value, so a colon inside the value, as
                // in a url(), stays in the value.
                int colon = part.IndexOf(':');
                if (colon < 0)
                    continue;
                Declaration declaration = new Declaration();
                declaration.Name = part.Substring(0, colon).Trim().ToLower();
                string value = part.Substring(colon + 1).Trim();
                // !important counts only at the end of the value, with any spacing after the '!'.
                Match important = Regex.Match(value, @"!\s*important$", RegexOptions.IgnoreCase);
                if (important.Success)
                {
                    declaration.Important = true;
                    value = value.Substring(0, important.Index);
                }
                declaration.Expression = ParseExpression(value);
                // A declaration with no terms, such as "color:", is dropped.
                if (declaration.Name.Length > 0 && declaration.Expression.Terms.Count > 0)
                    declarations.Add(declaration);
            }
            return declarations;
        }

        static Expression ParseExpression(string value)
        {
            Expression expression = new Expression();
            // A ',' or '/' is remembered for the next term. Of several in a row the last one wins,
            // and one after the last term is lost. "12px/1.5 Arial, serif" gives 12px, then 1.5
            // with '/', then Arial, then serif with ','.
            char? separator = null;
            int i = 0;
            while (i < value.Length)
            {
                char c = value[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == ',' || c == '/')
                {
                    separator = c;
                    i++;
                    continue;
                }
                Term term = new Term();
                term.Seperator = separator;
                separator = null;
                int start = i;
                if (c == '"' || c == '\'')
                {
                    // An unclosed string runs to the end of the value.
                    int end = value.IndexOf(c, i + 1);
                    if (end < 0)
                        end = value.Length;
                    term.Type = TypeOfTerm.String;
                    term.Value = value.Substring(i + 1, end - i - 1);
                    i = end + 1;
                }
                else
                {
                    // A token runs to whitespace, ',' or '/' outside parentheses.
                    int depth = 0;
                    // Depth keeps a function such as "rgb(1, 2, 3)" as one token.
                    while (i < value.Length && (depth > 0 || !(char.IsWhiteSpace(value[i]) || value[i] == ',' || value[i] == '/')))
                    {
                        if (value[i] == '(')
                            depth++;
                        else if (value[i] == ')')
                            depth--;
                        i++;
                    }
                    term.Value = value.Substring(start, i - start);
                    // The checks run in this order, so "#fff" is Hex and "url(a.png)" is Url
                    // rather than Function. A number needs a digit after an optional sign and
                    // point: "-1px" and ".5em" are Number, and "-moz-box" is Ident.
                    if (term.Value.StartsWith("#"))
                        term.Type = TypeOfTerm.Hex;
                    else if (term.Value.ToLower().StartsWith("url("))
                        term.Type = TypeOfTerm.Url;
                    else if (term.Value.Contains("("))
                        term.Type = TypeOfTerm.Function;
                    else if (Regex.IsMatch(term.Value, @"^[+-]?[0-9]*\.?[0-9]"))
                        term.Type = TypeOfTerm.Number;
                    else
                        term.Type = TypeOfTerm.Ident;
                }
                expression.Terms.Add(term);
            }
            return expression;
        }

        /// <summary>
        /// Reads compounds of element, .class, #id, pseudo and [attribute] parts, joined by
        /// whitespace or a combinator. Returns null when there is no part.
        /// </summary>
        static Selector ParseSelector(string text)
        {
            Selector selector = new Selector();
            SimpleSelector part = null;
            char? combinator = null;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    // Whitespace becomes a descendant combinator only after a part and when no
                    // other combinator is pending, so "a > b" keeps '>'.
                    if (part != null && combinator == null)
                        combinator = ' ';
                    i++;
                    continue;
                }
                // '+' and '~' are stored, but Selector.Matches handles only ' ' and '>', so a
                // compound after them never matches.
                if (c == '>' || c == '+' || c == '~')
                {
                    combinator = c;
                    i++;
                    continue;
                }
                // A new compound starts at the first part or after a combinator. Otherwise the
                // part is chained through Child, so "div.a" is ElementName "div" with a Child of
                // Class "a".
                if (part == null || combinator != null)
                {
                    part = new SimpleSelector();
                    part.Combinator = combinator;
                    selector.SimpleSelectors.Add(part);
                    combinator = null;
                }
                else
                {
                    part.Child = new SimpleSelector();
                    part = part.Child;
                }
                int start = i;
                // '*' leaves every field null, so the part matches any tag.
                if (c == '*')
                    i++;
                else if (c == '.' || c == '#')
                {
                    i++;
                    string name = ReadIdent(text, ref i);
                    if (c == '.')
                        part.Class = name;
                    else
                        part.ID = name;
                }
                else if (c == '[')
                {
                    // The bracketed text is kept as Pseudo, which makes the part never match. An
                    // unclosed bracket runs to the end.
                    int end = text.IndexOf(']', i);
                    i = end < 0 ? text.Length : end + 1;
                    part.Pseudo = text.Substring(start, i - start);
                }
                else if (c == ':')
                {
                    // Skips one or two colons, so "::before" is read like ":hover".
                    while (i < text.Length && text[i] == ':')
                        i++;
                    ReadIdent(text, ref i);
                    if (i < text.Length && text[i] == '(')
                    {
                        int end = text.IndexOf(')', i);
                        i = end < 0 ? text.Length : end + 1;
                    }
                    part.Pseudo = text.Substring(start, i - start);
                }
                else
                {
                    part.ElementName = ReadIdent(text, ref i).ToLower();
                    // Any other character makes a part that never matches.
                    if (i == start)
                        part.Pseudo = text[i++].ToString();
                }
            }
            // Returns null when the text has only whitespace or combinators.
            return selector.SimpleSelectors.Count == 0 ? null : selector;
        }

        static string ReadIdent(string text, ref int i)
        {
            int start = i;
            // Characters above 127 count as name characters. The returned name is empty, and i is
            // unchanged, when no such character is at i.
            while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '-' || text[i] == '_' || text[i] > 127))
                i++;
            return text.Substring(start, i - start);
        }
    }
}
