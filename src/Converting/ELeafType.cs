namespace Docs.Excel.Converting
{
    /// <summary>
    /// Kind of content a Leaf holds. Empty is the same value as Undefined.
    /// </summary>
    internal enum ELeafType
    {
        Undefined = 0,
        Empty = Undefined,
        Text,
        Image,
        Table,
        Stylistic
    }
}
