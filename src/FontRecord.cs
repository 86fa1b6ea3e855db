/*
 * Captures an ExcelCellFont's fields, with the colour mapped to a palette index. It serializes
 * them either into a rewound MemoryStream or directly through a WorkbookWriter. Both outputs write
 * the same fields in the same order, with 0x01 at offset 15.
 */
namespace Docs.Excel
{
  using System;
  using System.IO;
  using System.Text;

  /// <summary>
  /// Internal Font represantation.
  /// </summary>
  internal class FontRecord
  {
    #region Variables
    internal Int16 Height;
    internal Int16 Atributes;
    internal Int16 IndColor;
    internal Int16 BoldStyle;
    internal Int16 Script;
    internal byte Underline;
    internal byte Family;
    internal byte CharSet;
    internal byte Reserved;
    internal byte LengthOfName;
    internal string Name;
    #endregion

    public FontRecord(ExcelCellFont CellFont)
    {
      Height = CellFont._Height;
      Atributes = CellFont._Atributes;
      IndColor = ColorPalette.GetIdColor(CellFont.Color);
      BoldStyle = CellFont._BoldStyle;
      // Script passes through a byte cast but is stored in an Int16, so it is still written as two
      // bytes.
      Script = (byte)CellFont._Script;
      Underline = (byte)CellFont.Underline;
      Family = (byte)CellFont._Family;
      CharSet = (byte)CellFont._CharSet;
      Reserved = 0;
      LengthOfName = (byte)CellFont.Name.Length;
      Name = CellFont.Name;
    }

    public MemoryStream GetStream()
    {
      MemoryStream ms = new MemoryStream();
      BinaryWriter bw = new BinaryWriter(ms, Encoding.Unicode);
      
      bw.Write(Height);
      bw.Write(Atributes);
      bw.Write(IndColor);
      bw.Write(BoldStyle);
      bw.Write(Script);
      bw.Write(Underline);
      bw.Write(Family);
      bw.Write(CharSet);
      bw.Write(Reserved);
      bw.Write(LengthOfName);
      bw.Write(Name);

      // BinaryWriter put Name's length prefix at offset 15 (five 2-byte shorts plus five single
      // bytes). Overwriting it with 0x01 matches the byte WriteTo emits there, and the following
      // seek rewinds the stream so readers start at Height.
      ms.Seek(15, SeekOrigin.Begin);
      bw.Write((byte)0x01);
      ms.Seek(0, SeekOrigin.Begin);

      return ms;
    }

    public void WriteTo(WorkbookWriter writer)
    {
      writer.Write(Height);
      writer.Write(Atributes);
      writer.Write(IndColor);
      writer.Write(BoldStyle);
      writer.Write(Script);
      writer.Write(Underline);
      writer.Write(Family);
      writer.Write(CharSet);
      writer.Write(Reserved);
      writer.Write(LengthOfName);
      writer.Write((byte)0x01);
      // Name goes out as UTF-16LE bytes with no prefix; for example, "Arial" gives a LengthOfName
      // of 5 followed by 10 bytes.
      writer.Write(Encoding.Unicode.GetBytes(Name));
    }
  }
}
