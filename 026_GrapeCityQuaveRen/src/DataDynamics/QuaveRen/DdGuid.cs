/*
 * Stores a Guid as the 16 bytes of Guid.ToByteArray and reads them back in the same order; a
 * stream with fewer than 16 bytes left makes the Guid constructor in Load throw.
 */
using System;
using System.IO;

namespace DataDynamics.QuaveRen
{
    internal class DDGuid
    {
        public static Guid Load(BinaryReader reader)
        {
            byte[] data = new byte[16];

            if (data != null)
            {
                data = reader.ReadBytes(16);
            }

            return new Guid(data);
        }
        public static void Save(BinaryWriter writer, Guid guid)
        {
            writer.Write(guid.ToByteArray());
        }
    }

}
