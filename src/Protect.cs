using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the PROTECT record of a sheet.
    /// </summary>
    internal class Protect
    {
        public bool protect;

        public Protect(GenericBiff Biff)
        {
            protect = BitConverter.ToInt16(Biff.Data, 0) != 0;
        }
    }
}
