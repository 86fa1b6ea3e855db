using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the PASSWORD record: the hash of a sheet's protection password.
    /// </summary>
    internal class Password
    {
        public short hash;

        public Password(GenericBiff Biff)
        {
            hash = BitConverter.ToInt16(Biff.Data, 0);
        }
    }
}
