/*
 * Interfaces for saving and loading through a file name, a TextWriter or TextReader, or a Stream,
 * some overloads with an explicit Encoding; every method returns bool.
 */
using System.IO;
using System.Text;

namespace VelneNo.Syntax
{
    /// <summary>Export serialization.</summary>
    internal interface IExport
    {
        bool SaveFile(string fileName);
        bool SaveFile(string fileName, Encoding encoding);
        /// <summary>
        /// This overload has no Encoding parameter because a TextWriter already carries its own
        /// Encoding.
        /// </summary>
        bool SaveStream(TextWriter writer);
        bool SaveStream(Stream stream);
        bool SaveStream(Stream stream, Encoding encoding);
    }

    /// <summary>Import serialization.</summary>
    internal interface IImport
    {
        bool LoadFile(string fileName);
        bool LoadFile(string fileName, Encoding encoding);
        bool LoadStream(TextReader reader);
        bool LoadStream(Stream stream);
        bool LoadStream(Stream stream, Encoding encoding);
    }
}
