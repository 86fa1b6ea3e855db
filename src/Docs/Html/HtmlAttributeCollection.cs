using System;
using System.Collections.ObjectModel;

namespace Docs.Html
{
	/// <summary>
	/// The attributes of a tag.
	/// </summary>
	public class HtmlAttributeCollection : Collection<HtmlAttribute>
	{
		internal HtmlAttributeCollection()
		{
		}

		/// <summary>
		/// Gets the attribute with the given name (case-insensitive), or null when there is none.
		/// </summary>
		public HtmlAttribute this[string name]
		{
			get
			{
				foreach (HtmlAttribute attribute in this)
				{
					if (string.Equals(attribute.Name, name, StringComparison.OrdinalIgnoreCase))
						return attribute;
				}
				return null;
			}
		}
	}
}
