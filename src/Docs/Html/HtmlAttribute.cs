namespace Docs.Html
{
	/// <summary>
	/// An attribute of a tag. A valueless attribute has the value "".
	/// </summary>
	public class HtmlAttribute
	{
		protected string mName;
		protected string mValue;

		internal HtmlAttribute(string name, string value)
		{
			mName = name;
			mValue = value;
		}

		/// <summary>
		/// Gets the attribute's name.
		/// </summary>
		public string Name
		{
			get { return mName; }
		}

		/// <summary>
		/// Gets the attribute's value, with entities decoded.
		/// </summary>
		public string Value
		{
			get { return mValue; }
		}
	}
}
