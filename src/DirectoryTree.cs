/*
 * Lays out the directory entries of a compound file as red-black trees. For each storage, its
 * members are added to a tree, and each node's color and left and right child IDs are copied into
 * the entry. The storage then records the tree root's ID, and the walk recurses into any member
 * that has members of its own.
 */
using System;

namespace Docs.Excel
{
    internal class DirectoryTree
    {
        public static void Build(DirectoryEntry rootEntry)
        {
            if (rootEntry.Members.Count > 0)
            {
                rootEntry.MembersTreeNodeDID = BuildStorageEntry(rootEntry);
            }
        }

        private static int BuildStorageEntry(DirectoryEntry storageEntry)
        {
            RedBlackTree<DirectoryEntry> tree = new RedBlackTree<DirectoryEntry>();

            foreach (DirectoryEntry member in storageEntry.Members.Values)
            {
                tree.Add(member);
            }

            DirectoryEntry entry;

            foreach (RedBlackTreeNode<DirectoryEntry> node in tree.InorderTreeWalk(tree.Root))
            {
                entry = node.Data;
                entry.NodeColor = GetNodeColor(node.Color);
                entry.LeftChildDID = GetNodeID(node.Left);
                entry.RightChildDID = GetNodeID(node.Right);

                // The entry type follows from the member count alone: with members it becomes a
                // storage, otherwise a stream with no child tree (-1).
                if (entry.Members.Count > 0)
                {
                    entry.EntryType = DirectoryEntryType.Storage;
                    entry.MembersTreeNodeDID = BuildStorageEntry(entry);
                }
                else
                {
                    entry.EntryType = DirectoryEntryType.Stream;
                    entry.MembersTreeNodeDID = -1;
                }

            }

            return tree.Root.Data.ID;
        }

        /// <summary>
        /// Nil leaves map to -1, the no-sibling marker.
        /// </summary>
        private static int GetNodeID(RedBlackTreeNode<DirectoryEntry> node)
        {
            if (node == RedBlackTreeNode<DirectoryEntry>.Nil)
            {
                return -1;
            }
            else
            {
                return node.Data.ID;
            }
        }

        /// <summary>
        /// Black is 1 and red is 0; any other value throws.
        /// </summary>
        private static byte GetNodeColor(NodeColor nodeColor)
        {
            switch (nodeColor)
            {
                case NodeColor.Black: { return 1; }
                case NodeColor.Red: { return 0; }
                default: { throw new ArgumentException(); }
            }
        }
    }
}
