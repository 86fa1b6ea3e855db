using System;
using System.Collections.ObjectModel;

namespace Docs.Html
{
	/// <summary>
	/// The child nodes of a tag, or the top-level nodes of a document.
	/// </summary>
	public class HtmlNodeCollection : Collection<HtmlNode>
	{
		private HtmlTag mOwner;

		/// <summary>
		/// Nodes added to a collection with an owner get that owner as their parent. A collection
		/// without an owner (the document's or a search result) leaves the parent as it is.
		/// </summary>
		internal HtmlNodeCollection(HtmlTag owner)
		{
			mOwner = owner;
		}

		protected override void InsertItem(int index, HtmlNode item)
		{
			if (mOwner != null)
				item.SetParent(mOwner);
			base.InsertItem(index, item);
		}

		/// <summary>
		/// Finds the tags with the given name (case-insensitive) in these nodes and all their
		/// descendants, in document order.
		/// </summary>
		public HtmlNodeCollection FindByName(string name)
		{
			HtmlNodeCollection result = new HtmlNodeCollection(null);
			foreach (HtmlNode node in this)
			{
				HtmlTag tag = node as HtmlTag;
				if (tag == null)
					continue;
				if (string.Equals(tag.Name, name, StringComparison.OrdinalIgnoreCase))
					result.Add(tag);
				foreach (HtmlNode found in tag.Nodes.FindByName(name))
					result.Add(found);
			}
			return result;
		}
	}
}
