using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The protection steps of the helpers: the hash algorithm names (ST_AlgorithmName) of the
    /// workbook, sheet and range protections.
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>The algorithm a name gives; a name not among them is Custom (its text is kept by the caller).</summary>
        internal static ProtectionAlgorithm ParseProtectionAlgorithm(string name)
        {
            switch (name)
            {
                case "MD2": return ProtectionAlgorithm.MD2;
                case "MD4": return ProtectionAlgorithm.MD4;
                case "MD5": return ProtectionAlgorithm.MD5;
                case "RIPEMD-128": return ProtectionAlgorithm.RIPEMD128;
                case "RIPEMD-160": return ProtectionAlgorithm.RIPEMD160;
                case "SHA-1": return ProtectionAlgorithm.SHA1;
                case "SHA-256": return ProtectionAlgorithm.SHA256;
                case "SHA-384": return ProtectionAlgorithm.SHA384;
                case "SHA-512": return ProtectionAlgorithm.SHA512;
                case "WHIRLPOOL": return ProtectionAlgorithm.WHIRLPOOL;
                default: return ProtectionAlgorithm.Custom;
            }
        }

        /// <summary>
        /// Writes the attribute localName with the algorithm's name, or customName for a Custom
        /// algorithm (the name it was read with).
        /// </summary>
        internal static void WriteAttribute(XmlWriter writer, string localName, ProtectionAlgorithm algorithm, string customName)
        {
            string name;
            switch (algorithm)
            {
                case ProtectionAlgorithm.MD2: name = "MD2"; break;
                case ProtectionAlgorithm.MD4: name = "MD4"; break;
                case ProtectionAlgorithm.MD5: name = "MD5"; break;
                case ProtectionAlgorithm.RIPEMD128: name = "RIPEMD-128"; break;
                case ProtectionAlgorithm.RIPEMD160: name = "RIPEMD-160"; break;
                case ProtectionAlgorithm.SHA1: name = "SHA-1"; break;
                case ProtectionAlgorithm.SHA256: name = "SHA-256"; break;
                case ProtectionAlgorithm.SHA384: name = "SHA-384"; break;
                case ProtectionAlgorithm.SHA512: name = "SHA-512"; break;
                case ProtectionAlgorithm.WHIRLPOOL: name = "WHIRLPOOL"; break;
                default: name = customName; break;
            }
            writer.WriteAttributeString(localName, name);
        }
    }
}
