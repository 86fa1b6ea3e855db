namespace Docs.Excel
{
    /// <summary>
    /// Compression level of a package part.
    /// </summary>
    internal enum CompressionOption
    {
        NotCompressed = -1,
        Normal = 0,
        Maximum = 1,
        Fast = 2,
        SuperFast = 3
    }
}
