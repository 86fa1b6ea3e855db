namespace Docs.Excel
{
    /// <summary>
    /// Compression level of a package part.
    /// </summary>
    internal enum CompressionOption
    {
        NotCompressed = -1,
        SuperFast = 3
    }
}
