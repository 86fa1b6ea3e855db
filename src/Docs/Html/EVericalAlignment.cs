namespace Docs.Html
{
	/// <summary>
	/// Vertical alignment of an HTML style.
	/// </summary>
	internal enum EVericalAlignment
	{
		Top,
		Center,
		Bottom
	}
}
