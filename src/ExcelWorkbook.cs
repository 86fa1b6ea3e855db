/*
 * Loads a workbook from binary XLS, XLSX packages or delimited text, and writes it back out in any
 * of those formats, all through one partial class that owns the shared font, format, XF, style,
 * name and worksheet tables. Each reader builds a new workbook and fills those tables and its
 * worksheets. The XLS and XLSX readers then expand shared formulas and recalculate formulas.
 * OnProgress adds each reported percentage to progressing, and a final call brings the total up to
 * 100. Before an XLS or XLSX write, PreparingToWrite builds separate output tables, drops rows
 * from index 64 on, appends a trial worksheet and computes per-sheet block data; the writer
 * removes that extra sheet again afterwards. A password given when reading is kept and reused to
 * encrypt XLS and XLSX output.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// Represents an Microsoft Excel workbook.
    /// </summary>
    public partial class ExcelWorkbook
    {
        #region Fields. ExcelWorkbook Members

        /// <summary>
        /// Workbook options. ReadCSV stores the delimiter and encoding here, and both ReadCSVStream
        /// and WriteCSV read them back. The XLSX writer takes its compression setting from here.
        /// </summary>
        internal WorkbookOptions _Options;
        /// <summary>
        /// Font table. It is filled from the file being read, or seeded with five fonts by
        /// CreateBasicRecords. XF entries are resolved against it, and an XLS write copies it key
        /// by key into a new table.
        /// </summary>
        internal ExcelCellFontCollection Fonts;
        internal FormatCollection Formats;
        /// <summary>
        /// Extended-format table. After CreateBasicRecords it holds the 16 standard entries plus
        /// copies of the first five. The XLSX reader and writer both treat position 15 as the
        /// default cell format.
        /// </summary>
        internal XFCollection XfTable;
        internal Window1 Win1;
        internal DateMode DMode;
        internal DefinedStyleCollection Styles;
        internal BoundSheetCollection BoundSheets;
        /// <summary>
        /// Shared strings of the file being read; LABELSST records look their text up here. The
        /// binary reader clears it when done, and writers build their own table in
        /// PreparingToWrite.
        /// </summary>
        internal SST Sst;
        internal ExcelWorksheetCollection _Worksheets;
        /// <summary>
        /// SUPBOOK and EXTERNSHEET records, collected in file order. CellName uses them to resolve
        /// NAME references, and the XLSX writer uses them to find a print area's sheet.
        /// </summary>
        internal _3DRefCollection _3DRefs;
        /// <summary>
        /// Defined names. Print areas pass through this list only briefly: readers turn them into
        /// per-sheet print areas and remove them, and writers add them back and remove them again
        /// after output.
        /// </summary>
        internal DefineCellNameCollection defineCellNameList;
        /// <summary>
        /// An empty value means no encryption. Readers store the supplied password here, and
        /// WriteWorkbookStream and CreatePackageStream encrypt their output whenever it is not
        /// empty.
        /// </summary>
        internal string password;

        /// <summary>
        /// Percent means progress input procedure.
        /// </summary>
        internal float progressing;

        /// <summary>
        /// Backing delegate for Progress. The static readers attach a caller's handler straight to
        /// this field for the length of one read and detach it afterwards, without going through
        /// the event accessors.
        /// </summary>
        private ProgressEventHandler progressEventHandler;

        /// <summary>
        /// Static, so one lock serializes the one-time setup of the shared function list and color
        /// palette across every instance created on any thread.
        /// </summary>
        private static readonly object initializeLock = new object();

        /// <summary>
        /// Occurs when the percent of excel-file reading is raising.
        /// </summary>
        public event ProgressEventHandler Progress
        {
            // Synchronized on an instance accessor locks the workbook instance itself. Concurrent
            // subscribe and unsubscribe calls therefore cannot lose a handler through the
            // non-atomic delegate combine.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { progressEventHandler += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { progressEventHandler -= value; }
        }

        #endregion //Fields

        #region Methods. Creation.

        /// <summary>
        /// Adds the trial spreadsheet.
        /// </summary>
        private void CreateTrialSpreedsheet()
        {
            // The trial sheet is always appended last. Its WorksheetNumber is the count before the
            // add, which is the index it will occupy. WriteWorkbookStream and CreatePackageStream
            // later remove the last worksheet to take it out again.
            ExcelWorksheet TrialWorksheet = new ExcelWorksheet("Trial Version", this);
            TrialWorksheet.WorksheetNumber = Worksheets.Count;
            _Worksheets.Add(TrialWorksheet);

            // Text goes into rows 1, 2, 4, 6, 7 and 8 of column 1. Rows 3 and 5 are left empty
            // between the blocks of text.
            TrialWorksheet.Cells[1, 1].Value = "Excel component for .NET";
            TrialWorksheet.Cells[2, 1].Value = "The component to read, write and edit Excel files.";
            TrialWorksheet.Cells[4, 1].Value = "TRIAL VERSION";
            TrialWorksheet.Cells[6, 1].Value = "Limitations of Trial Version:";
            TrialWorksheet.Cells[7, 1].Value = "* Maximum number of rows per sheet is 64.";
            TrialWorksheet.Cells[8, 1].Value = "* Just First 3 Worksheets are available.";

            //Formatting.
            TrialWorksheet.Cells[1, 1].Style.Font.Size = 14;
            // Only the title, the subtitle, the banner line and the limitations heading are
            // formatted. The two limitation lines keep the default style.
            TrialWorksheet.Cells[1, 1].Style.Font.Underline = TypeOfUnderline.Single;
            TrialWorksheet.Cells[2, 1].Style.Font.Italic = true;
            TrialWorksheet.Cells[4, 1].Style.Font.Size = 14;
            TrialWorksheet.Cells[4, 1].Style.Font.Bold = true;
            TrialWorksheet.Cells[4, 1].Style.Font.Italic = true;
            TrialWorksheet.Cells[6, 1].Style.Font.Underline = TypeOfUnderline.Single;
        }

        /// <summary>
        /// Initializes a new instance of the ExcelWorkbook class with the sheets and options.
        /// </summary>
        public ExcelWorkbook()
        {
            // Options are created first and receive this instance. InitTables must run before
            // CreateBasicRecords, because the basic records are added to the standard format table
            // and the empty font and XF collections it creates.
            _Options = new WorkbookOptions(this);
            InitTables();
            CreateBasicRecords();

            // progressing starts at zero so that OnProgress totals begin fresh. The empty password
            // marks the workbook as unencrypted for the writers.
            progressing = 0f;
            password = string.Empty;
        }

        /// <summary>
        /// Initializes the rows, tables and functions.
        /// </summary>
        private void InitTables()
        {
            // Every call replaces each collection with a new empty one. ReadWorkbookStream calls
            // this again, so the fonts, XFs and styles the constructor added are discarded before
            // the file's own records are read. Win1 and DMode are not touched here.
            Fonts = new ExcelCellFontCollection();
            XfTable = new XFCollection();
            Formats = new FormatCollection();
            // Formats is seeded with the standard number formats straight away, because XF records
            // built later look up their format in this table.
            Formats.InitStandartFormatTable();
            Styles = new DefinedStyleCollection();
            BoundSheets = new BoundSheetCollection();
            _Worksheets = new ExcelWorksheetCollection(this);
            _3DRefs = new _3DRefCollection();
            defineCellNameList = new DefineCellNameCollection(this);

            // The function list and palette are shared, so workbooks made at once on several
            // threads fill them one at a time.
            lock (initializeLock)
            {
                // The flags are checked inside the lock. A thread that had to wait therefore finds
                // the work already done and skips it.
                if (!Functions.IsInitialized)
                    Functions.InitFunctions();
                if (!ColorPalette.IsInitialized)
                    ColorPalette.InitPalette();
            }
        }

        /// <summary>
        /// Creates the basic records.
        /// </summary>
        private void CreateBasicRecords()
        {
            // Default window and date-mode records. A binary read replaces them only if the file
            // contains WINDOW1 or DATEMODE records.
            Win1 = new Window1();
            DMode = new DateMode();

            //Creates the staggered font table;
            StandartFonts SFonts = new StandartFonts();
            // The embedded stream holds records back to back. Each GenericBiff construction
            // consumes one record and leaves the stream positioned at the next.
            Stream SFontStream = SFonts.GetData();

            // Exactly five FONT records are read. Fonts must be in place before any XF is built,
            // because XF construction below resolves against Fonts and Formats.
            for (int Counter = 0; Counter < 5; Counter++)
            {
                GenericBiff Record = new GenericBiff(SFontStream);
                Fonts.AddFont(new ExcelCellFont(Record), false);
            }
            SFontStream.Close();

            //Creates the extended format collection.
            StandartXFCollection StXfCol = new StandartXFCollection();
            Stream StXfColStream = StXfCol.GetData();

            // Sixteen standard XF records follow. Each one is built against the fonts and formats
            // that are already present.
            for (int Counter = 0; Counter < 16; Counter++)
            {
                GenericBiff Record = new GenericBiff(StXfColStream);
                XfTable.AddXF(new XF(Record, Fonts, Formats));
            }
            // The stream is closed before the first five XF entries are appended a second time.
            // The table then has 21 entries, with positions 16 to 20 repeating 0 to 4.
            StXfColStream.Close();

            //Adds the formatted styles.
            for (int Ind = 0; Ind < 5; Ind++)
                XfTable.AddXF(XfTable[Ind]);

            //Reads the default defined styles. 
            StandartDefinedStyle StDefStyle = new StandartDefinedStyle();
            Stream StDefStyleStream = StDefStyle.GetData();

            // Six STYLE records are read into Styles, giving the default defined styles.
            for (int Counter = 0; Counter < 6; Counter++)
            {
                GenericBiff Record = new GenericBiff(StDefStyleStream);
                Styles.AddStyle(new DefinedStyle(Record));
            }
            StDefStyleStream.Close();
        }

        #endregion //Methods

        #region Methods. XLS Reading.

        private static bool CheckFileNameIsURL(string fileName)
        {
            //This block checks if the file name is a URL by separating the 
            //string with the scheme "http", "https" or "ftp".

            string[] URLParts = fileName.Split('/');

            if (URLParts.Length > 1)
            {
                string SplitType = URLParts[0].ToLower();

                //This block checks if request is http or ftp.
                if (SplitType == "ftp:" || SplitType == "http:" || SplitType == "https:")
                    return true;
            }
            else { return false; }

            return false;
        }

        /// <summary>
        /// Returns true or throws ArgumentException. It throws for null, for a name that is empty
        /// after trimming, and for a path File.Exists does not find; File.Exists also returns false
        /// for directories and for paths the caller cannot access.
        /// </summary>
        private static bool CheckPathOfFileName(string fileName)
        {
            if (fileName == null)
                throw new ArgumentException("This path incorrect!");

            if (fileName.Trim() == String.Empty)
                throw new ArgumentException("This path incorrect!");

            if (!File.Exists(fileName))
                throw new ArgumentException("Can't open the file. File \"" + fileName + "\" doesn't exist. Please check the path again.");

            return true;
        }

        private static Stream CreateFileStream(string fileName)
        {
            // The file is opened read-only with FileShare.ReadWrite, so it can be read while
            // another process still has it open for writing. A zero-length file is rejected before
            // any parsing starts.
            FileStream ExcelStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            if (ExcelStream.Length <= 0)
                throw new ArgumentException("The file is empty.");
            return ExcelStream;
        }

        /// <summary>
        /// WebClient.DownloadData pulls the whole response into memory, and the MemoryStream wraps
        /// that buffer. An empty body is reported as a bad address. Network failures surface as the
        /// exceptions WebClient throws.
        /// </summary>
        private static Stream CreateURLStream(Uri xlsUrlAddress)
        {
            System.Net.WebClient client = new System.Net.WebClient();
            MemoryStream ExcelStream = new MemoryStream(client.DownloadData(xlsUrlAddress));
            if (ExcelStream.Length == 0)
                throw new ArgumentException("Incorrect URL or remote address!");
            return ExcelStream;
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(string fileName)
        {
            // The path and URL overloads all lead to the two stream overloads. String.Empty is
            // used when the caller gives no password.
            return ReadXLS(fileName, String.Empty);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(string fileName, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(fileName, String.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <param name="password">The file password.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(string fileName, string password)
        {
            // A name that looks like a URL is passed to the Uri overload. Any other name must be
            // an existing local file, or CheckPathOfFileName throws.
            Uri FileURL = null;

            if (CheckFileNameIsURL(fileName) == true)
            {
                FileURL = new Uri(fileName);
                return ReadXLS(FileURL, password);
            }

            if (CheckPathOfFileName(fileName) == true)
                return ReadXLS(CreateFileStream(fileName), password);

            return null;
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <param name="password">The file password.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(string fileName, string password, ProgressEventHandler readingProgressHandler)
        {
            Uri FileURL = null;

            // Same dispatch as the overload without a handler, with the handler passed on to the
            // stream overload.
            if (CheckFileNameIsURL(fileName) == true)
            {
                FileURL = new Uri(fileName);
                return ReadXLS(FileURL, password, readingProgressHandler);
            }

            if (CheckPathOfFileName(fileName) == true)
                return ReadXLS(CreateFileStream(fileName), password, readingProgressHandler);

            return null;
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="XlsUrlAddress">The xls-file URL-address.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Uri XlsUrlAddress)
        {
            return ReadXLS(XlsUrlAddress, String.Empty);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="XlsUrlAddress">The xls-file URL-address.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Uri XlsUrlAddress, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(XlsUrlAddress, String.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="xlsUrlAddress">The xls-file URL-address.</param>
        /// <param name="password">The file password.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress, string password)
        {
            // The download finishes before parsing starts, so the parser always works on an
            // in-memory copy.
            return ReadXLS(CreateURLStream(xlsUrlAddress), password);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="xlsUrlAddress">The xls-file URL-address.</param>
        /// <param name="password">The file password.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress, string password, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(CreateURLStream(xlsUrlAddress), password, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="excelStream">The excel-file Stream.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream)
        {
            return ReadXLS(excelStream, String.Empty);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="excelStream">The excel-file Stream.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(excelStream, String.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="excelStream">The excel-file Stream.</param>
        /// <param name="password">The file password.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream, string password)
        {
            // The constructor builds the basic tables first, but ReadWorkbookStream creates them
            // again. The password must be set before reading, because the FILEPASS case in
            // ReadWorkbookStream checks it.
            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.password = password;

            //The "Workbook" stream is read.
            CompoundFile excelCompoundFile = new CompoundFile(excelStream);
            // Only the compound-file stream named "Workbook" is parsed; any other streams in the
            // container are ignored. The caller's stream is closed once reading returns.
            workbook.ReadWorkbookStream(excelCompoundFile.FindStream("Workbook"));
            excelStream.Close();

            return workbook;
        }

        /// <summary>
        /// Reads the data from file of excel-97/2000 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="excelStream">The excel-file Stream.</param>
        /// <param name="password">The file password.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream, string password, ProgressEventHandler readingProgressHandler)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.password = password;
            // The handler is added to the private delegate directly, not through the Progress
            // event. It is removed again after reading, so the returned workbook carries no
            // subscription from this call.
            workbook.progressEventHandler += readingProgressHandler;

            //The "Workbook" stream is read.
            CompoundFile excelCompoundFile = new CompoundFile(excelStream);
            workbook.ReadWorkbookStream(excelCompoundFile.FindStream("Workbook"));

            workbook.progressEventHandler -= readingProgressHandler;
            excelStream.Close();

            return workbook;
        }

        /// <summary>
        /// Gets the workbooks data with help the current dataset
        /// </summary>
        /// <param name="workbookStream">The workbook Stream.</param>
        internal void ReadWorkbookStream(MemoryStream workbookStream)
        {
            InitTables();

            CellName cellName;

            //Validates the file.
            BiffDecrypter decrypter = new BiffDecrypter();
            bool MustDecrypted = false;

            // Progress threshold. It starts at 1/95 of the stream length and doubles after each
            // crossing. For a 9500-byte stream the thresholds are 100, 200, 400 and so on up to
            // 6400, so the record loops report seven steps of 1%. Later calls add 3% and 2%, and
            // the last call brings the sum up to 100.
            float WorkBookStreamLengthRange = workbookStream.Length / 95f;

            #region MAIN CYCLE

            // Top-level loop; it stops once fewer than 4 bytes remain. Records that are not BOF,
            // and BOF blocks of other types, are consumed here one record at a time without effect
            // until the next BOF.
            while (workbookStream.Length - workbookStream.Position >= 4)
            {
                GenericBiff Record = new GenericBiff(workbookStream);

                if (Record.Id == (short)RecordName.BOF)
                {
                    BeginOfFile bof = new BeginOfFile(Record);

                    // Any BOF whose version field is not 0x600 aborts the read with an exception,
                    // whatever its type.
                    if (bof.Version != 0x600)
                        throw new Exception("Versions below Excel 97/2000 are currently not supported.");

                    #region WORKBOOK GLOBALS
                    if (bof.Type == TypeBOF.WorkbookGlobals)
                    {
                        // The loop condition first sees the BOF record itself and then each record
                        // read inside. The block therefore ends right after its EOF record has
                        // been consumed.
                        while (Record.Id != (short)RecordName.EOF)
                        {
                            Record = new GenericBiff(workbookStream);

                            //The check whether an encrypted passw should be read and decrypted.
                            if (MustDecrypted)
                                Record = decrypter.Decrypt(Record);

                            switch (Record.Id)
                            {
                                #region Options records

                                // Ids listed with an empty case, like ids not listed at all, leave
                                // no trace in the workbook.
                                case (short)RecordName.CODEPAGE:                                //0x0042               
                                    break;

                                case (short)RecordName.DSF:                                     //0x0161               
                                    break;

                                case (short)RecordName.TABID:                                   //0x013D               
                                    break;

                                case (short)RecordName.FNGROUPCOUNT:                            //0x009C               
                                    break;

                                case (short)RecordName.WINDOWPROTECT:                           //0x0019               
                                    break;

                                case (short)RecordName.PROTECT:                                 //0x0012               
                                    break;

                                case (short)RecordName.PASSWORD:                                //0x0013
                                    break;

                                case (short)RecordName.PROT4REVPASSWORD:                        //0x01BC               
                                    break;

                                case (short)RecordName.BACKUP:                                  //0x0040               
                                    break;

                                case (short)RecordName.HIDEOBJ:                                 //0x008D               
                                    break;

                                case (short)RecordName.FILEPASS:                                //0x002F
                                    // FILEPASS itself is read unencrypted. The password is checked
                                    // against the record; on success decryption is switched on,
                                    // and every later record in the stream goes through Decrypt. A
                                    // wrong password throws ExcelException, and no workbook is
                                    // returned.
                                    FilePassRecord FilePass = new FilePassRecord(Record);

                                    //Creates the decrypter.
                                    decrypter = new BiffDecrypter(FilePass, password);
                                    if (decrypter.EncryptionKeyVerification())
                                    {
                                        decrypter.InitRC4(0);
                                        decrypter.Skip(78);
                                        MustDecrypted = true;
                                    }
                                    else { throw new ExcelException("The password you supplied is not correct."); }
                                    break;

                                #endregion //Options records

                                #region Format records

                                // Fonts and formats are appended in file order. Each XF record is
                                // resolved against the fonts and formats present at the moment it
                                // is met.
                                case (short)RecordName.FONT:                                    //0x0031
                                    ExcelCellFont font = new ExcelCellFont(Record);
                                    Fonts.AddFont(font, false);
                                    break;

                                case (short)RecordName.FORMAT:                                  //0x041E
                                    Format bFormat = new Format(Record);
                                    Formats.AddFormat(bFormat);
                                    break;

                                case (short)RecordName.XF:                                      //0x00E0
                                    XF xf = new XF(Record, Fonts, Formats);
                                    XfTable.AddXF(xf);
                                    break;

                                case (short)RecordName.STYLE:                                   //0x0293
                                    DefinedStyle de_style = new DefinedStyle(Record);
                                    Styles.AddStyle(de_style);
                                    break;

                                #endregion Format records

                                #region Workbook records

                                // BOUNDSHEET records are kept in file order. The n-th worksheet
                                // BOF later takes its name and visibility from the n-th entry.
                                case (short)RecordName.BOUNDSHEET:                              //0x0085
                                    BoundSheet bs = new BoundSheet(Record);
                                    BoundSheets.AddBoundSheet(bs);
                                    break;

                                case (short)RecordName.COUNTRY:                                 //0x008C               
                                    break;

                                case (short)RecordName.INTERFACEHDR:                            //0x00E1               
                                    break;

                                case (short)RecordName.INTERFACEEND:                            //0x00E2               
                                    break;

                                case (short)RecordName.REFRESHALL:                              //0x01B7               
                                    break;

                                case (short)RecordName.USESELFS:                                //0x0160               
                                    break;

                                case (short)RecordName.PROT4REV:                                //0x01AF               
                                    break;

                                // SUPBOOK and EXTERNSHEET records go into one collection in the
                                // order they are met. NAME records read afterwards use it to
                                // resolve their sheet references.
                                case (short)RecordName.SUPBOOK:                                 //0x01AE
                                    Supbook supData = new Supbook(Record);
                                    _3DRefs.Add(supData);
                                    break;

                                case (short)RecordName.SST:                                     //0x00FC
                                    // SST receives the workbook stream itself, not only the
                                    // current record. Once decryption is active it also receives
                                    // the decrypter; before that it gets null.
                                    Sst = new SST(Record, workbookStream, Fonts, this, MustDecrypted ? decrypter : null);
                                    break;

                                case (short)RecordName.WINDOW1:                                 //0x003D
                                    Win1 = new Window1(Record);
                                    break;

                                case (short)RecordName.DATEMODE:                                //0x0022
                                    DMode = new DateMode(Record);
                                    break;

                                case (short)RecordName.EXTERNNAME:                              //0x0223
                                    break;

                                case (short)RecordName.EXTERNSHEET:                             //0x0017
                                    ExternSheet externSheet = new ExternSheet(Record);
                                    _3DRefs.Add(externSheet);
                                    break;

                                // Names with a sheet index of 0 or more are kept unless they are
                                // "_xlnm.Print_Titles". Names with a negative index are always
                                // kept. After the main loop, Print_Area names are turned into
                                // print areas.
                                case (short)RecordName.NAME:                                    //0x0018
                                    cellName = new CellName(Record, _3DRefs);

                                    if (cellName.worksheetInd >= 0)
                                    {
                                        if (cellName.name != "_xlnm.Print_Titles")
                                            defineCellNameList.Add(cellName);
                                    }
                                    else
                                        defineCellNameList.Add(cellName);
                                    break;

                                #endregion Workbook records
                            }

                            //Progressbar update.
                            if (workbookStream.Position >= WorkBookStreamLengthRange)
                            {
                                WorkBookStreamLengthRange += WorkBookStreamLengthRange;
                                OnProgress(1f);
                            }
                        }
                    }
                    #endregion //WORKBOOK GLOBALS

                    #region WORKSHEET METADATA
                    // Worksheet BOF. The sheet takes the name of the BOUNDSHEET entry at position
                    // Worksheets.Count, so sheets are matched to BOUNDSHEET records purely by
                    // order. Any non-zero type there marks the sheet hidden. After the sheet's
                    // EOF, reaching three worksheets ends the main loop.
                    if (bof.Type == TypeBOF.Worksheet)
                    {
                        //The worksheet creating.
                        ExcelWorksheet Worksheet = Worksheets.Add(BoundSheets[Worksheets.Count].Name);
                        if (BoundSheets[Worksheets.Count - 1].Type != 0)
                            Worksheet._ViewOptions.isHidden = true;

                        //The decrypter initialization. 
                        if (MustDecrypted)
                            decrypter.Skip(20);

                        //Reads records of worksheet metadata.
                        while (Record.Id != (short)RecordName.EOF)
                        {
                            Record = new GenericBiff(workbookStream);

                            //The check whether an encrypted passw should be read and decrypted.
                            if (MustDecrypted)
                                Record = decrypter.Decrypt(Record);

                            switch (Record.Id)
                            {
                                case (short)RecordName.PROTECT: //0x0012
                                    Protect dataProtect = new Protect(Record);
                                    // PROTECT only switches protection on or off. The hashed
                                    // password and the detailed SHEETPROTECTION options come from
                                    // their own records.
                                    Worksheet._ProtectedSheet.IsProtected = dataProtect.protect;
                                    break;

                                case (short)RecordName.PASSWORD: //0x0013
                                    Password dataPassword = new Password(Record);
                                    Worksheet._ProtectedSheet.SetHashPassword(dataPassword.hash);
                                    break;

                                case (short)RecordName.SHEETPROTECTION://0x0867
                                    Worksheet._ProtectedSheet.SetProtection(Record);
                                    break;

                                case (short)RecordName.OBJPROTECT://0x0063
                                    // A first data byte of 1 in OBJPROTECT or SCENPROTECT clears
                                    // the Objects or Scenarios flag. Any other value leaves the
                                    // flag as it was.
                                    if (Record.Data[0] == 1)                                    
                                        Worksheet._ProtectedSheet.Objects = false;                                    
                                    break;

                                case (short)RecordName.SCENPROTECT://0x00DD
                                    if (Record.Data[0] == 1)                                    
                                        Worksheet._ProtectedSheet.Scenarios = false;                                    
                                    break;

                                case (short)RecordName.DEFCOLWIDTH://0x0055
                                    DefColWidth wColWidth = new DefColWidth(Record);
                                    // The DEFCOLWIDTH value is multiplied by 8 and narrowed to
                                    // short, so widths above 4095 wrap around.
                                    Worksheet.DefaultColumnWidth = (short)(wColWidth.Width * 8);
                                    break;

                                case (short)RecordName.COLINFO://0x007D
                                    ColInfo colInfo = new ColInfo(Record);
                                    Worksheet.ColumnWidths.AddColumnInfo(colInfo);
                                    break;

                                case (short)RecordName.SETUP://0x00A1
                                    Setup setup = new Setup(Record);
                                    Worksheet._ViewOptions.orientation = setup.Orientation;
                                    break;

                                case (short)RecordName.INDEX://0x020B
                                    Index indexData = new Index(Record);
                                    Worksheet.Index = indexData;
                                    break;

                                case (short)RecordName.PANE://0x0041
                                    Worksheet._ViewOptions.panes = new ExcelPanes(Record, Worksheet);
                                    break;

                                case (short)RecordName.HORIZONTALPAGEBREAKS://0x001B
                                    Worksheet._HorizontalPageBreaks = new HorizontalPageBreakCollection(Record);
                                    break;

                                case (short)RecordName.VERTICALPAGEBREAKS://0x001A
                                    Worksheet._VerticalPageBreaks = new VerticalPageBreakCollection(Record);
                                    break;

                                case (short)RecordName.HEADER://0x0014
                                    // Empty HEADER and FOOTER records are skipped, leaving the
                                    // sheet's existing header or footer object in place.
                                    if (Record.Length <= 0)
                                        break;
                                    Worksheet._Header = new ExcelHeaderFooter(Worksheet, Record);
                                    break;

                                case (short)RecordName.FOOTER://0x0015
                                    if (Record.Length <= 0)
                                        break;
                                    Worksheet._Footer = new ExcelHeaderFooter(Worksheet, Record);
                                    break;

                                #region ROW RECORDS

                                case (short)RecordName.ROW:                                     //0x0208
                                    ExcelRow wRow = new ExcelRow(Record, Worksheet, XfTable);
                                    // ROW records with index 64 or higher are dropped. Every cell
                                    // record below applies the same cut-off to its row index, so
                                    // only rows 0 to 63 are loaded.
                                    if (wRow.RowIndex >= 64)
                                        break;
                                    Worksheet.Rows.Add(wRow);
                                    break;

                                // Hyperlink records are only collected here. They are applied to
                                // cells after every sheet has been read.
                                case (short)RecordName.HLINK://0x01B8
                                    HyperlinkRecord hlink = new HyperlinkRecord(Record);
                                    Worksheet.HyperlinkList.Add(hlink);
                                    break;

                                case (short)RecordName.HLINKTOOLTIP://0x0800
                                    HyperlinkToolTip hlinkToolTip = new HyperlinkToolTip(Record);
                                    // The tooltip is set directly on the cell at the record's
                                    // first row and column.
                                    Worksheet.Rows[hlinkToolTip.FirstRow].Cells[hlinkToolTip.FirstCol].Hyperlink.Tooltip = hlinkToolTip.ToolTip;
                                    break;

                                case (short)RecordName.BLANK:                                   //0x0201
                                    BLANK blank = new BLANK(Record);

                                    int BlankIndXF = blank.BasicProperts.XfIndex;
                                    int BlankRowInd = blank.BasicProperts.RowIndex;
                                    int BlankColInd = blank.BasicProperts.ColumnIndex;

                                    // Each cell record follows the same pattern: decode it, drop
                                    // rows from 64 on, build a BasicExcelCell with its XF entry
                                    // from XfTable, set its type and store it in the row,
                                    // replacing any cell already at that position.
                                    if (BlankRowInd >= 64) break;

                                    BasicExcelCell BlankCell = new BasicExcelCell(XfTable[BlankIndXF], "", Worksheet, BlankRowInd, BlankColInd);
                                    BlankCell.CellType = TypeOfCells.Blank;
                                    Worksheet.Rows[BlankRowInd][BlankColInd] = BlankCell;
                                    break;

                                case (short)RecordName.MULBLANK:                                //0x00BE
                                    MULBLANK mulBlank = new MULBLANK(Record);

                                    short[] MulValue = mulBlank.XfIndex;
                                    int FirstMulCol = mulBlank.FirstCol;
                                    int LastMulCol = mulBlank.LastCol;
                                    int MulRow = mulBlank.RowIndex;

                                    if (MulRow >= 64) break;

                                    // MULBLANK covers a column range with one XF index per column.
                                    // The loop stops at the last column or when the XF indices run
                                    // out, whichever comes first.
                                    for (int Col = FirstMulCol, i = 0; Col <= LastMulCol && i < MulValue.Length; Col++, i++)
                                    {
                                        BasicExcelCell MulblankCell = new BasicExcelCell(XfTable[MulValue[i]], "", Worksheet, MulRow, Col);
                                        MulblankCell.CellType = TypeOfCells.Blank;
                                        Worksheet.Rows[MulRow][Col] = MulblankCell;
                                    }
                                    break;

                                case (short)RecordName.MULRK:                                   //0x00BD
                                    MULRK mulrk = new MULRK(Record);

                                    int RowMulrk = mulrk.RowIndex;

                                    // MULRK gives an XF index and an RK value for each column. The
                                    // row check sits inside the loop, so for a row of 64 or more
                                    // the loop ends on its first column without storing anything.
                                    for (int Col = mulrk.FirstCol, i = 0; Col <= mulrk.LastCol; Col++, i++)
                                    {
                                        short indXF = mulrk.RkRec[i].xfIndex;
                                        object valRk = mulrk.RkRec[i].rk.value;

                                        if (RowMulrk >= 64) break;
                                        BasicExcelCell cell = new BasicExcelCell(XfTable[indXF], valRk, Worksheet, RowMulrk, Col);
                                        cell.CellType = TypeOfCells.RK;
                                        Worksheet.Rows[RowMulrk][Col] = cell;
                                    }
                                    break;

                                case (short)RecordName.NUMBER_R:                                //0x0203
                                    NUMBER number = new NUMBER(Record);

                                    int indXf = number.BasicProperts.XfIndex;
                                    int rowNumber = number.BasicProperts.RowIndex;
                                    int colNumber = number.BasicProperts.ColumnIndex;
                                    object value = number.Num;

                                    if (rowNumber >= 64) break;
                                    BasicExcelCell cell_num = new BasicExcelCell(XfTable[indXf], value, Worksheet, rowNumber, colNumber);
                                    cell_num.CellType = TypeOfCells.Number;
                                    Worksheet.Rows[rowNumber][colNumber] = cell_num;
                                    break;

                                case (short)RecordName.FORMULA:                                 //0X0006
                                    // FORMULA also receives the stream and the decrypter. Its
                                    // cached result becomes the cell value, and its RPN bytes are
                                    // kept so RecountFormulas can turn them into formula text.
                                    FORMULA formula = new FORMULA(Record, workbookStream, MustDecrypted ? decrypter : null);

                                    int indXfFormula = formula.BasicProperts.XfIndex;
                                    int rowFormula = formula.BasicProperts.RowIndex;
                                    int colFormula = formula.BasicProperts.ColumnIndex;
                                    object valueFormula = formula.Num;

                                    if (rowFormula >= 64) break;
                                    BasicExcelCell cellFormula = new BasicExcelCell(XfTable[indXfFormula], valueFormula, Worksheet, rowFormula, colFormula);
                                    cellFormula.RPN = formula.FormulaData;
                                    cellFormula.CellType = TypeOfCells.Formula;
                                    Worksheet.Rows[rowFormula][colFormula] = cellFormula;
                                    break;

                                case (short)RecordName.LABELSST:                                //0x00FD
                                    LABELSST labelsst = new LABELSST(Record, Sst);

                                    int LabelIndXf = labelsst.BasicProperts.XfIndex;
                                    int LabelRow = labelsst.BasicProperts.RowIndex;
                                    int LabelCol = labelsst.BasicProperts.ColumnIndex;
                                    object LabelValue = "";

                                    if (LabelRow >= 64) break;
                                    BasicExcelCell labelCell = new BasicExcelCell(XfTable[LabelIndXf], LabelValue, Worksheet, LabelRow, LabelCol);

                                    // LABELSST holds only an index into the shared strings read in
                                    // the globals block. A plain string becomes the cell's value;
                                    // a rich string becomes a RichTextString tied to the cell.
                                    if (Sst.RichStringList[labelsst.IndSST].IsRichString == false)
                                        labelCell._Value = Sst.RichStringList[labelsst.IndSST].ToString();
                                    else
                                        labelCell.RichString = new RichTextString(Sst.RichStringList[labelsst.IndSST].RichString, labelCell);

                                    labelCell.CellType = TypeOfCells.LabelSST;
                                    Worksheet.Rows[LabelRow][LabelCol] = labelCell;
                                    break;

                                case (short)RecordName.BOOLERR:                                 //0x0205
                                    BOOLERR boolerr = new BOOLERR(Record);

                                    int BoolErrIndXf = boolerr.BasicPropers.XfIndex;
                                    int BoolErrRow = boolerr.BasicPropers.RowIndex;
                                    int BoolErrCol = boolerr.BasicPropers.ColumnIndex;
                                    object BoolErrValue = boolerr.BoolError;

                                    if (BoolErrRow >= 64) break;
                                    BasicExcelCell boolErrCell = new BasicExcelCell(XfTable[BoolErrIndXf], BoolErrValue, Worksheet, BoolErrRow, BoolErrCol);
                                    boolErrCell.CellType = TypeOfCells.BoolErr;
                                    Worksheet.Rows[BoolErrRow][BoolErrCol] = boolErrCell;
                                    break;

                                case (short)RecordName.MERGEDCELLS://0x00E5
                                    //It translates the absolute indexes of columns and rows in a relative index.
                                    MergeredExcelCellsCollection mergedExcelCells = new MergeredExcelCellsCollection(Record);

                                    // Each merged range is marked by taking the cell range from
                                    // its first to its last row and column and setting IsMerged on
                                    // it.
                                    for (int ind = 0; ind < mergedExcelCells.Count; ind++)
                                    {
                                        ExcelCellAddress FirstMergeCellIndex = new ExcelCellAddress(mergedExcelCells[ind].FirstRow, mergedExcelCells[ind].FirstColumn, Worksheet.WorksheetNumber);
                                        ExcelCellAddress LastMergeCellIndex = new ExcelCellAddress(mergedExcelCells[ind].LastRow, mergedExcelCells[ind].LastColumn, Worksheet.WorksheetNumber);

                                        Worksheet.Cells[FirstMergeCellIndex.RowIndex, FirstMergeCellIndex.ColumnIndex, LastMergeCellIndex.RowIndex, LastMergeCellIndex.ColumnIndex].IsMerged = true;
                                    }
                                    break;

                                // Shared formulas are stored here and resolved after the main
                                // loop, once every cell of their range has been read.
                                case (short)RecordName.SHRFMLA:
                                    SHRFMLA shrFmla = new SHRFMLA(Record);
                                    Worksheet.ShrFmlaList.Add(shrFmla);
                                    break;

                                case (short)RecordName.RK:
                                    RK rk = new RK(Record);

                                    int RkIndXf = rk.BasicProperts.XfIndex;
                                    int RkRow = rk.BasicProperts.RowIndex;
                                    int RkCol = rk.BasicProperts.ColumnIndex;
                                    object RkValue = rk.Rk.value;

                                    if (RkRow >= 64) break;
                                    BasicExcelCell cellRk = new BasicExcelCell(XfTable[RkIndXf], RkValue, Worksheet, RkRow, RkCol);
                                    cellRk.CellType = TypeOfCells.RK;
                                    Worksheet.Rows[RkRow][RkCol] = cellRk;
                                    break;

                                case (short)RecordName.WINDOW2:
                                    Window2 win2 = new Window2(Record);
                                    Worksheet._ViewOptions.SetViewOptions(win2);
                                    // When bit 9 (0x0200) of the WINDOW2 options is set, the sheet
                                    // just added becomes the workbook's active worksheet. For
                                    // example, an option value of 0x06B6 gives (0x06B6 & 0x0200)
                                    // >> 9 = 1.
                                    if ((win2.option & 0x0200) >> 9 == 1)                                                                                         
                                        _Options.ActiveWorksheet = _Worksheets.Count - 1;                                                                        
                                    break;

                                #endregion //ROW RECORDS
                            }

                            //Progressbar update.
                            if (workbookStream.Position >= WorkBookStreamLengthRange)
                            {
                                WorkBookStreamLengthRange += WorkBookStreamLengthRange;
                                OnProgress(1f);
                            }
                        }

                        // if it's only first 3 sheets then break
                        if (Worksheets.Count == 3) break;
                    }
                #endregion //WORKSHEET METADATA
                }
            }

            #endregion //MAIN CYCLE

            #region SHARED FORMULAS
            byte[] rpn;

            // Every cell in each shared-formula range gets its own RPN, built from the shared one
            // for that cell's row and column. The cells of the range are reached through Rows and
            // Cells by their indices.
            for (int i = 0; i < _Worksheets.Count; i++)
            {
                for (short j = 0; j < Worksheets[i].ShrFmlaList.Count; j++)
                {
                    SHRFMLA shrFmla = Worksheets[i].ShrFmlaList[j];
                    for (int iRow = shrFmla.FirstRow; iRow <= shrFmla.LastRow; iRow++)
                    {
                        for (short iCol = shrFmla.FirstCol; iCol <= shrFmla.LastCol; iCol++)
                        {
                            rpn = FormulaParser.ReplaceRefNToRef(iRow, iCol, shrFmla);
                            Worksheets[i].Rows[iRow].Cells[iCol].RPN = rpn;
                        }
                    }
                }
            }
            // RecountFormulas runs once, after every sheet is loaded and shared formulas are
            // expanded. Formulas that refer to other cells or sheets therefore find them loaded.
            RecountFormulas();
            #endregion SHARED FORMULAS

            //Progressbar update.
            OnProgress(3f);

            #region RANGE OF PRINTING 
            // GetCellName takes a position starting at 1. Every name called "Print_Area" becomes a
            // print area on the sheet of its top-left address. RemovePrintArea then takes those
            // names out of the list, so they are not kept as ordinary names.
            for (int ind = 0; ind < defineCellNameList.Count; ind++)
            {
                cellName = defineCellNameList.GetCellName(ind + 1);
                if (cellName.name == "Print_Area")
                    _Worksheets[cellName.topLeft.WsheetIndex]._ViewOptions.printArea.CreatePrintArea(
                        cellName.topLeft, cellName.bottomRight);
            }
            defineCellNameList.RemovePrintArea();
            #endregion //RANGE OF PRINTING

            #region Hyperlinks

            for (int j = 0; j < _Worksheets.Count; j++)
            {
                // Links are applied in record order. The first link at row 64 or later ends the
                // loop for that sheet, so later links on the same sheet are not applied.
                foreach (HyperlinkRecord record in _Worksheets[j].HyperlinkList)
                {
                    if (record.FirstRow >= 64)
                        break;

                    // When the record has no link but has a text mark, the text mark becomes the
                    // target. Otherwise the record's Link is used.
                    if (record.Options.HasNoLink && record.Options.HasTextMark)
                        _Worksheets[j].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink.Link = record.TextMark;
                    else
                        _Worksheets[j].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink.Link = record.Link;

                    // The Description property is used only when the cell has no value. For a cell
                    // that has a value, the backing field _Description is set instead.
                    if (_Worksheets[j].Rows[record.FirstRow].Cells[record.FirstCol].Value == null)
                        _Worksheets[j].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink.Description = record.Description;
                    else
                        _Worksheets[j].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink._Description = record.Description;
                }
            }

            #endregion //Hyperlinks

            //Progressbar update.
            OnProgress(2f);
            // Brings the total up to exactly 100. For example, with progressing at 12 here, the
            // final call reports 88.
            OnProgress(100f - progressing);

            // The shared string table is released once its strings have been copied into cells,
            // and the workbook stream is closed.
            Sst = null;
            workbookStream.Close();
        }
        
        #endregion //Methods

        #region Methods. XLSX Reading

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName)
        {
            // As with ReadXLS, the path and URL overloads lead to the stream overloads. An empty
            // password means the stream is an unencrypted package.
            return ReadXLSX(fileName, String.Empty);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLSX(fileName, String.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <param name="password">The file password.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName, string password)
        {
            Uri FileURL = null;

            if (CheckFileNameIsURL(fileName) == true)
            {
                FileURL = new Uri(fileName);
                return ReadXLSX(FileURL, password);
            }

            if (CheckPathOfFileName(fileName) == true)
                return ReadXLSX(CreateFileStream(fileName), password);

            return null;
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The excel-file path.</param>
        /// <param name="password">The file password.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName, string password, ProgressEventHandler readingProgressHandler)
        {
            Uri FileURL = null;

            if (CheckFileNameIsURL(fileName) == true)
            {
                FileURL = new Uri(fileName);
                return ReadXLSX(FileURL, password, readingProgressHandler);
            }

            if (CheckPathOfFileName(fileName) == true)
                return ReadXLSX(CreateFileStream(fileName), password, readingProgressHandler);

            return null;
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="XlsxUrlAddress">The xls-file URL-address.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Uri XlsxUrlAddress)
        {
            return ReadXLSX(XlsxUrlAddress, String.Empty);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="XlsxUrlAddress">The xls-file URL-address.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Uri XlsxUrlAddress, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLSX(XlsxUrlAddress, String.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="xlsxUrlAddress">The xls-file URL-address.</param>
        /// <param name="password">The file password.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, string password)
        {
            return ReadXLSX(CreateURLStream(xlsxUrlAddress), password);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="xlsxUrlAddress">The xls-file URL-address.</param>
        /// <param name="password">The file password.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, string password, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLSX(CreateURLStream(xlsxUrlAddress), password, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="ExcelStream">The excel-file Stream.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Stream ExcelStream)
        {
            // The package is extracted before the workbook exists. No InitTables call follows,
            // unlike the binary path, so the five fonts, 21 XF entries and six styles made by the
            // constructor are still there when styles.xml is read.
            Package excelPackage = new Package(ExcelStream);
            excelPackage.Extract();

            ExcelWorkbook excelWorkbook = new ExcelWorkbook();
            // 2% is reported for opening the package before any part is parsed.
            excelWorkbook.OnProgress(2f);

            excelWorkbook.ReadXLSXDocument(excelPackage);

            return excelWorkbook;
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="ExcelStream">The excel-file Stream.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Stream ExcelStream, ProgressEventHandler readingProgressHandler)
        {
            Package excelPackage = new Package(ExcelStream);
            excelPackage.Extract();

            ExcelWorkbook excelWorkbook = new ExcelWorkbook();
            excelWorkbook.progressEventHandler += readingProgressHandler;
            excelWorkbook.OnProgress(2f);

            excelWorkbook.ReadXLSXDocument(excelPackage);

            excelWorkbook.progressEventHandler -= readingProgressHandler;

            return excelWorkbook;
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="ExcelStream">The excel-file Stream.</param>
        /// <param name="password">The file password.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Stream ExcelStream, string password)
        {
            // A non-empty password means the input is a compound file holding "EncryptionInfo" and
            // "EncryptedPackage". The decrypted package is read by the plain overload. The
            // password is then stored, so a later XLSX write through CreatePackageStream is
            // encrypted again.
            if (password != String.Empty)
            {
                CompoundFile cfl = new CompoundFile(ExcelStream);

                Stream dataInfo = cfl.FindStream("EncryptionInfo");
                Stream dataPackage = cfl.FindStream("EncryptedPackage");

                PackageDecrypter decrypterPackage = new PackageDecrypter(dataInfo, dataPackage);
                ExcelWorkbook excelWorkbook = ReadXLSX(decrypterPackage.Decrypt(password));
                excelWorkbook.password = password;

                return excelWorkbook;
            }
            else
                return ReadXLSX(ExcelStream);
        }

        /// <summary>
        /// Reads the data from file of excel-2007 and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="ExcelStream">The excel-file Stream.</param>
        /// <param name="password">The file password.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadXLSX(Stream ExcelStream, string password, ProgressEventHandler readingProgressHandler)
        {
            if (password != String.Empty)
            {
                CompoundFile cfl = new CompoundFile(ExcelStream);

                Stream dataInfo = cfl.FindStream("EncryptionInfo");
                Stream dataPackage = cfl.FindStream("EncryptedPackage");

                PackageDecrypter decrypterPackage = new PackageDecrypter(dataInfo, dataPackage);
                ExcelWorkbook excelWorkbook = ReadXLSX(decrypterPackage.Decrypt(password), readingProgressHandler);
                excelWorkbook.password = password;

                return excelWorkbook;
            }
            else
                return ReadXLSX(ExcelStream, readingProgressHandler);
        }

        /// <summary>
        /// Parts are read in a fixed order. Shared strings come first. The theme colors go into the
        /// palette before styles are read. A missing styles part throws ExcelException. The
        /// workbook part, which drives worksheet reading, comes last.
        /// </summary>
        private void ReadXLSXDocument(Package XLSXDocument)
        {
            Uri WorkbookPartUri = new Uri("/xl/workbook.xml", UriKind.Relative);

            if (XLSXDocument.HasPackagePart(new Uri("/xl/sharedStrings.xml", UriKind.Relative)))
                Sst = new SST(XLSXDocument.GetPart(new Uri("/xl/sharedStrings.xml", UriKind.Relative)), this);
            else
            {
                // Without a sharedStrings part an empty table is used, and 19% is reported at once
                // in place of reading it.
                Sst = new SST(this);
                OnProgress(19f);
            }

            if (XLSXDocument.HasPackagePart(new Uri("/xl/theme/theme1.xml", UriKind.Relative)))
                ReadThemeXmlDocument(XLSXDocument.GetPart(new Uri("/xl/theme/theme1.xml", UriKind.Relative)));

            if (!XLSXDocument.HasPackagePart(new Uri("/xl/styles.xml", UriKind.Relative)))
                throw new ExcelException("Not found styles part.");
            else
                ReadStyleXmlDocument(XLSXDocument.GetPart(new Uri("/xl/styles.xml", UriKind.Relative)));

            if (!XLSXDocument.HasPackagePart(new Uri("/xl/styles.xml", UriKind.Relative)))
                throw new ExcelException("Not found workbook part.");
            else
                ReadWorkbookXLSX(XLSXDocument.GetPart(WorkbookPartUri));
        }

        /// <summary>
        /// Reads the workbook part, creates the worksheets and defined names from it, then reads
        /// each worksheet part and resolves shared formulas and formula values.
        /// </summary>
        private void ReadWorkbookXLSX(PackagePart WorkbookPart)
        {
            //The metadata reading.
            MemoryStream WorkbookData = new MemoryStream(WorkbookPart.PartData);

            // With XmlResolver set to null, the document is parsed without fetching any external
            // DTD or entity.
            XmlDocument workbookXmlDocument = new XmlDocument();
            workbookXmlDocument.XmlResolver = null;
            workbookXmlDocument.Load(WorkbookData);

            List<Relationship> WorksheetURIs = new List<Relationship>();

            XmlNode workbook = workbookXmlDocument.GetElementsByTagName("workbook")[0];
            // Only the "sheets" and "definedNames" children of the root workbook element are used.
            // "sheets" both creates the worksheets and returns their relationships in document
            // order.
            foreach (XmlNode childNode in workbook.ChildNodes)
            {
                if (childNode.Name == "sheets")
                    WorksheetURIs = ReadWorksheetDefinition(childNode, WorkbookPart);
                else
                    if (childNode.Name == "definedNames")
                        ReadDefinedCellNames(childNode);
            }
            //The end metadata reading.

            //Progressbar update.
            OnProgress(1f);

            //Reading of worksheet.
            Uri WorksheetUri;
            // 57% of the total is split evenly across the sheets, for example 19% each for three
            // sheets. ReadWorksheetXmlDocument spends each share as 5%, 80% and 15%.
            float SheetPercent = 57f / WorksheetURIs.Count;

            for (int i = 0; i < WorksheetURIs.Count; i++)
            {
                // Relationship targets are taken relative to /xl/, so "worksheets/sheet1.xml"
                // becomes "/xl/worksheets/sheet1.xml". The i-th relationship is read into the i-th
                // worksheet created from the sheets element. A missing part throws ExcelException.
                WorksheetUri = new Uri("/xl/" + WorksheetURIs[i].TargetUri.OriginalString, UriKind.Relative);

                if (!WorkbookPart.Package.HasPackagePart(WorksheetUri))
                    throw new ExcelException("Not found" + WorksheetUri + " part.");
                ReadWorksheetXmlDocument(_Worksheets[i], WorkbookPart.Package.GetPart(WorksheetUri), SheetPercent);
            }
            //The end of reading of worksheets.

            #region SHARED FORMULAS
            byte[] rpn;
            SHRFMLA shrFmla;
            int shrFmlaHeight, shrFmlaWidth;

            for (int i = 0; i < _Worksheets.Count; i++)
            {
                for (short j = 0; j < Worksheets[i].ShrFmlaList.Count; j++)
                {
                    shrFmla = Worksheets[i].ShrFmlaList[j];
                    // Shared formulas are walked by offset from the range's first cell. A range
                    // from row 2 to row 4 has height 2, so iRow runs from 0 to 2 and the loop
                    // writes rows 2, 3 and 4.
                    shrFmlaHeight = shrFmla.LastRow - shrFmla.FirstRow;
                    shrFmlaWidth = shrFmla.LastCol - shrFmla.FirstCol;

                    for (int iRow = 0; iRow <= shrFmlaHeight; iRow++)
                    {
                        for (byte iCol = 0; iCol <= shrFmlaWidth; iCol++)
                        {
                            // GetValidRPN builds each cell's RPN from the shared formula and the
                            // cell's offset. The result goes straight into _RPN, and
                            // RecountFormulas then turns it into text and a value.
                            rpn = FormulaParser.GetValidRPN(iRow, iCol, Worksheets[i], shrFmla);
                            Worksheets[i].Rows[shrFmla.FirstRow + iRow][shrFmla.FirstCol + iCol]._RPN = rpn;
                        }
                    }
                }
            }
            RecountFormulas();
            #endregion SHARED FORMULAS

            //Progressbar update.
            OnProgress(100f - progressing);
        }

        /// <summary>
        /// Reads the attributes of each sheet element in document order. "name" appends a
        /// worksheet. A "state" of hidden or veryHidden hides the most recently added one, so it
        /// lands on the right sheet only when "name" comes first. Reading stops after the sheet
        /// element that brings the collected relationships to three.
        /// </summary>
        private List<Relationship> ReadWorksheetDefinition(XmlNode tag_sheets, PackagePart WorkbookPart)
        {
            List<Relationship> workbooks = new List<Relationship>();

            foreach (XmlNode childNode in tag_sheets.ChildNodes)
            {
                if (childNode.Name == "sheet")
                {
                    foreach (XmlAttribute attribute in childNode.Attributes)
                    {
                        if (attribute.Name == "name")
                            _Worksheets.Add(attribute.Value);
                        else
                        {
                            if (attribute.Name == "state" && (attribute.Value == "hidden" || attribute.Value == "veryHidden"))
                            {
                                _Worksheets[_Worksheets.Count - 1].ViewOptions.isHidden = true;
                                continue;
                            }

                            if (attribute.Name == "r:id")
                                workbooks.Add(WorkbookPart.GetRelationship(attribute.Value));
                        }
                    }
                }
                if (workbooks.Count >= 3)
                    break;
            }

            return workbooks;
        }

        /// <summary>
        /// Skips names whose text is "#REF!" or "#N/A", names without a name attribute, and names
        /// whose address fails to parse. value is reset after each element, so one element's name
        /// never carries over to the next.
        /// </summary>
        private void ReadDefinedCellNames(XmlNode tag_definedNames)
        {
            string value = string.Empty;
            foreach (XmlNode childNode in tag_definedNames.ChildNodes)
            {
                if (childNode.Name == "definedName")
                {
                    foreach (XmlAttribute attribute in childNode.Attributes)
                    {
                        if (attribute.Name == "name")
                            value = attribute.Value;
                    }

                    if ((childNode.InnerText == "#REF!") || (childNode.InnerText == "#N/A") || (value == string.Empty))
                    {
                        value = string.Empty;
                        continue;
                    }

                    try
                    {
                        ExcelCellAddress[] CellAddress = ParseExcelCellAddress(childNode);

                        // "_xlnm.Print_Area" becomes the print area of the sheet of its first
                        // address, not a defined name. Every other name is stored with its first
                        // and last address.
                        if (value == "_xlnm.Print_Area")
                            _Worksheets[CellAddress[0].WsheetIndex]._ViewOptions.printArea.CreatePrintArea(
                                CellAddress[0], CellAddress[1]);
                        else
                            defineCellNameList.Add(new CellName(value, CellAddress[0], CellAddress[1]));
                    }
                    catch (Exception)
                    {
                        // Any exception while parsing, such as an unknown sheet name or an address
                        // without '!', skips only this name.
                        value = string.Empty;
                        continue;
                    }

                    value = string.Empty;
                }
            }

        }

        /// <summary>
        /// Splits the text at '!' into sheet and range, strips apostrophes from the sheet name and
        /// '$' from the cells. "'My Sheet'!$A$1:$C$5" gives sheet "My Sheet" with corners A1 and
        /// C5, while "Data!B2" gives B2 for both corners. Text without '!' has no second part, so
        /// it throws, and the caller catches that.
        /// </summary>
        private ExcelCellAddress[] ParseExcelCellAddress(XmlNode tag_definedName)
        {
            string value = tag_definedName.InnerText;
            string[] Ref = value.Split('!');
            //sheet
            Ref[0] = Ref[0].Replace("'", "");
            //cells
            string[] CellAddress = Ref[1].Replace("$", "").Split(':');

            ExcelCellAddress topLeftCell = ExcelCellCollection.GetSimpleIndex(CellAddress[0], _Worksheets[Ref[0]].WorksheetNumber);
            ExcelCellAddress bottomRightCell;
            if (CellAddress.Length == 2)
                bottomRightCell = ExcelCellCollection.GetSimpleIndex(CellAddress[1], _Worksheets[Ref[0]].WorksheetNumber);
            else
                bottomRightCell = topLeftCell;

            ExcelCellAddress[] addressArray = new ExcelCellAddress[2];
            addressArray[0] = topLeftCell;
            addressArray[1] = bottomRightCell;

            return addressArray;
        }

        /// <summary>
        /// Only the first a:themeElements element is read, and within it only the first
        /// a:clrScheme.
        /// </summary>
        private void ReadThemeXmlDocument(PackagePart themePart)
        {
            XmlDocument xmlThemeDocument = new XmlDocument();
            xmlThemeDocument.XmlResolver = null;
            xmlThemeDocument.Load(new MemoryStream(themePart.PartData));

            XmlNode themeElements = xmlThemeDocument.GetElementsByTagName("a:themeElements")[0];
            foreach (XmlNode childNode in themeElements.ChildNodes)
            {
                if (childNode.Name == "a:clrScheme")
                {
                    ReadTagClrScheme(childNode);
                    break;
                }
            }
        }

        /// <summary>
        /// Only colors given as a:srgbClr are used; the first attribute of that element is parsed
        /// as hexadecimal into the integer passed to Color.FromArgb. dk2 and lt2 replace palette
        /// slots 3 and 2, and accent1 to accent6 replace slots 4 to 9. Other entries, such as dk1,
        /// lt1 and the link colors, are ignored. The calls go to the ColorPalette type rather than
        /// to this workbook.
        /// </summary>
        private void ReadTagClrScheme(XmlNode tag_clrScheme)
        {
            foreach (XmlNode themeColor in tag_clrScheme.ChildNodes)
            {
                Color resultColor;
                if (themeColor.FirstChild.Name == "a:srgbClr")
                {
                    resultColor = Color.FromArgb(Convert.ToInt32(themeColor.FirstChild.Attributes[0].Value, 16));
                    switch (themeColor.Name)
                    {
                        case "a:dk2":
                            ColorPalette.ReplaceThemeColor(3, resultColor);
                            break;
                        case "a:lt2":
                            ColorPalette.ReplaceThemeColor(2, resultColor);
                            break;
                        case "a:accent1":
                            ColorPalette.ReplaceThemeColor(4, resultColor);
                            break;
                        case "a:accent2":
                            ColorPalette.ReplaceThemeColor(5, resultColor);
                            break;
                        case "a:accent3":
                            ColorPalette.ReplaceThemeColor(6, resultColor);
                            break;
                        case "a:accent4":
                            ColorPalette.ReplaceThemeColor(7, resultColor);
                            break;
                        case "a:accent5":
                            ColorPalette.ReplaceThemeColor(8, resultColor);
                            break;
                        case "a:accent6":
                            ColorPalette.ReplaceThemeColor(9, resultColor);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sections are read so that later ones can refer to earlier ones. Number formats and fonts
        /// go into the workbook's tables, borders and fills into local lists, and both XF sections
        /// are then built against all four. Each missing section is skipped. The progress calls
        /// here add 7% in all.
        /// </summary>
        private void ReadStyleXmlDocument(PackagePart StylePart)
        {
            XmlDocument xmlStyleDocument = new XmlDocument();
            xmlStyleDocument.XmlResolver = null;
            xmlStyleDocument.Load(new MemoryStream(StylePart.PartData));

            XmlBorderCollection borderList = new XmlBorderCollection();
            XmlFillCollection fillList = new XmlFillCollection();
            XmlCellStyleXFCollection cellStyleXfs = new XmlCellStyleXFCollection();

            if (xmlStyleDocument.GetElementsByTagName("numFmts").Count > 0)
                Formats.AddXmlFormats(xmlStyleDocument.GetElementsByTagName("numFmts")[0]);
            OnProgress(1f);

            if (xmlStyleDocument.GetElementsByTagName("fonts").Count > 0)
                Fonts.AddXmlFonts(xmlStyleDocument.GetElementsByTagName("fonts")[0]);
            OnProgress(2f);

            if (xmlStyleDocument.GetElementsByTagName("borders").Count > 0)           
                borderList = new XmlBorderCollection(xmlStyleDocument.GetElementsByTagName("borders")[0]);            
            OnProgress(2f);

            if (xmlStyleDocument.GetElementsByTagName("fills").Count > 0)
                fillList = new XmlFillCollection(xmlStyleDocument.GetElementsByTagName("fills")[0]);
            OnProgress(2f);

            if (xmlStyleDocument.GetElementsByTagName("cellStyleXfs").Count > 0)
                cellStyleXfs = new XmlCellStyleXFCollection(xmlStyleDocument.GetElementsByTagName("cellStyleXfs")[0],
                    Fonts, Formats, borderList, fillList);

            if (xmlStyleDocument.GetElementsByTagName("cellXfs").Count > 0)
                XfTable.AddXmlCellXfs(xmlStyleDocument.GetElementsByTagName("cellXfs")[0],
                    Fonts, Formats, borderList, fillList, this);

            // Position 15 of the XF table is overwritten with the first cell-style XF. The XLSX
            // writer later uses this same position as the only starting entry of its XF table.
            XfTable[15] = cellStyleXfs[0];
        }

        /// <summary>
        /// Reads one worksheet part section by section, from view options through rows, merges,
        /// links, pictures, header and footer, protection, page setup and breaks to comments and
        /// VML drawings.
        /// </summary>
        private void ReadWorksheetXmlDocument(ExcelWorksheet Worksheet, PackagePart WorksheetPart, float sheetPercent)
        {
            MemoryStream WorksheetData = new MemoryStream(WorksheetPart.PartData);

            XmlDocument workbookXmlDocument = new XmlDocument();
            workbookXmlDocument.XmlResolver = null;
            workbookXmlDocument.Load(WorksheetData);

            //Worksheet view properts
            XmlNodeList sheetView = workbookXmlDocument.GetElementsByTagName("sheetView");
            // Only the first sheetView element is used.
            if (sheetView.Count > 0)
                Worksheet._ViewOptions.SetViewOptions(sheetView[0]);

            //Reads the widths of columns.
            XmlNodeList colsProperties = workbookXmlDocument.GetElementsByTagName("cols");
            // Each "cols" element, rather than each "col", is passed to AddColumnInfo.
            if (colsProperties.Count > 0)
                foreach (XmlNode CurentCol in colsProperties)
                    Worksheet.ColumnWidths.AddColumnInfo(CurentCol);
            OnProgress(sheetPercent * 0.05f);

            //Reads the contents of the worksheet.
            XmlNodeList rows = workbookXmlDocument.GetElementsByTagName("row");
            // Rows are counted in document order. From the 65th row on, RemoveAll strips the row
            // element's attributes and children. Those rows are still passed to ExcelRow and
            // added, but as empty elements.
            if (rows.Count > 0)
            {
                int count = 0;
                if (rows.Count < 10)
                    OnProgress(sheetPercent * 0.8f);
                // Progress step per ten rows: 80% of the sheet's share divided by the number of
                // whole tens of rows. With 250 rows and a 19% share that is 15.2 / 25 = 0.608,
                // reported 25 times. With fewer than 10 rows the counter never reaches a multiple
                // of 10, so only the single 80% call above is made.
                float progressStep = sheetPercent * 0.8f / (rows.Count / 10);
                foreach (XmlNode CurentRow in rows)
                {
                    if (count >= 64)
                        CurentRow.RemoveAll();
                    Worksheet._Rows.Add(new ExcelRow(CurentRow, Worksheet));
                    count++;
                    if (count % 10 == 0)
                        OnProgress(progressStep);
                }
            }
            else
                OnProgress(sheetPercent * 0.8f);
            //The end reads the contents of the worksheet.

            //MergedCells
            rows = workbookXmlDocument.GetElementsByTagName("mergeCell");
            if (rows.Count > 0)
            {
                foreach (XmlNode childNode in rows)
                {
                    // Only the first attribute of each mergeCell is examined, and it must be
                    // "ref". Its value, such as "A1:B3", selects the range to mark as merged.
                    XmlAttribute attribute = childNode.Attributes[0];
                    if (attribute.Name != "ref")
                        throw new ExcelDataFormatException("Unknown name of attribute of \"mergeCell\" - tag. Name of attribute - " + attribute.Name + ".");

                    Worksheet.Cells[attribute.Value].IsMerged = true;
                }
            }
            //The End MergedCells

            //Hyperlinks
            rows = workbookXmlDocument.GetElementsByTagName("hyperlink");
            if (rows.Count > 0)
            {
                foreach (XmlNode childNode in rows)
                {
                    // External links set only the target. Internal links use the location as
                    // target and the display text as description. A tooltip is applied in either
                    // case when one is present.
                    XmlHyperlink Link = new XmlHyperlink(childNode, WorksheetPart);

                    if (Link.IsExternal)
                    {
                        Worksheet._Rows[Link.CellAddress.RowIndex][Link.CellAddress.ColumnIndex].Hyperlink.Link = Link.Link;
                    }
                    else
                    {
                        Worksheet._Rows[Link.CellAddress.RowIndex][Link.CellAddress.ColumnIndex].Hyperlink.Link = Link.Location;
                        Worksheet._Rows[Link.CellAddress.RowIndex][Link.CellAddress.ColumnIndex].Hyperlink.Description = Link.Display;
                    }

                    if (Link.HasTooltip)
                        Worksheet._Rows[Link.CellAddress.RowIndex][Link.CellAddress.ColumnIndex].Hyperlink.Tooltip = Link.Tooltip;
                }
            }
            //The end hyperlinks

            //Images
            rows = workbookXmlDocument.GetElementsByTagName("drawing");
            if (rows.Count > 0)
            {
                foreach (XmlNode childNode in rows)
                {
                    // The drawing relationship target is made absolute by replacing ".." with
                    // "/xl", so "../drawings/drawing1.xml" becomes "/xl/drawings/drawing1.xml".
                    // Each drawing element replaces the sheet's picture list, so when there are
                    // several the last one wins.
                    XmlAttribute attribute = childNode.Attributes["r:id"];
                    Relationship ImagesRelation = WorksheetPart.GetRelationship(attribute.Value);
                    string ImagesLink = ImagesRelation.TargetUri.OriginalString;
                    ImagesLink = ImagesLink.Replace("..", "/xl");
                    Uri ImagesUri = new Uri(ImagesLink, UriKind.Relative);
                    PackagePart ImagesPackagePart = WorksheetPart.Package.GetPart(ImagesUri);

                    Worksheet._ExcelPictureList = new ExcelPictureCollection(Worksheet, ImagesPackagePart);
                }               
            }
            //The end images

            //HeaderFooter
            rows = workbookXmlDocument.GetElementsByTagName("headerFooter");
            if (rows.Count > 0)
            {
                // differentFirst and differentOddEven are applied to the header and footer
                // together. "1" sets the flag; any other value clears it.
                XmlAttributeCollection headerFooterAttribute = rows[0].Attributes;
                foreach (XmlAttribute xmlAttribute in headerFooterAttribute)
                {
                    switch (xmlAttribute.Name)
                    {
                        case "differentFirst":
                            if (xmlAttribute.Value == "1")
                            {
                                Worksheet._Header.IsDifferentFirst = true;
                                Worksheet._Footer.IsDifferentFirst = true;
                            }
                            else
                            {
                                Worksheet._Header.IsDifferentFirst = false;
                                Worksheet._Footer.IsDifferentFirst = false;
                            }
                            break;
                        case "differentOddEven":
                            if (xmlAttribute.Value == "1")
                            {
                                Worksheet._Header.IsDifferentOddEven = true;
                                Worksheet._Footer.IsDifferentOddEven = true;
                            }
                            else
                            {
                                Worksheet._Header.IsDifferentOddEven = false;
                                Worksheet._Footer.IsDifferentOddEven = false;
                            }
                            break;
                    }
                }

                // Each child of headerFooter fills the matching page string. Any child name other
                // than the six handled here aborts the read with ExcelDataFormatException.
                XmlNodeList headerFooterChildNodes = rows[0].ChildNodes;
                foreach (XmlNode childNode in headerFooterChildNodes)
                {
                    switch (childNode.Name)
                    {
                        case "evenHeader":
                            Worksheet._Header.EvenPageString = childNode.InnerText;
                            break;
                        case "firstHeader":
                            Worksheet._Header.FirstPageString = childNode.InnerText;
                            break;
                        case "oddHeader":
                            Worksheet._Header.DefaultString = childNode.InnerText;
                            break;
                        case "evenFooter":
                            Worksheet._Footer.EvenPageString = childNode.InnerText;
                            break;
                        case "firstFooter":
                            Worksheet._Footer.FirstPageString = childNode.InnerText;
                            break;
                        case "oddFooter":
                            Worksheet._Footer.DefaultString = childNode.InnerText;
                            break;
                        default:
                            throw new ExcelDataFormatException("Unknown child node name of headerFooter tag. Unknown child node name - " + childNode.Name + ".");
                    }
                }
            }
            //The end HeaderFooter
                
            //Sheet protection
            rows = workbookXmlDocument.GetElementsByTagName("sheetProtection");
            // A sheetProtection element turns protection on and first allows selecting locked and
            // unlocked cells, objects and scenarios. Attributes then adjust the flags. A value of
            // "0" switches the listed permissions, such as deleteRows or sort, to true. A value of
            // "1" on objects, scenarios and the two selection attributes switches those to false.
            if (rows.Count > 0)
            {
                Worksheet._ProtectedSheet.IsProtected = true;
                Worksheet._ProtectedSheet.SelectLockedCells = true;
                Worksheet._ProtectedSheet.SelectUnlockedCells = true;
                Worksheet._ProtectedSheet.Objects = true;
                Worksheet._ProtectedSheet.Scenarios = true;

                XmlAttributeCollection xmlAttributes = rows[0].Attributes;
                foreach (XmlAttribute xmlAttribute in xmlAttributes)
                {
                    switch (xmlAttribute.Name)
                    {
                        case "password":
                            Worksheet._ProtectedSheet.SetHashPassword(xmlAttribute.Value);
                            break;
                        case "autoFilter":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.AutoFilter = true;
                            break;
                        case "deleteColumns":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.DeleteColumns = true;
                            break;
                        case "deleteRows":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.DeleteRows = true;
                            break;
                        case "formatCells":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.FormatCells = true;
                            break;
                        case "formatColumns":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.FormatColumns = true;
                            break;
                        case "formatRows":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.FormatRows = true;
                            break;
                        case "insertColumns":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.InsertColumns = true;
                            break;
                        case "insertHyperlinks":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.InsertHyperlinks = true;
                            break;
                        case "insertRows":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.InsertRows = true;
                            break;
                        case "objects":
                            if (xmlAttribute.Value == "1")
                                Worksheet._ProtectedSheet.Objects = false;
                            break;
                        case "pivotTables":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.PivotTables = true;
                            break;
                        case "scenarios":
                            if (xmlAttribute.Value == "1")
                                Worksheet._ProtectedSheet.Scenarios = false;
                            break;
                        case "selectLockedCells":
                            if (xmlAttribute.Value == "1")
                                Worksheet._ProtectedSheet.SelectLockedCells = false;
                            break;
                        case "selectUnlockedCells":
                            if (xmlAttribute.Value == "1")
                                Worksheet._ProtectedSheet.SelectUnlockedCells = false;
                            break;
                        case "sort":
                            if (xmlAttribute.Value == "0")
                                Worksheet._ProtectedSheet.Sort = true;
                            break;
                    }
                }
            }
            //The end sheet protection

            //Page settings
            rows = workbookXmlDocument.GetElementsByTagName("pageSetup");
            if (rows.Count > 0)
            {
                XmlAttributeCollection pageSetupAttribute = rows[0].Attributes;
                foreach (XmlAttribute xmlAttribute in pageSetupAttribute)
                {
                    // Only "landscape" gives landscape orientation. Any other value, including
                    // "default", gives portrait.
                    if (xmlAttribute.Name == "orientation")
                    {
                        if (xmlAttribute.Value == "landscape")
                            Worksheet._ViewOptions.orientation = WorksheetOrientation.Landscape;
                        else
                            Worksheet._ViewOptions.orientation = WorksheetOrientation.Portrait;
                    }
                }
            }
            //The end page settings

            //Page Breaks
            rows = workbookXmlDocument.GetElementsByTagName("rowBreaks");
            // Only the first rowBreaks element and the first colBreaks element are used.
            if (rows.Count > 0)
                Worksheet._HorizontalPageBreaks = new HorizontalPageBreakCollection(rows[0]);

            rows = workbookXmlDocument.GetElementsByTagName("colBreaks");
            if (rows.Count > 0)
                Worksheet._VerticalPageBreaks = new VerticalPageBreakCollection(rows[0]);
            //The end page Breaks

            //Comments
            List<Relationship> sheetRelations = WorksheetPart.GetRelationshipList();
            // Only the first relationship of the comments type is followed. Its part is kept on
            // the worksheet as raw bytes.
            for (int relationshipID = 0; relationshipID < sheetRelations.Count; relationshipID++)
            {
                if (sheetRelations[relationshipID].RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments")
                {
                    ReadCommentsXmlDocument(Worksheet, sheetRelations[relationshipID]);
                    break;
                }
            }
            //The end comments

            //Scheme
            rows = workbookXmlDocument.GetElementsByTagName("legacyDrawing");
            // Only the first legacyDrawing element is followed, and its VML part is kept as raw
            // bytes.
            if (rows.Count > 0)
                ReadVmlDocument(Worksheet, rows[0], WorksheetPart);
            //The end scheme
            
            //Progressbar update.
            OnProgress(sheetPercent * 0.15f);
        }

        /// <summary>
        /// Builds the part path from the relationship's source and target. It keeps every source
        /// segment except the leading empty one and the last two, then every target segment except
        /// the first. Source "/xl/worksheets/sheet1.xml" yields "/xl", and target
        /// "../comments1.xml" adds "/comments1.xml", giving "/xl/comments1.xml".
        /// </summary>
        private void ReadCommentsXmlDocument(ExcelWorksheet worksheet, Relationship relationship)
        {
            string sourceUri = relationship.SourceUri.OriginalString;
            string[] sourceUriSplited = sourceUri.Split('/', '\\');

             string UriDoc = "";
             for (int i = 1; i < sourceUriSplited.Length - 2; i++)
                UriDoc += "/" + sourceUriSplited[i];

            string targetUri = relationship.TargetUri.OriginalString;
            sourceUriSplited = targetUri.Split('/', '\\');

            for (int i = 1; i < sourceUriSplited.Length; i++)
                UriDoc += "/" + sourceUriSplited[i];

            worksheet.commentsBuffer = relationship.Package.GetPart(new Uri(UriDoc, UriKind.Relative)).PartData;           
        }

        /// <summary>
        /// Uses the same path construction as for comments, applied to the legacyDrawing's r:id
        /// relationship. Source "/xl/worksheets/sheet1.xml" and target
        /// "../drawings/vmlDrawing1.vml" give "/xl/drawings/vmlDrawing1.vml". Only the first r:id
        /// attribute is used.
        /// </summary>
        private void ReadVmlDocument(ExcelWorksheet worksheet, XmlNode legacyDrawing, PackagePart worksheetPart)
        {
            foreach (XmlAttribute attribute in legacyDrawing.Attributes)
            {
                if (attribute.Name == "r:id")
                {
                    Relationship relationship = worksheetPart.GetRelationship(attribute.Value);
                    string sourceUri = relationship.SourceUri.OriginalString;
                    string[] sourceUriSplited = sourceUri.Split('/', '\\');

                    string UriDoc = "";
                    for (int i = 1; i < sourceUriSplited.Length - 2; i++)
                        UriDoc += "/" + sourceUriSplited[i];

                    string targetUri = relationship.TargetUri.OriginalString;
                    sourceUriSplited = targetUri.Split('/', '\\');

                    for (int i = 1; i < sourceUriSplited.Length; i++)
                        UriDoc += "/" + sourceUriSplited[i];

                    worksheet.vmlBuffer = relationship.Package.GetPart(new Uri(UriDoc,UriKind.Relative)).PartData;  
                    break;
                }               
            }
        }

        #endregion //XLSX Reading

        #region Methods. CSV Importing

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The csv-file path.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(string fileName)
        {
            // The defaults are ';' as the delimiter and Encoding.Default for the text. Every
            // shorter overload passes these on.
            return ReadCSV(fileName, ';', System.Text.Encoding.Default);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The csv-file path.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(string fileName, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(fileName, ';', System.Text.Encoding.Default, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The csv-file path.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(string fileName, char csvDelimeter, System.Text.Encoding characterEncoding)
        {
            // A name that looks like a URL is downloaded in full first. Any other name must be an
            // existing file.
            if (CheckFileNameIsURL(fileName))
                return ReadCSV(new Uri(fileName), csvDelimeter, characterEncoding);

            if (CheckPathOfFileName(fileName))
                return ReadCSV(CreateFileStream(fileName), csvDelimeter, characterEncoding);

            return null;
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="fileName">The csv-file path.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(string fileName, char csvDelimeter, System.Text.Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            if (CheckFileNameIsURL(fileName))
                return ReadCSV(new Uri(fileName), csvDelimeter, characterEncoding, readingProgressHandler);

            if (CheckPathOfFileName(fileName))
                return ReadCSV(CreateFileStream(fileName), csvDelimeter, characterEncoding, readingProgressHandler);

            return null;
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="csvUrlAddress">The csv-file URL-address.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress)
        {
            return ReadCSV(csvUrlAddress, ';', System.Text.Encoding.Default);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="csvUrlAddress">The csv-file URL-address.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(csvUrlAddress, ';', System.Text.Encoding.Default, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="csvUrlAddress">The csv-file URL-address.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, char csvDelimeter, System.Text.Encoding characterEncoding)
        {
            return ReadCSV(CreateURLStream(csvUrlAddress), csvDelimeter, characterEncoding);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="csvUrlAddress">The csv-file URL-address.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, char csvDelimeter, System.Text.Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(CreateURLStream(csvUrlAddress), csvDelimeter, characterEncoding, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="csvStream">The csv-file stream.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Stream csvStream)
        {
            return ReadCSV(csvStream, ';', System.Text.Encoding.Default);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="csvStream">The csv-file stream.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Stream csvStream, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(csvStream, ';', System.Text.Encoding.Default, readingProgressHandler);
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="CsvStream">The csv-file stream.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Stream CsvStream, char csvDelimeter, System.Text.Encoding characterEncoding)
        {
            // The delimiter and encoding are stored in Options before reading, because
            // ReadCSVStream takes both from Options rather than from its parameters. WriteCSV
            // later uses them as well.
            ExcelWorkbook excelWorkbook = new ExcelWorkbook();
            excelWorkbook.Options.CsvDelimiter = csvDelimeter;
            excelWorkbook.Options.CsvCharacterEncoding = characterEncoding;
            excelWorkbook.ReadCSVStream(CsvStream, csvDelimeter, characterEncoding);

            return excelWorkbook;
        }

        /// <summary>
        /// Reads the data from csv(comma-separated values) file and creates object which provides fast access to the desired cell.
        /// </summary>
        /// <param name="CsvStream">The csv-file stream.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        /// <param name="readingProgressHandler">This event handler calls when the percent of excel-file reading is raising.</param>
        /// <returns>Created object instance.</returns>
        public static ExcelWorkbook ReadCSV(Stream CsvStream, char csvDelimeter, System.Text.Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            ExcelWorkbook excelWorkbook = new ExcelWorkbook();
            excelWorkbook.Options.CsvDelimiter = csvDelimeter;
            excelWorkbook.Options.CsvCharacterEncoding = characterEncoding;
            // The handler is attached to the private delegate only for the read and removed
            // afterwards.
            excelWorkbook.progressEventHandler += readingProgressHandler;
            excelWorkbook.ReadCSVStream(CsvStream, csvDelimeter, characterEncoding);
            excelWorkbook.progressEventHandler -= readingProgressHandler;

            return excelWorkbook;
        }

        /// <summary>
        /// Reads the stream of csv(comma-separated values) file and fills the dataset.
        /// </summary>
        /// <param name="CsvStream">The csv-file stream.</param>
        /// <param name="csvDelimeter">Delimiter for csv-file.</param>
        /// <param name="characterEncoding">Encoding type of csv-file.</param>
        private void ReadCSVStream(Stream CsvStream, char csvDelimeter, System.Text.Encoding characterEncoding)
        {
            //Creates new worksheet.
            ExcelWorksheet Worksheet = Worksheets.Add("Sheet1");
            //Конвертируем данные в double
            System.Globalization.NumberStyles digitType = System.Globalization.NumberStyles.Any;
            // Numbers are parsed with NumberStyles.Any in the current culture, so thousands
            // separators, currency symbols, exponents and parentheses are accepted. In a culture
            // that uses a comma as the decimal separator, "1,5" becomes 1.5.
            System.Globalization.CultureInfo digitCulture = System.Globalization.CultureInfo.CurrentCulture;

            string CsvInputString;
            List<string> CsvSplitedString;
            // Widest row seen so far, counted in fields. A line with more than 16383 fields
            // throws.
            int maxIndexOfColumn = 0;
            int rowIndex = 0;

            //Reads the data from the file.
            StreamReader fileCsv = new StreamReader(CsvStream, Options.CsvCharacterEncoding);

            // Each pass creates a row and then reads one logical line for it. ReadLine may join
            // several physical lines to make that logical line.
            while (!fileCsv.EndOfStream)
            {
                //Creates a new line.
                Worksheet.Rows.Add(new ExcelRow(rowIndex, Worksheet));

                CsvInputString = ReadLine(fileCsv, false);  // читаем линию из файла CSV
                CsvSplitedString = SplitString(CsvInputString, Options.CsvDelimiter); // обработка линии из файла CSV: разбиваем на разделители     

                //Max count cells in a row.
                if (maxIndexOfColumn < CsvSplitedString.Count)
                    maxIndexOfColumn = CsvSplitedString.Count;

                //With a length of more than 16383, it is not possible to set the correct style; it just simply does not save. Therefore creates an exception.
                if (maxIndexOfColumn > 16383)
                    throw new Exception("Error file structure. The count of row cells is over then 16383");

                //Fills the line on the table from the file. 
                for (int ColInd = 0; ColInd < CsvSplitedString.Count; ColInd++)
                {
                    // Every field gets a cell, and an empty field becomes a Blank cell. The cell's
                    // address uses the running row index and the field's position in the line.
                    BasicExcelCell cell = new BasicExcelCell(Worksheet);
                    cell.CellIndex = new ExcelCellAddress(rowIndex, ColInd, Worksheet.WorksheetNumber);

                    //Conversion of csv-cell value.
                    if (CsvSplitedString[ColInd].Length > 0)
                    {
                        //TryParse excludes an expensive exception that occurs if the value of the cell is text.
                        double doubleCellValue;
                        // Text that parses as a double becomes a Number cell. Anything else is
                        // stored as text; text containing a line break, which comes from a quoted
                        // multi-line field, also gets WrapText.
                        if (double.TryParse(CsvSplitedString[ColInd], digitType, digitCulture, out doubleCellValue))
                        {
                            cell.CellType = TypeOfCells.Number;
                            cell._Value = doubleCellValue;                          
                        }
                        else
                        {
                            if (CsvSplitedString[ColInd].Contains("\n") || CsvSplitedString[ColInd].Contains("\r"))                            
                                cell.Style.WrapText = true;                            

                            cell.CellType = TypeOfCells.LabelSST;
                            cell._Value = CsvSplitedString[ColInd];                       
                        }
                    }
                    else
                        cell.CellType = TypeOfCells.Blank;

                    Worksheet.Rows[rowIndex][ColInd] = cell;
                }

                rowIndex++;

                // Progress is the line's character count as a share of the stream's length in
                // bytes. For example, a 50-character line in a 1000-byte stream adds 5%.
                OnProgress(((float)CsvInputString.Length / CsvStream.Length) * 100f);

                // Reading stops after 64 rows. The remaining progress is reported and progressing
                // is pinned at 100, so the final top-up below is skipped.
                if (rowIndex >= 64)
                {
                    OnProgress(100f - progressing);
                    progressing = 100f;
                    break;
                }

                if (rowIndex > 1048575)
                    throw new Exception("Error file structure. The count of row is over then 1048575");

            }

            fileCsv.Close();

            // If the input ended before 64 rows, the remaining share is reported here so the total
            // reaches 100.
            if (progressing < 100f)
                OnProgress(100f - progressing);
        }

        /// <summary>
        /// Splits the string when the csv delimiter is met.
        /// </summary>
        /// <param name="InputString">A csv-string</param>
        /// <param name="Delimeter">Csv-file delimiter.</param>
        /// <returns>A split string.</returns>
        private List<string> SplitString(string InputString, char Delimeter)
        {
            // Each double quote toggles the in-quotes flag, and a delimiter ends a field only
            // outside quotes. All double quotes are then removed from the field. With ';', the
            // line a;"b;c";d gives a, b;c and d, and a doubled quote vanishes instead of becoming
            // one quote. The text after the last delimiter is always added, so an empty line
            // yields one empty field.
            List<string> fields = new List<string>();

            string field;
            bool indissolubleFlag = false;
            int startIndex = 0;

            for (int i = 0; i < InputString.Length; i++)
            {
                if (InputString[i] == '\"')                
                    indissolubleFlag = !indissolubleFlag;                

                if (InputString[i] == Delimeter)
                {
                    if (!indissolubleFlag)
                    {
                        field = InputString.Substring(startIndex, i - startIndex);
                        field = field.Replace("\"", "");
                        fields.Add(field);
                        startIndex = i + 1;
                    }
                }
            }

            fields.Add(InputString.Substring(startIndex, InputString.Length - startIndex).Replace("\"", ""));

            return fields;
        }

        /// <summary>
        /// Reads a line from csv. Defines the presence of a combined text.
        /// </summary>
        /// <param name="reader">A instance of data stream.</param>
        /// <param name="indissolubleFlag">The character indicates the presense of combined text.</param>
        /// <returns>A csv-string.</returns>
        private string ReadLine(StreamReader reader, bool indissolubleFlag)
        {
            // Counts the double quotes on the line, continuing from the flag passed in. An odd
            // total means a quoted field is still open, so a line feed and the next physical line
            // are appended by a recursive call. The lines a;"x and y";b become a;"x, a line feed,
            // then y";b.
            string line = reader.ReadLine();   // читаем линию из CSV файла

            for (int index = 0; index < line.Length; index++)
            {
                if (line[index] == '\"')                
                    indissolubleFlag = !indissolubleFlag;                
            }

            if (indissolubleFlag)
            {
                line += '\n';
                line += ReadLine(reader, indissolubleFlag);
            }

            return line;
        }

        #endregion //CSV Importing

        #region Methods. Calculating Formulas

        /// <summary>
        /// Recounts all formulas.
        /// </summary>
        internal void RecountFormulas()
        {
            // Visits every formula cell of every worksheet. A cell keeps its formula only if its
            // RPN refers to no missing sheet, FindConnection succeeds, and the RPN turns into text
            // that does not start with '#'. In every other case, including any exception, the RPN
            // is dropped and the stored value is assigned again through Value.
            for (int wsheetInd = 0; wsheetInd < _Worksheets.Count; wsheetInd++)
            {
                //Recounts all formulas in the worksheet.
                ExcelRow[] rows = Worksheets[wsheetInd].Rows.GetRows();
                for (int rowInd = 0; rowInd < rows.Length; rowInd++)
                {
                    BasicExcelCell[] cells = rows[rowInd].GetCells();
                    for (int cellInd = 0; cellInd < cells.Length; cellInd++)
                    {
                        if (cells[cellInd].IsFormula)
                        {
                            //Parses the rpn areas.
                            FormulaParser.ReplaceAreaNToArea(ref cells[cellInd]._RPN, rowInd, cellInd);

                            //Recounts the formula.
                            if (FormulaParser.IsRefOnMissingSpreadsheet(cells[cellInd]._RPN, Worksheets[wsheetInd]))
                            {
                                cells[cellInd]._RPN = null;
                                cells[cellInd].Value = cells[cellInd]._Value;
                                continue;
                            }

                            try
                            {
                                //Finds the connection. If there is no connection - there is an exception.
                                cells[cellInd].FindConnection();

                                // An empty result string would throw at resultStr[0], and the
                                // catch below handles that like any other failure.
                                string resultStr = FormulaParser.RPNToString(cells[cellInd]._RPN, this);
                                if (resultStr[0] == '#')
                                {
                                    cells[cellInd]._RPN = null;
                                    cells[cellInd].Value = cells[cellInd]._Value;
                                    continue;
                                }

                                //Creates the string formula.
                                cells[cellInd]._FormulaString = resultStr;

                                //Recounts formula.
                                cells[cellInd].ReCountFormula();
                            }
                            catch
                            {
                                cells[cellInd]._RPN = null;
                                cells[cellInd].Value = cells[cellInd]._Value;
                                continue;
                            }
                        }
                    }
                }
            }
        }

        #endregion //Methods

        #region Properties. ExcelWorkbook Members

        /// <summary>
        /// Gets the instance of Excel Worksheets collection.
        /// </summary>
        public ExcelWorksheetCollection Worksheets
        {
            get
            {
                return _Worksheets;
            }
        }

        /// <summary>
        /// Gets or sets the options of current worksheet.
        /// </summary>
        public WorkbookOptions Options
        {
            get
            {
                return _Options;
            }
            set
            {
                _Options = value;
            }
        }

        #endregion //Properties

        #region Methods WriteExcelFiles. ExcelWorkbook Members

        #region Methods. XLS Writing

        /// <summary>
        /// Saves the excel-2000 format file. Deletes the file with identical name.
        /// </summary>
        /// <param name="FileName">The excel-file path.</param>
        public void WriteXLS(string FileName)
        {
            // FileMode.Create overwrites an existing file. The whole XLS image is built in memory
            // first and then copied to the file.
            FileStream outStream = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
            WriteXLS().WriteTo(outStream);

            outStream.Close();
        }

        /// <summary>
        /// Saves the excel-2000 format file.
        /// </summary>
        public MemoryStream WriteXLS()
        {
            // The output compound file holds a single stream named "Workbook".
            CompoundFile excelCompoundFile = new CompoundFile();

            MemoryStream[] Streams = { WriteWorkbookStream() };
            string[] StreamNames = { "Workbook" };

            MemoryStream ms = excelCompoundFile.Save(Streams, StreamNames);
            OnProgress(100f - progressing);

            return ms;
        }

        private MemoryStream WriteWorkbookStream()
        {
            // Progress restarts at zero for each write.
            progressing = 0f;

            //Preparing.

            WorkbookWriter bookWriter;
            ExcelCellFontCollection FontTablePrepare;
            FormatCollection FormatsPrepare;
            XFCollection XFTablePrepare;
            BoundSheetCollection BoundSheetsPrepare;
            SST SstPrepare;

            // PreparingToWrite builds new output tables. As side effects on this workbook, it
            // drops rows from 64 on, appends the trial worksheet and adds print areas as defined
            // names; the last two are undone at the end of this method.
            PreparingToWrite(out FontTablePrepare, out FormatsPrepare, out XFTablePrepare, out BoundSheetsPrepare, out SstPrepare, true);

            if (defineCellNameList.Count > 0)            
                defineCellNameList.PreparingToWrite();            

            //Writtting.
            BiffEncrypter encrypter;

            MemoryStream workbookStream = new MemoryStream();

            encrypter = new BiffEncrypter();
            // With no password a plain writer is used. Otherwise CryptoWriter encrypts through the
            // encrypter, whose FILEPASS record is created from the password and written right
            // after the globals BOF.
            if (password == string.Empty)            
                bookWriter = new WorkbookWriter(workbookStream);            
            else
            {
                bookWriter = new CryptoWriter(workbookStream, encrypter);
                encrypter.CreateFilePassRecord(password);
                encrypter.InitRC4(0);
            }

            new BeginOfFile(TypeBOF.WorkbookGlobals).WriteTo(bookWriter);
            if (password != string.Empty)
                encrypter.filePass.WriteTo(bookWriter);

            // Globals records follow in a fixed order: window, date mode, code page, fonts,
            // formats, XFs, styles, external references, names, shared strings and the sheet list,
            // then EOF.
            Win1.WriteTo(bookWriter);
            DMode.WriteTo(bookWriter);
            new CodePage().WriteTo(bookWriter);
            FontTablePrepare.WriteTo(bookWriter);
            FormatsPrepare.WriteTo(bookWriter);
            XFTablePrepare.WriteTo(bookWriter);
            Styles.WriteTo(bookWriter);

            if (_3DRefs.CountOfSupBookBlock > 0)
                _3DRefs.WriteTo(bookWriter);

            if (defineCellNameList.Count > 0)            
                defineCellNameList.WriteTo(bookWriter);     
           
            SstPrepare.WriteTo(bookWriter);
            BoundSheetsPrepare.WriteTo(bookWriter);

            //writes the metadata end of file.
            new EndOfFile().WriteTo(bookWriter);

            #region //Writes the individual sheet.

            int rowCounter;
            long firstRowDtPos, posDBCell;
            DBCell dbCell;
            ExcelRow[] rows;
            BasicExcelCell cell;
            ExcelWorksheet _sheet;
            // The sheets share 60% of the progress. 5% of each share is reported after the sheet's
            // header records, and the rest is spread over its row blocks.
            float distance = 60f / Worksheets.Count;

            for (int i = 0; i < Worksheets.Count; i++)
            {
                rowCounter = 0;

                _sheet = Worksheets[i];
                // The current stream length, where this sheet's BOF is about to be written, is
                // passed to the sheet's BOUNDSHEET entry.
                BoundSheetsPrepare[i].WriteBOfPos(bookWriter, (int)bookWriter.BaseStream.Length);

                new BeginOfFile(TypeBOF.Worksheet).WriteTo(bookWriter);

                _sheet.Index.WriteTo(bookWriter);
                _sheet.ColumnWidths.WriteTo(bookWriter);
                _sheet.Dimension.WriteTo(bookWriter);

                //Writes note at worksheet.
                if (_sheet.note.Count > 0)
                {
                    for (int ind = 0; ind < _sheet.note.Count; ind++)
                        _sheet.note[ind].WriteTo(bookWriter);
                }

                new Setup(_sheet._ViewOptions.orientation).WriteTo(bookWriter);

                if (_sheet._ProtectedSheet.IsProtected)                
                    _sheet._ProtectedSheet.WriteTo(bookWriter);                

                new Window2(_sheet).WriteTo(bookWriter);

                if (_sheet._ViewOptions.Panes.IsFrozenPane)                
                    _sheet._ViewOptions.Panes.WriteTo(bookWriter);                

                if (_sheet.VerticalPageBreaks.Count > 0)                
                    _sheet.VerticalPageBreaks.WriteTo(bookWriter);               

                if (_sheet.HorizontalPageBreaks.Count > 0)                
                    _sheet.HorizontalPageBreaks.WriteTo(bookWriter);                

                if (_sheet.Header.HasHeaderFooter)                
                    _sheet.Header.WriteTo(bookWriter);               

                if (_sheet.Footer.HasHeaderFooter)                
                    _sheet.Footer.WriteTo(bookWriter);               

                OnProgress(distance * 0.05f);

                //Writes data in xls-file.
                if (_sheet.DBCells.Count > 0)
                {
                    float distanceOnParagraph = (distance - distance * 0.05f) / _sheet.DBCells.Count;
                    rows = _sheet.Rows.GetRows();

                    for (int DBInd = 0; DBInd < _sheet.DBCells.Count; DBInd++)
                    {
                        dbCell = _sheet.DBCells[DBInd];
                        // Each row block is written as its ROW records, then the cells of those
                        // rows, then its DBCELL record. ArrayOffsets[k] is the distance in bytes
                        // from the previous reference point to where row k's cells start. The
                        // first reference point is 0x14 bytes past the block's first ROW record;
                        // each later one is where the previous row's cells started.
                        firstRowDtPos = bookWriter.BaseStream.Position;
                        posDBCell = firstRowDtPos + 0x14;

                        int rowsInBlock = dbCell.ArrayOffsets.Length;

                        // rowCounter is shared by both loops. The first loop writes ROW records
                        // without advancing it; the second advances it while writing cells, so the
                        // next block starts after these rows.
                        for (int rowItter = rowCounter; rowItter < rowCounter + rowsInBlock; rowItter++)
                            rows[rowItter].WriteTo(bookWriter);

                        for (int rowItter = 0; rowItter < rowsInBlock; rowItter++)
                        {
                            dbCell.ArrayOffsets[rowItter] = (short)(bookWriter.BaseStream.Position - posDBCell);
                            posDBCell = bookWriter.BaseStream.Position;

                            BasicExcelCell[] cells = rows[rowCounter++].GetCells();
                            for (int Cind = 0, c = cells.Length; Cind < c; Cind++)
                            {
                                cell = cells[Cind];

                                // A cell is written only if it has a non-default style or a value.
                                // Empty cells with the default style produce no record.
                                if (!cell.Style.IsDefaultStyle || cell.IsEmpty == false)                                
                                    cell.WriteTo(bookWriter);
                            }
                        }

                        // FirstRowOffset is the distance from the block's first ROW record to the
                        // DBCELL record that is about to be written.
                        dbCell.FirstRowOffset = (int)(bookWriter.BaseStream.Position - firstRowDtPos);
                        bookWriter.WritePended((int)bookWriter.BaseStream.Position);
                        Worksheets[i].DBCells[DBInd].WriteTo(bookWriter);

                        OnProgress(distanceOnParagraph);
                    }
                }
                else
                    OnProgress(distance - distance * 0.05f);

                if (Worksheets[i].MergeredCells.Count > 0)                
                    Worksheets[i].MergeredCells.WriteTo(bookWriter);                            

                new EndOfFile().WriteTo(bookWriter);

                #endregion //Writes the individual sheet
            }

            //Correction of length file.
            if (workbookStream.Length % 0x0200 != 0)
            {
                // Pads the stream to the next multiple of 0x200 bytes, and then to at least 4096
                // bytes. 5000 bytes become 5120; 1000 bytes become 1024 and then 4096.
                int length = (int)workbookStream.Length / 0x200;
                workbookStream.SetLength(0x200 * (length + 1));
            }

            if (workbookStream.Length < 4096)
                workbookStream.SetLength(4096);

            // The stream is rewound so the compound-file writer reads it from the start.
            workbookStream.Position = 0;

            //Removes the trial worksheet and the print area defined names.
            _Worksheets.Remove(_Worksheets.Count - 1);
            // Removing the last worksheet takes out the trial sheet that PreparingToWrite
            // appended. RemovePrintArea takes out the print-area names it added, so neither
            // accumulates across writes.
            defineCellNameList.RemovePrintArea();

            //Returns the generated stream.
            return workbookStream;
        }
                
        #endregion //Microsoft Excel. XLS Writting

        #region Methods. XLSX Writing

        /// <summary>
        /// Saves the excel-2007 format file. Deletes the file with identical name.
        /// </summary>
        /// <param name="FileName">The excel-file path.</param>
        public void WriteXLSX(string FileName)
        {
            // Overwrites any existing file. The package is built fully in memory before being
            // copied out.
            FileStream outStream = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);

            MemoryStream packageStream = CreatePackageStream();
            packageStream.WriteTo(outStream);

            outStream.Close();
        }

        /// <summary>
        /// Returns excel-2007 format stream.
        /// </summary>
        public MemoryStream WriteXLSX()
        {
            return CreatePackageStream();
        }

        private MemoryStream CreatePackageStream()
        {
            //Writing the specific OPC.
            
            progressing = 0f;

            //Content Types.
            ExcelCellFontCollection FontTablePrepare;
            FormatCollection FormatsPrepare;
            XFCollection XFTablePrepare;
            BoundSheetCollection BoundSheetsPrepare;
            SST Sst;

            // With IsXls false, PreparingToWrite starts the output with a single default font and
            // the XF at position 15, and collects hyperlink cells for the sheet parts.
            PreparingToWrite(out FontTablePrepare, out FormatsPrepare, out XFTablePrepare, out BoundSheetsPrepare, out Sst, false);

            MemoryStream fs = new MemoryStream();
            Package package = new Package(fs);

            //Creates the main part of the package.
            Uri Wbook = new Uri("/xl/workbook.xml", UriKind.Relative);
            // Parts are created in this order: shared strings, styles, then the workbook part,
            // which also creates one part per worksheet. The relationships from the workbook to
            // the shared strings and styles parts are added only after the workbook part exists,
            // since they are attached to that part.
            Sst.CreateSSTPart(package, Wbook, Options.GetCompressionXLSX());

            //Creates the style part of the package.
            CreateXmlStyleDocument(package, Wbook, FontTablePrepare, FormatsPrepare, XFTablePrepare);

            //Creates the workbook part of package.
            CreateWorkbookPart(BoundSheetsPrepare, package);

            //Creates relationship between all the parts.
            Uri SharedStringsPart = new Uri("sharedStrings.xml", UriKind.Relative);
            package.GetPart(Wbook).CreateRelationship(SharedStringsPart, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");

            //Creates relationship for styles.
            Uri stylesPartUri = new Uri("styles.xml", UriKind.Relative);
            package.GetPart(Wbook).CreateRelationship(stylesPartUri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");

            //Saves the package.
            package.Save();
            // Rewound after Save, so the stream can be returned or encrypted from its start.
            fs.Position = 0;
            //End of writing the specific OPC.

            _Worksheets.Remove(_Worksheets.Count - 1);

            // Once the trial sheet has been removed again, a non-empty password replaces the
            // package with an encrypted compound file.
            if (password != String.Empty)
                fs = EncryptPackageStream(fs);

            OnProgress(100f - progressing);
            return fs;
        }

        /// <summary>
        /// The encrypted package and the encryption info become the two streams "EncryptedPackage"
        /// and "EncryptionInfo" of a new compound file. These are the names ReadXLSX looks up when
        /// it is given a password.
        /// </summary>
        private MemoryStream EncryptPackageStream(Stream packageStream)
        {
            PackageEncrypter packageEncrypter = new PackageEncrypter(packageStream);

            MemoryStream[] streamsOutput = new MemoryStream[2];
            streamsOutput[0] = packageEncrypter.Encrypt(password);
            streamsOutput[1] = packageEncrypter.encryptionInfo.GetStream();

            string[] streamOutputNames = { "EncryptedPackage", "EncryptionInfo" };

            CompoundFile excelCompoundFile = new CompoundFile();
            return excelCompoundFile.Save(streamsOutput, streamOutputNames);
        }

        internal void CreateWorkbookPart(BoundSheetCollection BoundSheets, Package package)
        {
            Uri WorkbookPartURI = new Uri("/xl/workbook.xml", UriKind.Relative);
            PackagePart packagePartWorkbook = package.CreatePart(WorkbookPartURI, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");

            //Creates the workbook part data.
            MemoryStream stream = new MemoryStream();
            // The workbook XML is assembled as text. Sheet names and defined names go through
            // XmlValidateString before they are embedded.
            StreamWriter oStreamWriter = new StreamWriter(stream, System.Text.Encoding.UTF8);

            oStreamWriter.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?> <workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">");

            //writes the worksheets in the workbook.
            oStreamWriter.Write("<sheets>");

            Relationship relationship;
            // The per-sheet progress share is computed with integer division, so 45 / 4 gives 11
            // for four sheets.
            float distance = 45 / _Worksheets.Count;

            // write the worksheet data
            for (int index = 0; index < _Worksheets.Count; index++)
            {
                // Each worksheet part is created before its sheet element is written, because the
                // element needs the relationship id that the part creation returns. sheetId is the
                // sheet's position counted from 1.
                relationship = Worksheets[index].CreateWorksheetPart(package, WorkbookPartURI, Options.GetCompressionXLSX(), distance);

                oStreamWriter.Write("<sheet name=\"" + XmlValidateString(_Worksheets[index].Name) + "\" ");
                oStreamWriter.Write("sheetId=\"" + (index + 1).ToString() + "\" ");

                // Only the hidden state is written, so a sheet read as veryHidden is written back
                // as hidden.
                if (_Worksheets[index].ViewOptions.isHidden == true)
                    oStreamWriter.Write("state=\"hidden\" ");

                oStreamWriter.Write("r:id=\"" + relationship.Id + "\" />");
            }

            oStreamWriter.Write("</sheets>");

            //Writes data for print area of worksheets.
            CellName cellName;

            if (defineCellNameList.Count > 0)
            {
                // PreparingToWrite is called on the name list before the names are written.
                // GetCellName then takes positions starting at 1.
                defineCellNameList.PreparingToWrite();

                oStreamWriter.Write("<definedNames>");
                for (int dCellInd = 0; dCellInd < defineCellNameList.Count; dCellInd++)
                {
                    cellName = defineCellNameList.GetCellName(dCellInd + 1);
                    // A print-area name is written as "_xlnm.Print_Area", with localSheetId set to
                    // the first sheet of its extern-sheet entry. Other names are written without a
                    // sheet scope. The body is the area text GetAreaString builds from the quoted,
                    // escaped name of the top-left cell's sheet.
                    if (cellName.name == "Print_Area")
                        oStreamWriter.Write("<definedName name=\"_xlnm.Print_Area\" localSheetId=\"" + _3DRefs.GetExternSheet(cellName.externSheetInd).IndFirstSheet.ToString() + "\">");
                    else
                        oStreamWriter.Write("<definedName name=\"" + XmlValidateString(cellName.name) + "\">");

                    oStreamWriter.Write(cellName.GetAreaString(XmlValidateString("'" + _Worksheets[cellName.topLeft.WsheetIndex].Name + "'")));
                    oStreamWriter.Write("</definedName>");
                }

                oStreamWriter.Write("</definedNames>");
            }
            //end of writing.

            oStreamWriter.Write("</workbook>");

            // The print-area names that PreparingToWrite added are removed once they have been
            // written.
            defineCellNameList.RemovePrintArea();

            // Flush is needed before ToArray; otherwise text still held in the StreamWriter buffer
            // would be missing from the part.
            oStreamWriter.Flush();
            //End of workbook part data creation.

            //Writes the data into the part.
            packagePartWorkbook.PartData = stream.ToArray();
            stream.Dispose();
            stream.Close();

            package.CreateRelationship(WorkbookPartURI, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
        }

        /// <summary>
        /// Writes the styles part, with elements in the order the SpreadsheetML stylesheet schema
        /// requires: numFmts, fonts, fills, borders, cellStyleXfs, cellXfs. Fills and borders are
        /// derived from the XF list, and a single default cellStyleXfs entry is written. The
        /// progress calls here add 10% in all.
        /// </summary>
        private void CreateXmlStyleDocument(Package package, Uri WBookUri, ExcelCellFontCollection FontList, FormatCollection FormatList, XFCollection XfList)
        {
            //Creates the style part.
            Uri StylePartUri = new Uri("/xl/styles.xml", UriKind.Relative);
            PackagePart packagePartStyle = package.CreatePart(StylePartUri, "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml");

            MemoryStream stream = new MemoryStream();
            StreamWriter oStreamWriter = new StreamWriter(stream, System.Text.Encoding.UTF8);

            oStreamWriter.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
            oStreamWriter.Write("<styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">");

            //Writes the formats.
            if (!FormatList.IsOnlyBasicFormat)            
                oStreamWriter.Write(FormatList.CreateTagNumFmts());            

            //Writes the fonts.
            oStreamWriter.Write("<fonts count=\"" + FontList.Count.ToString() + "\">");

            // Fonts are written in the order of FontList.Keys, after a count attribute taken from
            // FontList.Count.
            short[] FontKeys = FontList.Keys;
            
            for (int index = 0; index < FontKeys.Length; index++)
                oStreamWriter.Write(FontList[FontKeys[index]].CreateTagFont());

            oStreamWriter.Write("</fonts>");
            OnProgress(1f);

            //Writes the fills.
            XmlFillCollection FillList = new XmlFillCollection(XfList);

            oStreamWriter.Write("<fills count=\"" + FillList.Count.ToString() + "\">");

            for (int index = 0; index < FillList.Count; index++)
                oStreamWriter.Write(FillList[index].CreateFillTag());

            oStreamWriter.Write("</fills>");
            OnProgress(1f);

            //Writes the borders.
            XmlBorderCollection BorderList = new XmlBorderCollection(XfList);

            oStreamWriter.Write("<borders count=\"" + BorderList.Count.ToString() + "\">");

            for (int index = 0; index < BorderList.Count; index++)
                oStreamWriter.Write(BorderList[index].CreateTagBorder());

            oStreamWriter.Write("</borders>");
            OnProgress(1f);

            //Writes the cellStyleXfs.
            oStreamWriter.Write("<cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" /></cellStyleXfs>");

            //Writes the cellXfs.
            oStreamWriter.Write("<cellXfs count=\"" + XfList.Count.ToString() + "\">");

            for (int index = 0; index < XfList.Count; index++)
                oStreamWriter.Write(XfList[index].CreateTagXf());

            oStreamWriter.Write("</cellXfs></styleSheet>");

            oStreamWriter.Flush();
            //End.

            packagePartStyle.PartData = stream.ToArray();

            stream.Dispose();
            stream.Close();

            OnProgress(7f);
        }

        /// <summary>
        /// Escapes '&amp;' first, so the entities added afterwards are not escaped a second time.
        /// A&amp;B "x" &lt;y&gt; becomes A&amp;amp;B &amp;quot;x&amp;quot; &amp;lt;y&amp;gt;.
        /// Apostrophes are left unchanged; the results are used in double-quoted attributes and in
        /// element text.
        /// </summary>
        private string XmlValidateString(string inputString)
        {
            string outStr = inputString.Replace("&", "&amp;");
            outStr = outStr.Replace("\"", "&quot;");
            outStr = outStr.Replace("<", "&lt;");
            outStr = outStr.Replace(">", "&gt;");
            return outStr;
        }

        #endregion //XLSX Writing

        #region Methods. CSV Exporting

        /// <summary>
        /// Saves the comma-separated-values format file.
        /// </summary>
        /// <param name="FileName">The csv-file path.</param>
        public void WriteCSV(string FileName)
        {
            // FileMode.Create overwrites any existing file.
            FileStream outStream = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);

            WriteCSV(outStream);

            outStream.Flush();
            outStream.Close();
        }

        /// <summary>
        /// Saves the Comma-Separated-Values format file.
        /// </summary>
        public MemoryStream WriteCSV()
        {
            // The stream is rewound before it is returned, so the caller reads the CSV from the
            // start.
            MemoryStream stream = new MemoryStream();

            WriteCSV(stream);

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Exports only the first worksheet, taking rows by index from 0 up to its row count.
        /// </summary>
        private void WriteCSV(Stream csvStream)
        {
            object cellValue;
            // BinaryWriter.Write(char) and Write(char[]) emit only the encoded characters, without
            // the length prefix that Write(string) would add; that is why the buffer is written as
            // a char array. The writer is not closed, so the caller's stream stays open.
            BinaryWriter writer = new BinaryWriter(csvStream, Options.CsvCharacterEncoding);
            string StringBuffer = "";

            int rowCount = _Worksheets[0]._Rows.Count;
            int LastCellIndex;
            // With more than 10 rows, 98% is divided by the number of whole tens of rows, so 250
            // rows give 98 / 25 = 3.92. That step is reported once for every cell visited in each
            // tenth row.
            float percentDynamic = 98f;
            if (rowCount > 10)
                percentDynamic = 98f / (rowCount / 10);

            for (int i = 0; i < rowCount; i++)
            {
                // An empty row is written as a bare line feed.
                if (_Worksheets[0]._Rows[i].IsEmpty)
                {
                    writer.Write('\n');
                    continue;
                }

                LastCellIndex = _Worksheets[0]._Rows[i].LastCellIndex;
                // LastCellIndex is used as an exclusive bound, and a delimiter follows every cell
                // except the last. A value containing the delimiter or a line feed is wrapped in
                // double quotes. With values 1, a;b and null and ';' as delimiter, the line is
                // 1;"a;b"; followed by a line feed.
                for (int j = 0; j < LastCellIndex; j++)
                {
                    cellValue = _Worksheets[0]._Rows[i][j].Value;
                   
                    if (cellValue != null)
                    {
                        if ((cellValue.ToString().Contains(_Options.CsvDelimiter.ToString())) || (cellValue.ToString().Contains("\n")))
                            StringBuffer += "\"" + cellValue.ToString() + "\"";                        
                        else                        
                            StringBuffer += cellValue.ToString();                        
                        
                        if (j < LastCellIndex - 1)
                            StringBuffer += _Options.CsvDelimiter;
                    }
                    else if (j < LastCellIndex - 1)                    
                        StringBuffer += _Options.CsvDelimiter;
                   
                    if ((i + 1) % 10 == 0)
                        OnProgress(percentDynamic);
                }

                writer.Write(StringBuffer.ToCharArray());
                writer.Write('\n');
                StringBuffer = "";
            }

            // Brings progress up to 100.
            OnProgress(100f - progressing);
        }

        #endregion //CSV Exporting

        #region Methods. Preparing for Writing

        /// <summary>
        /// Prepares the data for output.
        /// </summary>
        /// <param name="NewFontTable">This function returns a prepared ExcelCellFontCollection instance.</param>
        /// <param name="NewFormats">This function returns a prepared FormatCollection instance.</param>
        /// <param name="NewXFTable">This function returns a prepared XFCollection instance.</param>
        /// <param name="NewBoundSheets">This function returns a prepared BoundSheetCollection instance.</param>
        /// <param name="NewSST">This function returns a prepared SST instance.</param>
        /// <param name="IsXls">If IsXls is ture, it's xls-file, else it's xlsx-file.</param>
        private void PreparingToWrite(
            out ExcelCellFontCollection NewFontTable,
            out FormatCollection NewFormats,
            out XFCollection NewXFTable,
            out BoundSheetCollection NewBoundSheets,
            out SST NewSST,
            bool IsXls)
        {
            // New output tables are created on every call, so repeated writes do not pick up
            // entries from earlier ones.
            NewFontTable = new ExcelCellFontCollection();
            NewFormats = new FormatCollection();
            NewXFTable = new XFCollection();
            NewBoundSheets = new BoundSheetCollection();
            NewSST = new SST(this);

            int[] counts;
            // Plain string cells are converted with the current culture, so a number stored in a
            // text cell is written in that culture's format.
            System.Globalization.CultureInfo digitCulture = System.Globalization.CultureInfo.CurrentCulture;

            //Removes unnecessary records.
            for (int i = 3; i < Worksheets.Count; i++)            
                Worksheets.Remove(i);            

            for (int wsheetInd = 0; wsheetInd < Worksheets.Count; wsheetInd++)
            {
                // removes the rows which not included in export
                ExcelRow[] rows = Worksheets[wsheetInd].Rows.GetRows();
                // Rows with index 64 or higher are removed from the workbook itself, not only from
                // the output.
                for (int rowInd = 0; rowInd < rows.Length; rowInd++)                
                    if (rows[rowInd].RowIndex >= 64)
                        Worksheets[wsheetInd].Rows.FastRemoveRow(rows[rowInd].RowIndex);               
            }
    
            // The trial worksheet is appended after the rows are trimmed. It becomes the last
            // sheet and gets a BOUNDSHEET entry like the others, and the writers remove it again
            // when they are done.
            CreateTrialSpreedsheet();

            //Adds the worksheets.
            for (int Ind = 0; Ind < Worksheets.Count; Ind++)            
                NewBoundSheets.AddBoundSheet(new BoundSheet(Worksheets[Ind]));
            //End.

            //Adds the fonts.
            if (IsXls)
            {
                // For XLS every font is copied by key. XLSX output starts from one default Calibri
                // 11 font in the window-text color, and further fonts are added as styles are
                // registered.
                short[] FontPreparedKeys = Fonts.Keys;
                for (int NewInd = 0; NewInd < FontPreparedKeys.Length; NewInd++)                
                    NewFontTable.AddFont(Fonts[FontPreparedKeys[NewInd]], false);
            }
            else            
               NewFontTable.AddFont(new ExcelCellFont("Calibri", 11, ColorPalette.KnownColor_WindowText), false);                           

            //Adds the formats that are used in the file. Information is obtained from the chart which stores the file parameters.
            short[] NewFormatsKeys = Formats.Keys;
            // All number formats are copied in key order, for both output formats.
            for (int Ind = 0; Ind < NewFormatsKeys.Length; Ind++)            
                NewFormats.AddFormat(Formats[NewFormatsKeys[Ind]]);
            //End.

            //Adds the cell records.
            if (IsXls)
            {
                // XLS copies the whole XF table in order. XLSX starts with only the XF at position
                // 15.
                for (int CINum = 0; CINum < XfTable.Count; CINum++)                
                    NewXFTable.AddXF(XfTable[CINum]);                            
            }
            else            
                NewXFTable.AddXF(XfTable[15]);
            
            //End.

            //END of adding basic records.
            OnProgress(1.5f);
            
            //Prepares all the scattered bits of information for writing. The process of the arrangement of all the tables - what will be collected in BIFF-file.
            float distance = 18.5f / (Worksheets.Count);

            // 18.5% of the progress is shared by the sheets. 70% of each share is reported after
            // styles and strings, and 30% after the block index.
            for (short i = 0; i < Worksheets.Count; i++)
            {
                if (!IsXls)               
                    Worksheets[i].XmlHyperlinkList = new List<XmlHyperlink>();

                //The print area is written as a defined name, which RemovePrintArea takes out again after writing.
                if (Worksheets[i]._ViewOptions.printArea.HasPrintArea)
                    defineCellNameList.Add(Worksheets[i]._ViewOptions.printArea.GetPrintArea());
                   
                //Adds the width's table records of columns.
                for (int ColInd = 0; ColInd < Worksheets[i].ColumnWidths.Count; ColInd++)                
                    CreatedStyleCollections(Worksheets[i].ColumnWidths.GetColumnDescriptor(ColInd).ColumnStyle, NewFontTable, NewFormats, NewXFTable);               
                //End.

                //Adds the records of rows and their contents.
                ExcelRow[] rows = Worksheets[i].Rows.GetRows();

                // if our cells located in the area of limit of the more new version and the older we delete that lines, where is located more new cells
                if ((IsXls) && (Worksheets[i].Rows.LastRow >= 65535))
                {
                    // For XLS, rows at index 65535 or above are removed when the sheet reaches
                    // that far.
                    for (int rowInd = 0; rowInd < rows.Length; rowInd++)
                    {
                        if (rows[rowInd].RowIndex >= 65535)
                            Worksheets[i].Rows.FastRemoveRow(rows[rowInd].RowIndex);
                    }
                }

                for (int RowInd = 0; RowInd < rows.Length; RowInd++)
                {
                    // Every row's style is registered, even for rows that are removed below. A row
                    // is kept when it has cells, a non-default style or a height other than 16;
                    // otherwise it is removed.
                    CreatedStyleCollections(rows[RowInd].Style.BasicStyle, NewFontTable, NewFormats, NewXFTable);

                    //if row not empty or format defined
                    if (!rows[RowInd].IsEmpty || !rows[RowInd].Style.IsDefaultStyle || rows[RowInd].Height != 16)
                    {                      
                        //Adds the cells that are in the row with there the style.
                        BasicExcelCell[] Cells = rows[RowInd].GetCells();

                        // if our cells located in the area of limit of the more new version and the older we  delete that cell, where is located more new cell
                        if ((IsXls) && (rows[RowInd].LastCellIndex >= 255))
                        {
                            // For XLS, cells at column index 255 or higher are removed from the
                            // row when it reaches that far.
                            for (int CellInd = 0; CellInd < Cells.Length; CellInd++)
                            {
                                if (Cells[CellInd]._CellIndex.ColumnIndex >= 255)
                                    rows[RowInd].FastRemoveCell(Cells[CellInd]._CellIndex.ColumnIndex);
                            }
                        }

                        // добавляем все ячейки и их форматирование, соединение ячеек, SST
                        for (int CellInd = 0; CellInd < Cells.Length; CellInd++)
                        {
                            // добавляем обьединение ячеек
                            if (Cells[CellInd].IsMerged)
                                Worksheets[i].MergeredCells.AddMERGEDCELLS(Cells[CellInd].MergedCells);                            
                            //End. adding merged cells
                            
                            if (!Cells[CellInd].Style.IsDefaultStyle || !Cells[CellInd].IsEmpty)
                            {
                                // Only cells with a value or a non-default style get their style
                                // registered. Registering sets their font, format and XF indices
                                // to entries in the output tables.
                                CreatedStyleCollections(Cells[CellInd].Style, NewFontTable, NewFormats, NewXFTable);

                                if (Cells[CellInd].CellType == TypeOfCells.LabelSST || Cells[CellInd].CellType == TypeOfCells.Hyperlink)
                                {
                                    // Text and hyperlink cells go into the output shared string
                                    // table. For a rich string, each run's font is added to the
                                    // output font table and its index is stored on the run before
                                    // the string is added. The returned position is stored on the
                                    // cell as IndSst.
                                    if (Cells[CellInd]._RichString.IsRichString)
                                    {
                                        for (int RSInd = 0; RSInd < Cells[CellInd]._RichString.Count; RSInd++)
                                            Cells[CellInd]._RichString.RichString[RSInd].IndFont = NewFontTable.AddFont(Cells[CellInd]._RichString.RichString[RSInd]._UsingFont, true);

                                        int SSTNumber = NewSST.AddUserStrings(Cells[CellInd]._RichString);
                                        Worksheets[i].Rows[rows[RowInd].RowIndex][Cells[CellInd].CellIndex.ColumnIndex].IndSst = SSTNumber;
                                    } 
                                    else
                                    {
                                        string line = Convert.ToString(Cells[CellInd].Value, digitCulture);
                                        int SSTNumber = NewSST.AddUserStrings(new RichTextString(line, Cells[CellInd]));
                                        Worksheets[i].Rows[rows[RowInd].RowIndex][Cells[CellInd].CellIndex.ColumnIndex].IndSst = SSTNumber;
                                    }

                                    // XLSX hyperlinks are gathered per sheet here for use by the
                                    // worksheet parts.
                                    if ((Cells[CellInd].CellType == TypeOfCells.Hyperlink) && (!IsXls))
                                        Worksheets[i].XmlHyperlinkList.Add(new XmlHyperlink(Cells[CellInd]));
                                }     
                            }
                        }
                    }
                    else                  
                        Worksheets[i].Rows.FastRemoveRow(rows[RowInd].RowIndex);                  
                }

                //progress percent
                OnProgress(distance * 0.7f);

                // Blocks from an earlier write are cleared before the new ones are built from the
                // rows that remain.
                Worksheets[i].DBCells.Clear();
                ExcelRow[] GotRows = Worksheets[i].Rows.GetRows();
              
                //Adds the table index, which is to guide Microsoft Excel about an existing line at the sheet.
                if (GotRows.Length > 0)
                {
                    // dbCount is the row span divided by 32, plus one, and rows are counted into
                    // blocks by their position in the list. 64 rows numbered 0 to 63 give (63 - 0)
                    // / 32 + 1 = 2 blocks of 32 rows each.
                    int dbCount = (Worksheets[i].Rows.LastRow - Worksheets[i].Rows.FirstRow) / 32 + 1;
                    counts = new int[dbCount];
                    for (int j = 0; j < GotRows.Length; j++)                    
                        counts[j / 32]++;                    

                    for (int j = 0; j < counts.Length; j++)                    
                        Worksheets[i].DBCells.AddDBCell(new DBCell(counts[j]));                    

                    // Index receives the first row, the last row and the block count; a sheet with
                    // no rows gets Index(0, 0, 0). Dimension is then computed from the sheet.
                    Worksheets[i].Index = new Index(Worksheets[i].Rows.FirstRow, Worksheets[i].Rows.LastRow, dbCount);
                }
                else
                    Worksheets[i].Index = new Index(0, 0, 0);

                Worksheets[i].Dimension = new Dimension(Worksheets[i]);
                //End adding of metadata records worksheet.

                OnProgress(distance * 0.3f);
            }
        }

        /// <summary>
        /// Adds all the style tables.
        /// </summary>
        /// <param name="Style">Cell style.</param>
        /// <param name="Fonts">Font table.</param>
        /// <param name="Formats">Format table.</param>
        /// <param name="XFTable">X-formats table.</param>
        private void CreatedStyleCollections(BasicExcelCellStyle Style, ExcelCellFontCollection Fonts, FormatCollection Formats, XFCollection XFTable)
        {
            // Looks up the style's number format text in the output formats. When it is missing,
            // it is added under MaxIndex + 1, for example 165 when the highest id so far is 164,
            // and that new id becomes IndFormat.
            int indexFormats = Formats.GetFormatIndex(Style.StringFormat);

            if (indexFormats == -1)
            {
                Formats.AddFormat(new Format(Style.StringFormat, Formats.MaxIndex + 1));
                Style.IndFormat = (short)Formats.MaxIndex;
            }
            else            
                Style.IndFormat = (short)indexFormats;

            // AddFont returns the font's index in the output table, and the style keeps it as
            // IndFont.
            Style.IndFont = Fonts.AddFont(Style.Font, true);

            // An XF is built from the style and looked up in the output XF table. An equal entry
            // is reused; otherwise the new XF is appended and its position, Count - 1, is stored.
            // Identical styles therefore share one XF.
            XF tempXf = new XF(Style, Fonts, Formats);
            int result = XFTable.GetIndex(tempXf);
            if (result == -1)
            {
                XFTable.AddXF(tempXf);
                Style.IndXF = (short)(XFTable.Count - 1);
            }
            else            
                Style.IndXF = (short)(result);
        }

        #endregion //Preparing for Writtng

        #endregion //Methods WriteExcelFals
    }
}
