namespace Docs.Excel.Converting
{
    /// <summary>
    /// Place of a grid cell in a row or column span.
    /// </summary>
    internal enum SpanStatus
    {
        none,
        start,
        continued
    }
}
