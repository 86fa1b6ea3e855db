namespace Docs.Html
{
	/// <summary>
	/// An attribute of a tag. A valueless attribute has the value "".
	/// </summary>
	public class HtmlAttribute
	{
		protected string mName;
		protected string mValue;

		public HtmlAttribute(string name, string value)
		{
			mName = name;
			mValue = value;
		}

		/// <summary>
		/// Gets or sets the attribute's name.
		/// </summary>
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		/// <summary>
		/// Gets or sets the attribute's value, with entities decoded.
		/// </summary>
		public string Value
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}
}
