using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the SETUP record (page setup) of a sheet; only the orientation is kept.
    /// </summary>
    internal class Setup
    {
        public WorksheetOrientation Orientation;

        public Setup(GenericBiff Biff)
        {
            // fPortrait (bit 1) is cleared for landscape; with fNoPls (bit 2) the orientation is undefined.
            Orientation = (BitConverter.ToInt16(Biff.Data, 10) & 6) == 0 ? WorksheetOrientation.Landscape : WorksheetOrientation.Portrait;
        }

        public Setup(WorksheetOrientation orientation)
        {
            Orientation = orientation;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.SETUP);
            writer.NotCryptedWrite((short)34);
            writer.Write((short)9);     // paper size A4
            writer.Write((short)100);   // scale
            writer.Write((short)1);     // first page number
            writer.Write((short)1);     // fit to width
            writer.Write((short)1);     // fit to height
            writer.Write((short)(Orientation == WorksheetOrientation.Portrait ? 2 : 0));
            writer.Write((short)600);   // horizontal resolution
            writer.Write((short)600);   // vertical resolution
            writer.Write(0.5);          // header margin
            writer.Write(0.5);          // footer margin
            writer.Write((short)1);     // copies
        }
    }
}
