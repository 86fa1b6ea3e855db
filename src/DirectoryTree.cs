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

            foreach (DirectoryEntry temp in storageEntry.Members.Values)
            {
                tree.Add(temp);
            }

            DirectoryEntry tempDirectoryEntry;

            foreach (RedBlackTreeNode<DirectoryEntry> temp in tree.InorderTreeWalk(tree.Root))
            {
                tempDirectoryEntry = temp.Data;
                tempDirectoryEntry.NodeColor = GetNodeColor(temp.Color);
                tempDirectoryEntry.LeftChildDID = GetNodeID(temp.Left);
                tempDirectoryEntry.RightChildDID = GetNodeID(temp.Right);

                if (tempDirectoryEntry.Members.Count > 0)
                {
                    tempDirectoryEntry.EntryType = DirectoryEntryType.Storage;
                    tempDirectoryEntry.MembersTreeNodeDID = BuildStorageEntry(tempDirectoryEntry);
                }
                else
                {
                    tempDirectoryEntry.EntryType = DirectoryEntryType.Stream;
                    tempDirectoryEntry.MembersTreeNodeDID = -1;
                }

            }

            return tree.Root.Data.ID;
        }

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
