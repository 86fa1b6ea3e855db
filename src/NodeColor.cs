namespace Docs.Excel
{
    /// <summary>
    /// Colour of a red-black tree node.
    /// </summary>
    internal enum NodeColor
    {
        Red,
        Black
    }
}
