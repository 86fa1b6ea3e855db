/*
 * Reads and writes window-setting records: Window1 keeps its body bytes, read or a fixed default,
 * and writes them back verbatim, while Window2 parses option, row, column and zoom, or, built from
 * a worksheet, composes its option bits from the worksheet's view options when written.
 * DescribesGraphicObject parses records with id 93; the drawing classes hold nothing.
 */
using Docs;
using System;
using System.IO;

namespace Docs.Excel
{
    class Window1
    {
        byte[] Data; 

        public Window1(GenericBiff Biff)
        {
            Data = Biff.Data;
        }

        public Window1()
        {
            Data = new byte[] {0xE0, 0x01, 0x2D, 0x00, 0x5B, 0x3B, 0xF8, 0x25, 0x38, 
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x58, 0x02};
        }

        /// <summary>
        /// Id and length go through NotCryptedWrite, only the body through Write.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordsID.Window1);			
            writer.NotCryptedWrite((short)Data.Length); 
            writer.Write(Data);
        }
    }

    class Window2
    {
        internal ExcelWorksheet parentWorksheet;

        internal int zoom;
        internal int option;
        internal int rowIndex;
        internal int coulumnIndex;
        //Input
        public Window2(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                option = reader.ReadInt16();
                rowIndex = reader.ReadInt16();
                coulumnIndex = reader.ReadInt16();
                // Six bytes are skipped, so zoom is read from offset 12.
                reader.ReadBytes(6);
                zoom = reader.ReadInt16();
            }            
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Label record.", e);
            }            
        }

        public Window2(ExcelWorksheet worksheet)
        {
            this.parentWorksheet = worksheet;
            
        }

        /// <summary>
        /// Needs the worksheet constructor; a parsed Window2 has a null parentWorksheet and would
        /// throw here.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {

            // Rebuilt from 0xb0 on every call, so a parsed option is never written; gridlines and
            // headings on give 0xb0|0x2|0x4 = 0xb6.
            option = 0xb0;

            if (this.parentWorksheet._ViewOptions.showGridLines == 1)
            {
                option |= 0x0002;

            }
            if (this.parentWorksheet._ViewOptions.showHeadings == 1)
            {
                option |= 0x0004;

            }
            if (this.parentWorksheet._ViewOptions.panes.isFrozen == true)
            {
                option |= 0x0008;
                option |= 0x0100;

            }
            if (this.parentWorksheet.WorksheetNumber == this.parentWorksheet.ParentWbook.Options.ActiveWorksheet)
            {
                option |= 0x0200;
                option |= 0x0400;

            }
            if (this.parentWorksheet._ViewOptions.rightToLeft == 1)
            {
                option |= 0x0040;

            }
            writer.NotCryptedWrite((short)RecordsID.Window2);			
            // The declared length 18 must equal what the Write calls below emit; zoom comes from
            // the view options, not the zoom field.
            writer.NotCryptedWrite((short)18);

            writer.Write((short)option);
            writer.Write(0);
            writer.Write((short)0x40);
            writer.Write(0);
            writer.Write((short)this.parentWorksheet._ViewOptions.zoom);
            writer.Write(0);
        }
    }

    class DescribesGraphicObject
    {
        short Id;
        short Length;
        short ObjType;
        short ObjIdNum;
        short OptionFlags;
        byte[] NotUsed;

        /// <summary>
        /// Reads five 16-bit values and 12 bytes; a short stream throws unwrapped.
        /// </summary>
        public DescribesGraphicObject(GenericBiff Biff)
        {
            if ( Biff.Id != 93 )
            {
                throw new Exception("Class: DescribesGraphicObject. Method: Constructor. Error: Invalid DescribesGraphicObject record");
            }
            BinaryReader reader = new BinaryReader(Biff.GetDataStream());
            Id = reader.ReadInt16();
            Length = reader.ReadInt16();
            ObjType = reader.ReadInt16();
            ObjIdNum = reader.ReadInt16();
            OptionFlags = reader.ReadInt16();
            NotUsed = reader.ReadBytes(12);
        }
    }

    class MsoDrawing
    {
        public MsoDrawing()
        {

        }
    }

    class MSODRAWINGGROUP
    {
        public MSODRAWINGGROUP()
        {
             
        }
    }
}
