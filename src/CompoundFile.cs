/*
 * Reads and writes the container that holds an .xls workbook's streams. Reading copies the input
 * into memory, splits it into sectors after the header, builds the FAT, reads the directory
 * entries from their chain and loads the mini FAT if the header has one. FindStream then gathers a
 * named stream either from the FAT chain or from the mini stream. Save replaces Header, FAT,
 * MiniFAT, Root and Entries with fresh objects, appends every stream, the mini stream, the mini
 * FAT and the directory to one body, and finally adds the FAT sectors that count themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Reads and writes an OLE2 compound file (version 3, 512-byte sectors) with a flat root storage.
    /// </summary>
    internal class CompoundFile
    {
        #region Fields

        public XlsHeader Header;
        public SectorCollection Sectors;
        public FatTable FAT;
        public MiniFatTable MiniFAT;
        public DirectoryEntry Root;
        public List<DirectoryEntry> Entries;

        #endregion Fields

        #region Constructors

        public CompoundFile()
        {
        }

        public CompoundFile(Stream stream)
        {
            // The whole input is copied so that sectors can be read in order, whatever the source
            // stream supports.
            MemoryStream input = new MemoryStream();
            stream.CopyTo(input);
            input.Position = 0;

            // The first 512 bytes are the header, so the sectors that follow start at number 0.
            Header = new XlsHeader(new Sector(input));
            if (Header.sectorShift != 9)
                throw new ExcelException("Only compound files with 512-byte sectors are supported.");

            // Sectors[i] is sector number i, which starts at file offset 512 * (i + 1).
            Sectors = new SectorCollection();
            while (input.Position < input.Length)
            {
                Sectors.Add(new Sector(input));
            }

            FAT = new FatTable(this);

            Entries = new List<DirectoryEntry>();
            foreach (int sector in FAT.FindChain(Header.sectDirStart))
            {
                BinaryReader reader = new BinaryReader(Sectors[sector].GetStream());

                // Each directory sector holds SECTOR_SIZE / ENTRY_SIZE entries, read in file
                // order.
                for (int i = 0; i < Sector.SECTOR_SIZE / DirectoryEntry.ENTRY_SIZE; i++)
                {
                    Entries.Add(new DirectoryEntry(reader));
                }
            }
            // The first directory entry is the root, whose chain holds the mini stream.
            Root = Entries[0];

            // A negative start sector, such as the end-of-chain marker, leaves MiniFAT null.
            if (Header.sectMiniFatStart >= 0)
                MiniFAT = new MiniFatTable(this);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the named stream (case-insensitive) at position 0 with its exact length.
        /// </summary>
        public MemoryStream FindStream(string name)
        {
            foreach (DirectoryEntry entry in Entries)
            {
                if (entry.EntryType != DirectoryEntryType.Stream || String.Compare(entry.Name, name, StringComparison.OrdinalIgnoreCase) != 0)
                    continue;

                MemoryStream result = new MemoryStream();

                // Stream sizes below the header's cutoff are looked up in the mini FAT instead of
                // the FAT.
                if (entry.Size < Header.miniSectorCutoff)
                {
                    // Small streams live in the mini stream, which is the root entry's FAT chain.
                    MemoryStream miniStream = ReadChain(FAT.FindChain(Root.StartSector));

                    foreach (int miniSector in MiniFAT.FindChain(entry.StartSector))
                    {
                        // Mini sector n starts n * SECTOR_SIZE_MINI bytes into the mini stream.
                        result.Write(miniStream.GetBuffer(), miniSector * Sector.SECTOR_SIZE_MINI, Sector.SECTOR_SIZE_MINI);
                    }
                }
                else
                    result = ReadChain(FAT.FindChain(entry.StartSector));

                // Trimming to the entry size drops the padding of the last sector, so a 700-byte
                // stream read as 1024 bytes ends at 700.
                result.SetLength(entry.Size);
                result.Position = 0;
                return result;
            }

            throw new ExcelException("The compound file has no \"" + name + "\" stream.");
        }

        private MemoryStream ReadChain(ArrayList chain)
        {
            MemoryStream result = new MemoryStream();

            foreach (int sector in chain)
            {
                result.Write(Sectors[sector].data, 0, Sector.SECTOR_SIZE);
            }

            return result;
        }

        /// <summary>
        /// Writes the streams into a new compound file; streams under 4096 bytes go to the mini stream.
        /// </summary>
        public MemoryStream Save(MemoryStream[] streams, string[] names)
        {
            Header = new XlsHeader();
            FAT = new FatTable();
            MiniFAT = new MiniFatTable();
            Root = new DirectoryEntry("Root Entry", DirectoryEntryType.Root);
            Entries = new List<DirectoryEntry>();
            Entries.Add(Root);

            MemoryStream body = new MemoryStream();
            MemoryStream miniStream = new MemoryStream();

            for (int i = 0; i < streams.Length; i++)
            {
                byte[] data = streams[i].ToArray();
                DirectoryEntry entry = new DirectoryEntry(names[i], DirectoryEntryType.Stream);
                // IDs start at 1 because the root entry holds slot 0.
                entry.ID = i + 1;
                entry.Size = (uint)data.Length;

                if (data.Length < Header.miniSectorCutoff)
                    entry.StartSector = AddChain(MiniFAT.miniFatTable, miniStream, data, Sector.SECTOR_SIZE_MINI);
                else
                    entry.StartSector = AddChain(FAT.fatTable, body, data, Sector.SECTOR_SIZE);

                Root.Members.Add(names[i], entry);
                Entries.Add(entry);
            }

            // Without small streams the root keeps an empty chain and the mini FAT is not written.
            Root.StartSector = Sector.ENDOFCHAIN;
            if (miniStream.Length > 0)
            {
                Root.Size = (uint)miniStream.Length;
                // The mini stream is stored as the root's ordinary FAT chain, and its size is the
                // root's size.
                Root.StartSector = AddChain(FAT.fatTable, body, miniStream.ToArray(), Sector.SECTOR_SIZE);

                byte[] miniFat = MiniFAT.GetStream().ToArray();
                Header.numSectMiniFat = miniFat.Length / Sector.SECTOR_SIZE;
                Header.sectMiniFatStart = AddChain(FAT.fatTable, body, miniFat, Sector.SECTOR_SIZE);
            }

            // The directory: the root entry is black, the tree of its members gets its colours from Build.
            Root.NodeColor = 1;
            DirectoryTree.Build(Root);

            MemoryStream directory = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(directory);

            foreach (DirectoryEntry entry in Entries)
            {
                entry.WriteTo(writer);
            }

            // Empty entries pad the directory to whole sectors.
            while (directory.Length % Sector.SECTOR_SIZE != 0)
            {
                new DirectoryEntry("", DirectoryEntryType.Empty).WriteTo(writer);
            }

            Header.sectDirStart = AddChain(FAT.fatTable, body, directory.ToArray(), Sector.SECTOR_SIZE);

            // The FAT sectors follow all others and are counted in the FAT itself, 128 entries a sector.
            int usedSectors = FAT.Count;
            Header.numSectFat = (usedSectors + 126) / 127;

            for (int i = 0; i < Header.numSectFat; i++)
            {
                FAT.Add(Sector.FATSECT);
                // The FAT sectors get the numbers right after the used ones, matching the order in
                // which the parts are written.
                Header.sectFat[i] = usedSectors + i;
            }

            MemoryStream result = new MemoryStream();
            // Header, body and FAT are written in sector-number order, so each sector's position
            // matches its number in the FAT.
            Header.GetStream().WriteTo(result);
            body.WriteTo(result);
            FAT.GetStream().WriteTo(result);
            result.Position = 0;

            return result;
        }

        /// <summary>
        /// Appends the data to the target in whole sectors and its chain to the table; returns the first sector.
        /// </summary>
        private static int AddChain(List<int> table, MemoryStream target, byte[] data, int sectorSize)
        {
            // Because the target is kept a whole number of sectors long, its next sector number
            // equals the table's count.
            int start = table.Count;
            // For 1000 bytes in 512-byte sectors starting at 5, count is 2: the table gets 6 and
            // then end-of-chain, and the target grows to 7 * 512 bytes.
            int count = (data.Length + sectorSize - 1) / sectorSize;

            for (int i = 1; i < count; i++)
            {
                table.Add(start + i);
            }
            table.Add(Sector.ENDOFCHAIN);

            target.Write(data, 0, data.Length);
            // Padding to whole sectors keeps the next start equal to the table's count.
            target.SetLength((long)(start + count) * sectorSize);
            target.Position = target.Length;

            return start;
        }

        #endregion Methods
    }
}
