namespace Docs.Excel
{
    /// <summary>
    /// Helper struct for MULRK struct.
    /// </summary>
    internal struct RKREC
    {
        /// <summary>
        /// Number of XF record
        /// </summary>
        public short xfIndex;
        /// <summary>
        /// RK record
        /// </summary>
        public RkValue rk;

        /// <summary>
        /// Creates RKREC struct with specified parameters.
        /// </summary>
        /// <param name="xf">XF record</param>
        /// <param name="rk">RK value</param>
        public RKREC(short xf, int rk)
        {
            this.xfIndex = xf;
            // The raw int is decoded into a double as soon as the entry is built.
            this.rk = new RkValue(rk);
        }
    }
}
