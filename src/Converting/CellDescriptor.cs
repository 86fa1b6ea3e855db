using System;
using System.Collections.Generic;
using System.Drawing;
using Docs.Html;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Describes one table cell (or a span placeholder) while a table is laid out: its spans, its
    /// style, the leaves of its content and its bounds.
    /// </summary>
    internal class CellDescriptor
    {
        public int ColSpan;
        public int RowSpan;
        public bool ContinueColSpan;
        public bool ContinueRowSpan;
        public bool widthIsSetsFromAttributes;
        public HtmlStyle Style;
        public List<Leaf> leafs;
        public Rectangle bounds;

        /// <summary>
        /// Creates a span placeholder with no content.
        /// </summary>
        public CellDescriptor()
        {
            leafs = new List<Leaf>();
        }

        public CellDescriptor(int colSpan, int rowSpan, HtmlStyle style, int availableWidth)
            : this()
        {
            ColSpan = colSpan;
            RowSpan = rowSpan;
            Style = style;
            // A width from the style (attribute or CSS) fixes the cell's width.
            int width = style.GetWidth(availableWidth);
            if (width != -1)
            {
                bounds.Width = width;
                widthIsSetsFromAttributes = true;
            }
        }

        /// <summary>
        /// Width of the widest leaf and the sum of the leaves' heights; the bounds when there are no
        /// leaves.
        /// </summary>
        public Size ContainSize
        {
            get
            {
                if (leafs.Count == 0)
                    return bounds.Size;
                Size size = new Size();
                foreach (Leaf leaf in leafs)
                {
                    Size leafSize = leaf.ContainSize;
                    size.Width = Math.Max(size.Width, leafSize.Width);
                    size.Height += leafSize.Height;
                }
                return size;
            }
        }

        /// <summary>
        /// Sets the cell's width, re-measures its leaves in it and grows the height to the content.
        /// </summary>
        public void Transform(int width)
        {
            bounds.Width = width;
            foreach (Leaf leaf in leafs)
            {
                if (leaf.LeafType != ELeafType.Table)
                    leaf.AvailableWidth = width;
            }
            bounds.Height = Math.Max(bounds.Height, ContainSize.Height);
        }

        /// <summary>
        /// Called once bounds.Height holds the row height: the leaves take the cell's width and the
        /// last leaf grows so that the leaves fill the cell's height.
        /// </summary>
        public void SetHeight()
        {
            if (leafs.Count == 0)
                return;
            int height = 0;
            foreach (Leaf leaf in leafs)
            {
                if (leaf.LeafType != ELeafType.Table)
                    leaf.LeafSize.Width = bounds.Width;
                height += leaf.LeafSize.Height;
            }
            leafs[leafs.Count - 1].LeafSize.Height += bounds.Height - height;
        }
    }
}
