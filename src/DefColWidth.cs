using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the DEFCOLWIDTH record: the default column width in characters.
    /// </summary>
    internal class DefColWidth
    {
        public short Width;

        public DefColWidth(GenericBiff Biff)
        {
            Width = BitConverter.ToInt16(Biff.Data, 0);
        }
    }
}
