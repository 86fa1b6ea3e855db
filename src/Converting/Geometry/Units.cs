namespace Docs.Excel.Geometry
{
    /// <summary>
    /// Holds the Docs.Excel.Geometry namespace that Leaf.cs imports; it has no members.
    /// </summary>
    internal static class Units
    {
    }
}
