/*
 * Orders CSS selectors by a specificity-like score, so sorting with this comparer puts
 * lower-scoring selectors first. Compare scores each selector by summing points over its simple
 * selectors. Each simple selector adds points for itself and then for its chain of child
 * selectors.
 */
using System.Collections.Generic;

namespace Docs.Html.Css
{
    internal class SelectorComparer : IComparer<Selector>
    {
        string[] pseudoClassList = new string[]{
            "hover", "active", "visited", "link", "focus"
            ,"first-child","lang"
            };

        string[] pseudoElementList = new string[]{
            "first-letter", "first-line", "after", "before","selection"
            };

        public SelectorComparer() { }
        /// <summary>
        /// Only -1, 0 or 1 is returned from the two scores; equal scores give 0, so the caller's
        /// sort decides where tied selectors end up.
        /// </summary>
        int IComparer<Selector>.Compare(Selector firstSelector, Selector secondSelector)
        {
            int firstPriority = CalculatePriorityPoint(firstSelector);
            int secondPriority = CalculatePriorityPoint(secondSelector);
            if (firstPriority > secondPriority)
            {
                return 1;
            }
            else if (firstPriority < secondPriority)
            {
                return -1;
            }
            return 0;
        }

        private int CalculatePriorityPoint(Selector selector)
        {
            int priority = 0;
            foreach (SimpleSelector simpleSelector in selector.SimpleSelectors)
            {
                priority += GetPriorityPoint(simpleSelector);
            }
            return priority;
        }

        /// <summary>
        /// Adds 1 for an element name, 10 for a class and 100 for an ID, then recurses into Child.
        /// For example, div.note with a child that has an ID scores 1 + 10 + 100 = 111. The values
        /// are only tested for null, so their content never changes the score.
        /// </summary>
        private int GetPriorityPoint(SimpleSelector simpleSelector)
        {
            int point = 0;
            point += (simpleSelector.ElementName == null ? 0 : 1);
            point += simpleSelector.Class != null ? 10 : 0;
            point += simpleSelector.ID != null ? 100 : 0;
            if (simpleSelector.Child != null)
            {
                point += GetPriorityPoint(simpleSelector.Child);
            }

            return point;
        }

        private int GetPseudoPoint(string pseudo)
        {
            foreach (string pseudoElement in pseudoElementList)
            {
                if (pseudoElement == pseudo)
                {
                    return 1;
                }
            }
            foreach (string pseudoClass in pseudoClassList)
            {
                if (pseudoClass == pseudo)
                {
                    return 10;
                }
            }
            return 0;
        }
    }
}
