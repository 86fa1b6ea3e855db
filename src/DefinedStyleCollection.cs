using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents collection of Defined Styles.
    /// </summary>
    internal class DefinedStyleCollection
    {
        private List<DefinedStyle> Styles;
        /// <summary>
        /// Creates a new DefinedStyles collection
        /// </summary>
        public DefinedStyleCollection()
        {
            Styles = new List<DefinedStyle>();
        }

        /// <summary>
        /// Adds a new Defined_Style to collection
        /// </summary>
        /// <param name="NewStyle">Defined_Style object</param>
        internal void AddStyle(DefinedStyle NewStyle)
        {
            Styles.Add(NewStyle);
        }

        /// <summary>
        /// Gets Defined_Style from collection
        /// </summary>
        /// <param name="index">index</param>
        /// <returns></returns>
        internal DefinedStyle this[int index]
        {
            get
            {
                return Styles[index];
            }
        }

        /// <summary>
        /// Gets number of Defined_Styles in collection
        /// </summary>
        internal int Count
        {
            get
            {
                return Styles.Count;
            }
        }

        /// <summary>
        /// Styles are written in the order they were added.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            for (int i = 0; i < Styles.Count; i++)
            {
                Styles[i].WriteTo(writer);
            }
        }
    }
}
