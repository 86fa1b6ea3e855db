namespace Docs.Excel
{
  using System;
  using System.IO;
  using System.Text;

  /// <summary>
  /// This class contains methods to change protection of a worksheet. 
  /// </summary>
  public class ExcelWorksheetProtection
  {
    /// <summary>
    /// Every flag other than the two selection flags starts false, and only a later set turns it
    /// on.
    /// </summary>
    private bool isProtected;
    private string password;
    private bool autoFilter;
    private bool deleteColumns;
    private bool deleteRows;
    private bool formatCells;
    private bool formatColumns;
    private bool formatRows;
    private bool insertColumns;
    private bool insertHyperlinks;
    private bool insertRows;
    private bool objects;
    private bool pivotTables;
    private bool scenarios;
    private bool selectLockedCells;
    private bool selectUnlockedCells;
    private bool sort;

    public ExcelWorksheetProtection()
    {
      // Locked and unlocked cells stay selectable unless turned off, matching CreateFlags and the
      // attributes omitted by CreateTagProtection.
      selectLockedCells = true;
      selectUnlockedCells = true;
      // An empty password means no hash is written, both in the XML tag and in the binary record.
      password = string.Empty;
    }

    /// <summary>
    /// Reads the option flags from a protection record; the first 19 bytes are skipped and the next
    /// two bytes hold one bit per option.
    /// </summary>
    internal void SetProtection(GenericBiff Biff)
    {
      try
      {
        BinaryReader br = new BinaryReader(Biff.GetDataStream());

        br.ReadBytes(19);

        // Bit order here matches CreateFlags, so a read followed by a write keeps the same flag
        // word.
        Int16 flags = br.ReadInt16();
        objects = ((flags & 1) == 1);
        scenarios = ((flags & 2) >> 1 == 1);
        formatCells = ((flags & 4) >> 2 == 1);
        formatColumns = ((flags & 8) >> 3 == 1);
        formatRows = ((flags & 16) >> 4 == 1);
        insertColumns = ((flags & 32) >> 5 == 1);
        insertRows = ((flags & 64) >> 6 == 1);
        insertHyperlinks = ((flags & 128) >> 7 == 1);
        deleteColumns = ((flags & 256) >> 8 == 1);
        deleteRows = ((flags & 512) >> 9 == 1);
        selectLockedCells = ((flags & 1024) >> 10 == 1);
        sort = ((flags & 2048) >> 11 == 1);
        autoFilter = ((flags & 4096) >> 12 == 1);
        pivotTables = ((flags & 8192) >> 13 == 1);
        selectUnlockedCells = ((flags & 16384) >> 14 == 1);
      }
      catch (Exception e)
      {
        // Any read failure, such as a record shorter than 21 bytes, is wrapped so callers see a
        // data format error.
        throw new ExcelDataFormatException("Invalid data of WorksheetProtection record.", e);
      }
    }

    /// <summary>
    /// Stores the hash text as given; WriteTo later parses it as hex, so a non-hex string writes
    /// zero.
    /// </summary>
    public void SetHashPassword(string hashPassword)
    {
      password = hashPassword;
    }

    public void SetHashPassword(short hashPassword)
    {
      // Formats the 16-bit hash as uppercase hex, so 0x4A3F becomes "4A3F"; a negative short
      // formats as its 16-bit two's complement, as in "FFFF".
      password = hashPassword.ToString("X");
    }

    /// <summary>
    /// Returns "0" for an empty password, since the loop and the final mixing only run when there
    /// are bytes.
    /// </summary>
    private string GetHashPassword(string protectPassword)
    {
      //
      // The algorithm for hashing password is described in the book 
      //    "Inside Microsoft Excel", page 16, "Worksheet Protection".
      //
      Byte[] passw = Encoding.UTF8.GetBytes(protectPassword);

      Int32 Hash = 0;
      if (passw.Length > 0)
      {
        Int32 i = passw.Length;
        // Walks the bytes from last to first, rotating the 15-bit hash left by one before each
        // XOR.
        while (i-- > 0)
        {
          // This is a 15-bit rotate: bit 14 wraps to bit 0 and the mask keeps the value below
          // 0x8000.
          Hash = ((Hash >> 14) & 0x01) | ((Hash << 1) & 0x7fff);
          Hash ^= passw[i];
        }
        Hash = ((Hash >> 14) & 0x01) | ((Hash << 1) & 0x7fff);
        Hash ^= passw.Length;
        // The constant is 0xCE4B, so the result always has bit 15 set and fits in four hex digits.
        Hash ^= (0x8000 | ('N' << 8) | 'K');
      }
      return Hash.ToString("X");
    }

    /// <summary>
    /// Builds the sheetProtection element; an attribute is emitted only when it differs from its
    /// default, so unset options add nothing.
    /// </summary>
    internal string CreateTagProtection()
    {
      StringBuilder sbProtection = new StringBuilder();
      sbProtection.Append("<sheetProtection sheet=\"1\"");

      if (password != string.Empty)
      {
        sbProtection.Append(" password=\"" + password + "\"");
      }

      if (autoFilter)
      {
        sbProtection.Append(" autoFilter=\"0\"");
      }

      if (deleteColumns)
      {
        sbProtection.Append(" deleteColumns=\"0\"");
      }

      if (deleteRows)
      {
        sbProtection.Append(" deleteRows=\"0\"");
      }

      if (formatCells)
      {
        sbProtection.Append(" formatCells=\"0\"");
      }

      if (formatColumns)
      {
        sbProtection.Append(" formatColumns=\"0\"");
      }

      if (formatRows)
      {
        sbProtection.Append(" formatRows=\"0\"");
      }

      if (insertColumns)
      {
        sbProtection.Append(" insertColumns=\"0\"");
      }

      if (insertHyperlinks)
      {
        sbProtection.Append(" insertHyperlinks=\"0\"");
      }

      if (insertRows)
      {
        sbProtection.Append(" insertRows=\"0\"");
      }

      // Objects, scenarios and the two select flags have the opposite sense to the other options,
      // so they are written when false.
      if (!objects)
      {
        sbProtection.Append(" objects=\"1\"");
      }

      if (pivotTables)
      {
        sbProtection.Append(" pivotTables=\"0\"");
      }

      if (!scenarios)
      {
        sbProtection.Append(" scenarios=\"1\"");
      }

      if (!selectLockedCells)
      {
        sbProtection.Append(" selectLockedCells=\"1\"");
      }

      if (!selectUnlockedCells)
      {
        sbProtection.Append(" selectUnlockedCells=\"1\"");
      }

      if (sort)
      {
        sbProtection.Append(" sort=\"0\"");
      }

      sbProtection.Append("/>");
      return sbProtection.ToString();
    }

    /// <summary>
    /// The password record is written only when a hash is stored, and the scenario and object
    /// records only when those options are off.
    /// </summary>
    internal void WriteTo(WorkbookWriter writer)
    {
      // The record header is written with NotCryptedWrite, while the payload goes through Write.
      writer.NotCryptedWrite((Int16)RecordName.PROTECT);
      writer.NotCryptedWrite((Int16)0x02);
      writer.Write((Int16)1);

      if (!scenarios)
      {
        writer.NotCryptedWrite((Int16)RecordName.SCENPROTECT);
        writer.NotCryptedWrite((Int16)0x02);
        writer.Write((Int16)1);
      }

      if (!objects)
      {
        writer.NotCryptedWrite((Int16)RecordName.OBJPROTECT);
        writer.NotCryptedWrite((Int16)0x02);
        writer.Write((Int16)1);
      }

      if (password.Length > 0)
      {
        writer.NotCryptedWrite((Int16)RecordName.PASSWORD);
        writer.NotCryptedWrite((Int16)0x02);

        UInt16 hashValue;
        
        // If parsing fails, hashValue stays 0 and is written as is.
        UInt16.TryParse(password, System.Globalization.NumberStyles.HexNumber, 
          System.Globalization.CultureInfo.CurrentCulture, out hashValue);
        
        writer.Write(hashValue);
      }

      // A fixed-layout record follows, with the flag word built by CreateFlags near its end.
      writer.NotCryptedWrite((Int16)RecordName.SHEETPROTECTION);
      writer.NotCryptedWrite((Int16)0x17);
      writer.Write((Int16)RecordName.SHEETPROTECTION);
      writer.Write((Int64)0x00);
      writer.Write((Byte)0x00);
      writer.Write(unchecked((Int64)0xFFFFFFFF01000200));
      writer.Write(CreateFlags());
      writer.Write((Int16)0x00);
    }

    /// <summary>
    /// Packs the options into one word, using the same bit positions SetProtection reads; 16384 is
    /// the highest bit, so the cast to Int16 never overflows.
    /// </summary>
    private Int16 CreateFlags()
    {
      Int32 flag = 0;
      if (objects)
      {
        flag = 1;
      }

      if (scenarios)
      {
        flag |= 2;
      }

      if (formatCells)
      {
        flag |= 4;
      }

      if (formatColumns)
      {
        flag |= 8;
      }

      if (formatRows)
      {
        flag |= 16;
      }

      if (insertColumns)
      {
        flag |= 32;
      }

      if (insertRows)
      {
        flag |= 64;
      }

      if (insertHyperlinks)
      {
        flag |= 128;
      }

      if (deleteColumns)
      {
        flag |= 256;
      }

      if (deleteRows)
      {
        flag |= 512;
      }

      if (selectLockedCells)
      {
        flag |= 1024;
      }

      if (sort)
      {
        flag |= 2048;
      }

      if (autoFilter)
      {
        flag |= 4096;
      }

      if (pivotTables)
      {
        flag |= 8192;
      }

      if (selectUnlockedCells)
      {
        flag |= 16384;
      }
      return (Int16)flag;
    }

    #region Set / Get mehtods for protection and workset properties.
    /// <summary>
    /// Is true if worksheet is protected.
    /// </summary>
    public bool IsProtected
    {
      get { return isProtected; }
      set { isProtected = value; }
    }

    /// <summary>
    /// Sets password to the worksheet. 
    /// </summary>
    public string Password
    {
      // Only the hash is kept and there is no getter; the plain password cannot be read back.
      set { password = GetHashPassword(value); }
    }

    /// <summary>
    /// Gets or sets the ability to use AutoFilter drop-down arrows in a protected worksheet. 
    /// If its true then AutoFilter drop-down arrows are hidden in a protected worksheet. 
    /// </summary>
    public bool AutoFilter
    {
      get { return autoFilter; }
      set { autoFilter = value; }
    }
    
    /// <summary>
    /// Gets or sets the ability to delete columns in a protected worksheet. 
    /// If its true then deleting columns is prevented in a protected worksheet. 
    /// </summary>
    public bool DeleteColumns
    {
      get { return deleteColumns; }
      set { deleteColumns = value; }
    }
    
    /// <summary>
    /// Gets or sets the ability to delete rows in a protected worksheet. 
    /// If its true then deleting rows is prevented in a protected worksheet. 
    /// </summary>
    public bool DeleteRows
    {
      get { return deleteRows; }
      set { deleteRows = value; }
    }
    
    /// <summary>
    /// Gets or sets the ability to format cells in a protected worksheet. 
    /// If its true then format cells is prevented in a protected worksheet. 
    /// </summary>
    public bool FormatCells
    {
      get { return formatCells; }
      set { formatCells = value; }
    }

    /// <summary>
    /// Gets or sets the ability to format columns in a protected worksheet. 
    /// If its true then formatting columns is prevented in a protected worksheet. 
    /// </summary>
    public bool FormatColumns
    {
      get { return formatColumns; }
      set { formatColumns = value; }
    }

    /// <summary>
    /// Gets or sets the ability to format rows in a protected worksheet. 
    /// If its true then formatting rows is prevented in a protected worksheet. 
    /// </summary>
    public bool FormatRows
    {
      get { return formatRows; }
      set { formatRows = value; }
    }

    /// <summary>
    /// Gets or sets the ability to insert columns in a protected worksheet. 
    /// If its true then inserting columns is prevented in a protected worksheet. 
    /// </summary>
    public bool InsertColumns
    {
      get { return insertColumns; }
      set { insertColumns = value; }
    }

    /// <summary>
    /// Gets or sets the ability to insert hyperlinks in a protected worksheet. 
    /// If its true then inserting hyperlinks is prevented in a protected worksheet. 
    /// </summary>
    public bool InsertHyperlinks
    {
      get { return insertHyperlinks; }
      set { insertHyperlinks = value; }
    }

    /// <summary>
    /// Gets or sets the ability to insert rows in a protected worksheet. 
    /// If its true then inserting rows is prevented in a protected worksheet. 
    /// </summary>
    public bool InsertRows
    {
      get { return insertRows; }
      set { insertRows = value; }
    }

    /// <summary>
    /// Gets or sets the edit of objects in a protected worksheet. 
    /// If its false then editing objects is prevented in a protected worksheet. 
    /// </summary>
    public bool Objects
    {
      get { return objects; }
      set { objects = value; }
    }

    /// <summary>
    /// Gets or sets the ability to use a PivotTable report or PivotChart. 
    /// </summary>
    public bool PivotTables
    {
      get { return pivotTables; }
      set { pivotTables = value; }
    }

    /// <summary>
    /// Gets or sets the edition of scenarios in a protected worksheet. 
    /// If its false then editing scenarios is prevented in a protected worksheet. 
    /// </summary>
    public bool Scenarios
    {
      get { return scenarios; }
      set { scenarios = value; }
    }

    /// <summary>
    /// Gets or sets the ability to select locked cells in a protected worksheet. 
    /// If its true then selecting locked cells is permitted in a protected worksheet.
    /// This is true by default. 
    /// </summary>
    public bool SelectLockedCells
    {
      get { return selectLockedCells; }
      set { selectLockedCells = value; }
    }

    /// <summary>
    /// Gets or sets the ability to select unlocked cells in a protected worksheet. 
    /// If its true then selecting unlocked cells is permitted in a protected worksheet. 
    /// This is true by default. 
    /// </summary>
    public bool SelectUnlockedCells
    {
      get { return selectUnlockedCells; }
      set { selectUnlockedCells = value; }
    }

    /// <summary>
    /// Gets or sets the ability to sort in a protected worksheet. 
    /// If its true then sorting in a protected worksheet is prevented. 
    /// </summary>
    public bool Sort
    {
      get { return sort; }
      set { sort = value; }
    }
    #endregion    
  }
}
