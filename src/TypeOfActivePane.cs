namespace Docs.Excel
{
    /// <summary>
    /// The active pane of a split or frozen sheet; the values are the PANE record codes.
    /// </summary>
    public enum TypeOfActivePane
    {
        BottomRight = 0,
        TopRight = 1,
        BottomLeft = 2,
        TopLeft = 3
    }
}
