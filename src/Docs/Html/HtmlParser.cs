using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Docs.Html
{
	/// <summary>
	/// Builds a node tree from HTML text, tolerating malformed markup: end tags may be left out,
	/// stray end tags are ignored, and whatever is open at the end is closed. Comments, doctype
	/// and whitespace-only text between blocks are dropped; script and style content is kept as
	/// raw text.
	/// </summary>
	internal class HtmlParser
	{
		static readonly string[] VoidTags = { "br", "img", "input", "meta", "link", "hr", "col", "area", "base", "param", "source", "wbr", "embed", "track" };
		static readonly string[] InlineTags = { "a", "abbr", "b", "big", "cite", "code", "em", "font", "i", "label", "q", "s", "small", "span", "strike", "strong", "sub", "sup", "tt", "u" };
		static readonly string[] BlockTags = { "address", "article", "aside", "blockquote", "div", "dl", "fieldset", "footer", "form", "h1", "h2", "h3", "h4", "h5", "h6", "header", "hr", "main", "nav", "ol", "p", "pre", "section", "table", "ul" };

		string html;
		int pos;
		HtmlNodeCollection root = new HtmlNodeCollection(null);
		List<HtmlTag> open = new List<HtmlTag>();

		internal static bool IsVoid(string name)
		{
			return Array.IndexOf(VoidTags, name) >= 0;
		}

		internal static HtmlNodeCollection Parse(string html)
		{
			HtmlParser parser = new HtmlParser();
			parser.html = html;
			parser.Run();
			return parser.root;
		}

		void Run()
		{
			while (pos < html.Length)
			{
				int lt = html.IndexOf('<', pos);
				if (lt < 0)
					lt = html.Length;
				if (lt > pos)
					AddText(html.Substring(pos, lt - pos));
				pos = lt;
				if (pos + 1 >= html.Length)
				{
					if (pos < html.Length)
						AddText("<");
					break;
				}
				char next = html[pos + 1];
				if (string.CompareOrdinal(html, pos, "<!--", 0, 4) == 0)
					SkipPast("-->", pos + 4);
				else if (next == '!' || next == '?')
					SkipPast(">", pos + 2);
				else if (next == '/')
					ReadEndTag();
				else if (char.IsLetter(next))
					ReadStartTag();
				else
				{
					AddText("<");
					pos++;
				}
			}
			CloseFrom(0);
		}

		void SkipPast(string end, int from)
		{
			int index = html.IndexOf(end, from, StringComparison.Ordinal);
			pos = index < 0 ? html.Length : index + end.Length;
		}

		string ReadName()
		{
			int start = pos;
			while (pos < html.Length && !char.IsWhiteSpace(html[pos]) && html[pos] != '>' && html[pos] != '/' && html[pos] != '=')
				pos++;
			return html.Substring(start, pos - start).ToLowerInvariant();
		}

		void SkipSpace()
		{
			while (pos < html.Length && char.IsWhiteSpace(html[pos]))
				pos++;
		}

		void ReadEndTag()
		{
			pos += 2;
			string name = ReadName();
			SkipPast(">", pos);
			// The nearest open tag of that name is closed, with all tags opened inside it.
			int index = open.FindLastIndex(tag => tag.Name == name);
			if (index >= 0)
				CloseFrom(index);
		}

		/// <summary>
		/// Closes the open tags from index on. A closed block tag loses the trailing space of its
		/// last text, and that text is removed when nothing is left.
		/// </summary>
		void CloseFrom(int index)
		{
			foreach (HtmlTag tag in open.GetRange(index, open.Count - index))
			{
				if (Array.IndexOf(InlineTags, tag.Name) < 0)
					TrimLastText(tag.Nodes);
			}
			open.RemoveRange(index, open.Count - index);
		}

		static void TrimLastText(HtmlNodeCollection nodes)
		{
			HtmlText text = nodes.Count == 0 ? null : nodes[nodes.Count - 1] as HtmlText;
			if (text == null)
				return;
			text.Text = text.Text.TrimEnd(' ');
			if (text.Text.Length == 0)
				nodes.Remove(text);
		}

		void ReadStartTag()
		{
			pos++;
			HtmlTag tag = new HtmlTag(ReadName());
			bool selfClosed = false;
			while (true)
			{
				SkipSpace();
				if (pos >= html.Length)
					break;
				if (html[pos] == '>')
				{
					pos++;
					break;
				}
				if (html[pos] == '/')
				{
					selfClosed = pos + 1 < html.Length && html[pos + 1] == '>';
					pos++;
					continue;
				}
				string name = ReadName();
				if (name.Length == 0)
				{
					pos++;
					continue;
				}
				string value = "";
				SkipSpace();
				if (pos < html.Length && html[pos] == '=')
				{
					pos++;
					SkipSpace();
					value = ReadValue();
				}
				if (tag.Attributes[name] == null)
					tag.Attributes.Add(new HtmlAttribute(name, HtmlEncoder.DecodeValue(value)));
			}

			CloseImplied(tag.Name);
			if (Array.IndexOf(InlineTags, tag.Name) < 0)
				TrimLastText(Current);
			Append(tag);
			if (selfClosed || IsVoid(tag.Name))
				return;
			if (tag.NoEscaping)
			{
				// Raw text runs to the matching end tag and is neither parsed nor decoded.
				int end = html.IndexOf("</" + tag.Name, pos, StringComparison.OrdinalIgnoreCase);
				if (end < 0)
					end = html.Length;
				if (end > pos)
					tag.Nodes.Add(new HtmlText(html.Substring(pos, end - pos)));
				pos = end;
				SkipPast(">", pos);
				return;
			}
			open.Add(tag);
		}

		string ReadValue()
		{
			int start = pos;
			if (pos < html.Length && (html[pos] == '"' || html[pos] == '\''))
			{
				int end = html.IndexOf(html[pos], pos + 1);
				if (end < 0)
					end = html.Length;
				pos = Math.Min(end + 1, html.Length);
				return html.Substring(start + 1, end - start - 1);
			}
			while (pos < html.Length && !char.IsWhiteSpace(html[pos]) && html[pos] != '>')
				pos++;
			return html.Substring(start, pos - start);
		}

		/// <summary>
		/// Closes the tags that a new tag ends implicitly: li ends li, td/th end td/th, tr ends tr,
		/// option ends option, body ends head, and a block ends an open p.
		/// </summary>
		void CloseImplied(string name)
		{
			switch (name)
			{
				case "li":
					Close(new[] { "li" }, new[] { "ul", "ol" });
					break;
				case "td":
				case "th":
					Close(new[] { "td", "th" }, new[] { "tr", "table" });
					break;
				case "tr":
					Close(new[] { "tr" }, new[] { "table" });
					break;
				case "thead":
				case "tbody":
				case "tfoot":
					Close(new[] { "thead", "tbody", "tfoot" }, new[] { "table" });
					break;
				case "option":
					Close(new[] { "option" }, new[] { "select" });
					break;
				case "body":
					Close(new[] { "head" }, new string[0]);
					break;
			}
			if (Array.IndexOf(BlockTags, name) >= 0 || name == "li")
				Close(new[] { "p" }, new[] { "div", "li", "td", "th", "table", "body" });
		}

		/// <summary>
		/// Closes the nearest open tag named in targets, unless a boundary tag is open inside it.
		/// </summary>
		void Close(string[] targets, string[] boundaries)
		{
			for (int i = open.Count - 1; i >= 0; i--)
			{
				if (Array.IndexOf(targets, open[i].Name) >= 0)
				{
					CloseFrom(i);
					return;
				}
				if (Array.IndexOf(boundaries, open[i].Name) >= 0)
					return;
			}
		}

		HtmlNodeCollection Current
		{
			get { return open.Count == 0 ? root : open[open.Count - 1].Nodes; }
		}

		void Append(HtmlNode node)
		{
			Current.Add(node);
		}

		/// <summary>
		/// Whitespace-only text is dropped unless it follows an inline tag (the space in
		/// "&lt;b&gt;a&lt;/b&gt; &lt;i&gt;b&lt;/i&gt;"). Text has its whitespace runs collapsed to one space (except
		/// inside pre), loses a leading space unless inline content precedes it, and has its
		/// entities decoded.
		/// </summary>
		void AddText(string text)
		{
			HtmlTag previous = Current.Count == 0 ? null : Current[Current.Count - 1] as HtmlTag;
			if (text.Trim(' ', '\t', '\r', '\n', '\f').Length == 0 && (previous == null || Array.IndexOf(InlineTags, previous.Name) < 0))
				return;
			if (open.FindIndex(tag => tag.Name == "pre") < 0)
			{
				text = Regex.Replace(text, @"[ \t\r\n\f]+", " ");
				if (Current.Count == 0 || (previous != null && Array.IndexOf(InlineTags, previous.Name) < 0))
					text = text.TrimStart(' ');
			}
			Append(new HtmlText(HtmlEncoder.DecodeValue(text)));
		}
	}
}
