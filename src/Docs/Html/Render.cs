/*
 * Holds layout data for one node (position, size and area) and measures it. For a text node,
 * CalculateArea measures the text with the style's font on a 1x1 bitmap and stores the rounded-up
 * size and its area; for a tag node it changes nothing.
 */
using System.Drawing;

namespace Docs.Html
{
	internal class Render
	{
		public HtmlNode OwnerNode;
		public Point position;
		public Size size;
		public int area;
		public bool unwashedChild;

		public Render(HtmlNode ownerNode)
		{
			
			OwnerNode = ownerNode;
			position = Point.Empty;
			size = Size.Empty;
			this.area = 0;
			this.unwashedChild = false;
		}

		public void CalculateArea()
		{
			if (OwnerNode is HtmlTag)
			{
				HtmlNodeCollection NodeCollection = ((HtmlTag)OwnerNode).Nodes;
				foreach (HtmlNode htmlNode in NodeCollection)
				{
					
				} 
			}
			else
			{
				using Bitmap bitmap = new Bitmap(1, 1);
				using Graphics gr = Graphics.FromImage(bitmap);
				using Font font = OwnerNode.style.GridFont.ToDrawingFont();
				SizeF stringSize = gr.MeasureString(((HtmlText)OwnerNode).Text, font);

				size=Size.Ceiling(stringSize);
				area = size.Height * size.Width;
			}
		}

	}
}
