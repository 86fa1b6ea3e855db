namespace Docs.Html
{
	/// <summary>
	/// A node of an HTML document tree: a tag or a text.
	/// </summary>
	public abstract class HtmlNode
	{
		protected HtmlTag mParent;

		/// <summary>
		/// Style computed for the node by HtmlTag.SetStyle.
		/// </summary>
		internal HtmlStyle style;

		protected HtmlNode()
		{
		}

		/// <summary>
		/// Gets the tag that contains this node, or null at the top of the document.
		/// </summary>
		public HtmlTag Parent
		{
			get { return mParent; }
		}

		/// <summary>
		/// Gets the position of this node among its parent's nodes, or -1 without a parent.
		/// </summary>
		public int Index
		{
			get { return mParent == null ? -1 : mParent.Nodes.IndexOf(this); }
		}

		internal void SetParent(HtmlTag parent)
		{
			mParent = parent;
		}

		/// <summary>
		/// Gets the HTML representation of the node.
		/// </summary>
		public abstract string HTML { get; }

		/// <summary>
		/// Gets the XHTML representation of the node.
		/// </summary>
		public abstract string XHTML { get; }
	}
}
