/*
 * Reads and writes one compound file directory entry in its fixed 128-byte layout: a 64-byte
 * UTF-16 name, its byte length, type, colour, the left, right and child entry IDs, 36 bytes
 * skipped on read and written as zeros, start sector, size and 4 trailing bytes (64+2+1+1+12+36+12
 * = 128). The reading constructor and WriteTo handle the fields in the same order, so a change to
 * one must be matched in the other. CompareTo gives the name order of the red-black tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// One 128-byte entry of a compound file directory (storage, stream or root).
    /// </summary>
    internal class DirectoryEntry : IComparable<DirectoryEntry>
    {
        #region Fields

        public const int ENTRY_SIZE = 128;

        public string Name;
        public DirectoryEntryType EntryType;
        // 0 = red, 1 = black.
        public byte NodeColor;
        /// <summary>
        /// -1 marks that there is no such entry, as in the compound file format.
        /// </summary>
        public int LeftChildDID = -1;
        public int RightChildDID = -1;
        public int MembersTreeNodeDID = -1;
        public int StartSector;
        public uint Size;
        // The entry's number in the directory, set before DirectoryTree.Build.
        public int ID;
        public Dictionary<string, DirectoryEntry> Members = new Dictionary<string, DirectoryEntry>();

        #endregion Fields

        #region Constructors

        public DirectoryEntry(string name, DirectoryEntryType entryType)
        {
            Name = name;
            EntryType = entryType;
        }

        public DirectoryEntry(BinaryReader reader)
        {
            byte[] name = reader.ReadBytes(64);
            // The length in bytes counts the terminating null character.
            int nameLength = reader.ReadInt16();
            // The length counts the terminator, so 2 bytes are dropped: "Root Entry" has length 22
            // and 20 bytes are decoded. A length of 0 gives an empty name.
            Name = Encoding.Unicode.GetString(name, 0, Math.Max(nameLength - 2, 0));
            EntryType = (DirectoryEntryType)reader.ReadByte();
            NodeColor = reader.ReadByte();
            LeftChildDID = reader.ReadInt32();
            RightChildDID = reader.ReadInt32();
            MembersTreeNodeDID = reader.ReadInt32();
            // CLSID, state bits, creation and modification times.
            reader.ReadBytes(36);
            StartSector = reader.ReadInt32();
            Size = reader.ReadUInt32();
            reader.ReadInt32();
        }

        #endregion Constructors

        #region Methods

        public void WriteTo(BinaryWriter writer)
        {
            byte[] name = new byte[64];
            // The name must fit 64 bytes, that is 32 UTF-16 code units, or GetBytes throws. The
            // unused bytes stay zero.
            int nameLength = Encoding.Unicode.GetBytes(Name, 0, Name.Length, name, 0);

            writer.Write(name);
            // Adds 2 for the terminator, which the zeroed buffer supplies: "Workbook" is 16 bytes,
            // so 18 is written. An empty name writes 0.
            writer.Write((short)(Name.Length == 0 ? 0 : nameLength + 2));
            writer.Write((byte)EntryType);
            writer.Write(NodeColor);
            writer.Write(LeftChildDID);
            writer.Write(RightChildDID);
            writer.Write(MembersTreeNodeDID);
            writer.Write(new byte[36]);
            writer.Write(StartSector);
            writer.Write(Size);
            writer.Write(0);
        }

        /// <summary>
        /// Compound file order: the shorter name first, then the upper-case names compared.
        /// </summary>
        public int CompareTo(DirectoryEntry other)
        {
            // Length decides first, so "Zz" sorts before "Abc".
            if (Name.Length != other.Name.Length)
                return Name.Length.CompareTo(other.Name.Length);

            return String.CompareOrdinal(Name.ToUpperInvariant(), other.Name.ToUpperInvariant());
        }

        #endregion Methods
    }
}
