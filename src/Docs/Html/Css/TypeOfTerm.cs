namespace Docs.Html.Css
{
    /// <summary>
    /// Kind of a term in a CSS value.
    /// </summary>
    internal enum TypeOfTerm
    {
        Number,
        String,
        Ident,
        Hex,
        Url,
        Function
    }
}
