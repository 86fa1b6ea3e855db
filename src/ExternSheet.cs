/*
 * Holds an array of RefStructures entries, either parsed from a record's raw bytes or copied from
 * a list, and writes them back as an EXTERNSHEET record. Parsing reads a signed 16-bit count and
 * then that many entries from the same reader. Any read failure is rethrown as
 * ExcelDataFormatException.
 */
namespace Docs.Excel
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  /// <summary>
  /// Internal Exntern Sheet class. 
  /// </summary>
  internal class ExternSheet
  {
    private Int16 RefNumber;
    private RefStructures[] REFStructs;

    public ExternSheet(GenericBiff Biff)
    {
      try
      {
        Stream stream = new MemoryStream(Biff.Data);
        BinaryReader reader = new BinaryReader(stream);

        // A negative count makes the array allocation throw, and the catch wraps that like any
        // other malformed data.
        RefNumber = reader.ReadInt16();
        REFStructs = new RefStructures[RefNumber];

        for (int i = 0; i < RefNumber; i++)
        {
          REFStructs[i] = new RefStructures(reader);
        }
      }
      catch (Exception ex)
      {
        throw new ExcelDataFormatException("Invalid data of ExternSheet record.", ex);
      }
    }

    public ExternSheet(List<RefStructures> ExternSheets)
    {
      RefNumber = (Int16)ExternSheets.Count;
      REFStructs = new RefStructures[RefNumber];
      ExternSheets.CopyTo(REFStructs);
    }

    /// <summary>
    /// Returns the stored array itself, so changes to its elements also change what WriteTo emits.
    /// </summary>
    public RefStructures[] GetREFStructures
    {
      get { return REFStructs; }
    }

    public void WriteTo(WorkbookWriter writer)
    {
      writer.NotCryptedWrite((Int16)RecordName.EXTERNSHEET);
      // The body length is 2 bytes for the count plus 6 per entry; for example, 3 entries give 20.
      writer.NotCryptedWrite((Int16)(REFStructs.Length * 6 + 2));

      writer.Write((Int16)(REFStructs.Length));
      for (int i = 0; i < REFStructs.Length; i++)
      {
        writer.Write(REFStructs[i].IndSupBookRec);
        writer.Write(REFStructs[i].IndFirstSheet);
        writer.Write(REFStructs[i].IndLastSheet);
      }
    }
  }
}
