using System.IO;

namespace Docs.Html
{
	/// <summary>
	/// An HTML document, parsed from text or from a file.
	/// </summary>
	public class HtmlDoc
	{
		private HtmlNodeCollection mNodes;
		private FileInfo mSourceFile;

		private HtmlDoc(string html, FileInfo sourceFile)
		{
			mNodes = HtmlParser.Parse(html);
			mSourceFile = sourceFile;
		}

		/// <summary>
		/// Parses a document from HTML text.
		/// </summary>
		public static HtmlDoc Create(string html)
		{
			return new HtmlDoc(html, null);
		}

		/// <summary>
		/// Reads and parses an HTML file (UTF-8 unless it starts with another byte order mark).
		/// Stylesheets it links are read from its folder.
		/// </summary>
		public static HtmlDoc Load(string path)
		{
			return new HtmlDoc(File.ReadAllText(path), new FileInfo(path));
		}

		/// <summary>
		/// Gets the top-level nodes of the document.
		/// </summary>
		public HtmlNodeCollection Nodes
		{
			get { return mNodes; }
		}

		/// <summary>
		/// The file the document was read from; null for a document made from text.
		/// </summary>
		internal FileInfo SourceFile
		{
			get { return mSourceFile; }
		}
	}
}
