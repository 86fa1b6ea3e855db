using System.ComponentModel;

namespace Docs.Html
{
	/// <summary>
	/// Represenzs ascii string
	/// </summary>
	public class HtmlText : HtmlNode
	{
		protected string mText;

		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="text">text to initialize</param>
		public HtmlText(string text)
		{
			this.mText = text;
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the text located in this text node
		/// </summary>
		[Description("The text located in this text node")]
		[Category("General")]
		public string Text
		{
			get { return mText; }
			set { mText = value; }
		}

		#endregion

		#region ToString

		/// <summary>
		/// Gets the text of the text node w/o any HTML tags.
		/// </summary>
		public override string ToString()
		{
			return Text;
		}

		#endregion

		#region HTML properties

		/// <summary>
		/// A node with no parent is always escaped. Otherwise the parent decides.
		/// </summary>
		internal bool NoEscaping
		{
			get
			{
				if (mParent == null)
					return false;

				return mParent.NoEscaping;
			}
		}


		/// <summary>
		/// Gets the HTML representation of the text.
		/// </summary>
		public override string HTML
		{
			// Text is emitted raw only when the parent disables escaping.
			get
			{
				if (NoEscaping)
					return Text;
				else
					return HtmlEncoder.EncodeValue(Text);
			}
		}

		/// <summary>
		/// Gets the XHTML representation of the text.
		/// </summary>
		public override string XHTML
		{

			// XHTML output always encodes the text, whatever NoEscaping says.
			get { return HtmlEncoder.EncodeValue(this.Text); }
		}
		#endregion
	}
}
