namespace Docs.Html
{
	/// <summary>
	/// Horizontal alignment of an HTML style.
	/// </summary>
	internal enum EHorizontalAlignment
	{
		Left,
		Center,
		Right,
		Justify,
		Middle
	}
}
