/*
 * Declares a type that has only an empty constructor and no state.
 */
namespace Docs.Excel
{
    class XmlXf
    {
        public XmlXf()
        {
        }
    }
}
