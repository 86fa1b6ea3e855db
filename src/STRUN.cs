namespace Docs.Excel
{
    /// <summary>
    /// Helper strucure for RSTRING struct. Contains index of first character of specified format and index into Font record.
    /// </summary>
    internal struct STRUN
    {
        /// <summary>
        /// Zero-based index of first character in cell's Unicode string to which this format run applies
        /// </summary>
        public byte firstChar;
        /// <summary>
        /// Zero-based index into Font record
        /// </summary>
        public byte indexFont;

        /// <summary>
        /// Constructor. Creates struct with specified parameters.
        /// </summary>
        /// <param name="firstChar">Zero-based index of first character in cell's Unicode string to which this format run applies</param>
        /// <param name="indexFont">Zero-based index into Font record</param>
        public STRUN(byte firstChar, byte indexFont)
        {
            // Both fields are single bytes, so a run can start at character 255 at most and can
            // refer to font index 255 at most.
            this.firstChar = firstChar;
            this.indexFont = indexFont;
        }
    }
}
