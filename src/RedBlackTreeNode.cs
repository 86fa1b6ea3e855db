/*
 * Defines the node of RedBlackTree<T>. A new node starts red, with Left, Right and Parent set to
 * one shared black Nil sentinel per T, so tree code compares links with Nil instead of testing for
 * null.
 */
namespace Docs.Excel
{
    /// <summary>
    /// Node of a red-black tree; leaves are the shared Nil sentinel.
    /// </summary>
    internal class RedBlackTreeNode<T>
    {
        #region Fields

        /// <summary>
        /// Nil's own links stay null, because the constructor reads the Nil field before this
        /// initializer has assigned it.
        /// </summary>
        public static readonly RedBlackTreeNode<T> Nil = new RedBlackTreeNode<T>(default(T)) { Color = NodeColor.Black };

        public T Data;
        public NodeColor Color = NodeColor.Red;
        public RedBlackTreeNode<T> Left;
        public RedBlackTreeNode<T> Right;
        public RedBlackTreeNode<T> Parent;

        #endregion Fields

        #region Constructors

        public RedBlackTreeNode(T data)
        {
            Data = data;
            Left = Nil;
            Right = Nil;
            Parent = Nil;
        }

        #endregion Constructors
    }
}
