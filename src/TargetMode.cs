namespace Docs.Excel
{
	/// <summary>
	/// Whether a relationship target is a part of the package or a resource outside it.
	/// </summary>
	internal enum TargetMode
	{
		Internal = 0,
		External = 1
	}
}
