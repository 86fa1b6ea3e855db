namespace Docs.Html.Css
{
    /// <summary>
    /// A CSS declaration: a lower-case property name and its value.
    /// </summary>
    internal class Declaration
    {
        public string Name;
        public Expression Expression;
        public bool Important;
    }
}
