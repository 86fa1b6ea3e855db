using System.Collections.Generic;
using System.Linq;
using System.Text;
using Docs.Html.Css;

namespace Docs.Html
{
	/// <summary>
	/// An element of an HTML document, with its attributes and child nodes.
	/// </summary>
	public class HtmlTag : HtmlNode
	{
		protected string mName;
		protected HtmlNodeCollection mNodes;
		protected HtmlAttributeCollection mAttributes;

		public HtmlTag(string name)
		{
			mName = name;
			mNodes = new HtmlNodeCollection(this);
			mAttributes = new HtmlAttributeCollection();
		}

		/// <summary>
		/// Gets or sets the tag name; the parser gives lower-case names.
		/// </summary>
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		public HtmlNodeCollection Nodes
		{
			get { return mNodes; }
		}

		/// <summary>
		/// Gets the attributes.
		/// </summary>
		public HtmlAttributeCollection Attributes
		{
			get { return mAttributes; }
		}

		/// <summary>
		/// Gets the text of the child text nodes, joined.
		/// </summary>
		public string Text
		{
			get { return string.Concat(mNodes.OfType<HtmlText>().Select(text => text.Text)); }
		}

		/// <summary>
		/// Script and style hold raw text, which is not escaped.
		/// </summary>
		internal bool NoEscaping
		{
			get { return mName == "script" || mName == "style"; }
		}

		/// <summary>
		/// Styles this tag from its parent's style and the CSS declarations that match it (in
		/// ascending selector order), then its descendants. Text nodes copy their tag's style.
		/// </summary>
		internal void SetStyle(HtmlStyle parentStyle, CssDocument css)
		{
			style = new HtmlStyle(this, parentStyle, css.GetDeclarations(this));
			foreach (HtmlNode node in mNodes)
			{
				if (node is HtmlTag)
					((HtmlTag)node).SetStyle(style, css);
				else
					node.style = new HtmlStyle(node, style);
			}
		}

		/// <summary>
		/// Gets the HTML representation of the tag and its nodes.
		/// </summary>
		public override string HTML
		{
			get { return ToMarkup(false); }
		}

		/// <summary>
		/// Gets the XHTML representation of the tag and its nodes.
		/// </summary>
		public override string XHTML
		{
			get { return ToMarkup(true); }
		}

		string ToMarkup(bool xhtml)
		{
			StringBuilder markup = new StringBuilder("<" + mName);
			foreach (HtmlAttribute attribute in mAttributes)
				markup.Append(" " + attribute.Name + "=\"" + HtmlEncoder.EncodeValue(attribute.Value) + "\"");
			if (HtmlParser.IsVoid(mName))
				return markup.Append(xhtml ? " />" : ">").ToString();
			markup.Append(">");
			foreach (HtmlNode node in mNodes)
				markup.Append(xhtml ? node.XHTML : node.HTML);
			return markup.Append("</" + mName + ">").ToString();
		}
	}
}
