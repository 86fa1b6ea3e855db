namespace Docs.Excel
{
    /// <summary>
    /// The class that represexts anchors for excel pictures.
    /// </summary>
    public abstract class ExcelPictureAnchor
    {
        /// <summary>
        /// Gets type - absolute. 
        /// </summary>
        public static string Absolute
        {
            get
            {
                // The class is abstract with only static members, so these names are read without
                // an instance. Each is a fixed, case-sensitive string.
                return "absolute";
            }
        }

        /// <summary>
        /// Gets type - oneCell.
        /// </summary>
        public static string OneCell
        {
            get
            {
                return "oneCell";
            }
        }

        /// <summary>
        /// Gets type - twoCell.
        /// </summary>
        public static string TwoCell
        {
            get
            {
                return "twoCell";
            }
        }
    }
}
