/*
 * Keeps values of T in a red-black tree that only grows. Add walks down by CompareTo to a leaf and
 * links a new red node there. It then recolours and rotates so that the tree stays balanced.
 * InorderTreeWalk yields the nodes in ascending order. Missing children and the root's parent are
 * all the shared RedBlackTreeNode<T>.Nil sentinel.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Red-black tree with insertion only, used to balance the directory entries of a storage.
    /// </summary>
    internal class RedBlackTree<T> where T : IComparable<T>
    {
        #region Fields

        /// <summary>
        /// An empty tree has Root equal to the Nil sentinel, never null.
        /// </summary>
        public RedBlackTreeNode<T> Root = RedBlackTreeNode<T>.Nil;

        #endregion Fields

        #region Methods

        public void Add(T data)
        {
            RedBlackTreeNode<T> Nil = RedBlackTreeNode<T>.Nil;
            RedBlackTreeNode<T> z = new RedBlackTreeNode<T>(data);
            RedBlackTreeNode<T> y = Nil;

            // Equal values go right, so duplicates are kept and come after earlier equal values in
            // the in-order walk.
            for (RedBlackTreeNode<T> x = Root; x != Nil; x = data.CompareTo(x.Data) < 0 ? x.Left : x.Right)
            {
                y = x;
            }

            z.Parent = y;
            // y is still Nil only when the tree was empty, so the new node becomes the root.
            if (y == Nil)
                Root = z;
            else if (data.CompareTo(y.Data) < 0)
                y.Left = z;
            else
                y.Right = z;

            // The new node is red, and the loop runs while its parent is red too. Nil is black, so
            // the loop stops once z reaches the root.
            while (z.Parent.Color == NodeColor.Red)
            {
                // A red parent cannot be the root, which is always black, so grand is a real node
                // here.
                RedBlackTreeNode<T> grand = z.Parent.Parent;
                bool left = z.Parent == grand.Left;
                RedBlackTreeNode<T> uncle = left ? grand.Right : grand.Left;

                // With a red uncle, parent and uncle turn black and grand turns red. The fix then
                // goes on from grand, two levels up.
                if (uncle.Color == NodeColor.Red)
                {
                    z.Parent.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    grand.Color = NodeColor.Red;
                    z = grand;
                }
                else
                {
                    // Here z is the inner grandchild. Rotating at its parent turns this into the
                    // outer case, with z now pointing at the former parent.
                    if (z == (left ? z.Parent.Right : z.Parent.Left))
                    {
                        z = z.Parent;
                        Rotate(z, left);
                    }

                    // Outer case: after the recolouring, rotating grand makes the now black parent
                    // take grand's place, which ends the loop.
                    z.Parent.Color = NodeColor.Black;
                    grand.Color = NodeColor.Red;
                    Rotate(grand, !left);
                }
            }

            // Recolouring in the loop can leave the root red, so it is blackened here.
            Root.Color = NodeColor.Black;
        }

        /// <summary>
        /// With toLeft true, x's right child y becomes x's parent; false mirrors this with the left
        /// child. The in-order sequence of the nodes does not change.
        /// </summary>
        private void Rotate(RedBlackTreeNode<T> x, bool toLeft)
        {
            RedBlackTreeNode<T> y = toLeft ? x.Right : x.Left;
            RedBlackTreeNode<T> inner = toLeft ? y.Left : y.Right;

            if (toLeft)
                x.Right = inner;
            else
                x.Left = inner;

            // Nil is shared by every node, so its Parent is never reassigned.
            if (inner != RedBlackTreeNode<T>.Nil)
                inner.Parent = x;

            y.Parent = x.Parent;
            // If x was the root, y becomes the new root.
            if (x.Parent == RedBlackTreeNode<T>.Nil)
                Root = y;
            else if (x == x.Parent.Left)
                x.Parent.Left = y;
            else
                x.Parent.Right = y;

            if (toLeft)
                y.Left = x;
            else
                y.Right = x;

            x.Parent = y;
        }

        /// <summary>
        /// This recursive iterator nests one enumerator per level, so each yielded node costs work
        /// in proportion to the tree depth, which balancing keeps logarithmic.
        /// </summary>
        public IEnumerable<RedBlackTreeNode<T>> InorderTreeWalk(RedBlackTreeNode<T> node)
        {
            if (node != RedBlackTreeNode<T>.Nil)
            {
                foreach (RedBlackTreeNode<T> descendant in InorderTreeWalk(node.Left))
                    yield return descendant;

                yield return node;

                foreach (RedBlackTreeNode<T> descendant in InorderTreeWalk(node.Right))
                    yield return descendant;
            }
        }

        #endregion Methods
    }
}
