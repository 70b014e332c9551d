/*
 * Static factory that turns file names, streams and read-only flags into Document objects behind
 * IStorage; the private constructor prevents instances.
 */
using System.IO;

namespace GrapeCity.CompoundDocument.Managed
{
    internal sealed class Storage
    {
        private Storage()
        {
        }

        public static IStorage CreateStorage(string filename)
        {
            Document document = new Document();

            document.FileName = filename;
            return document;
        }

        /// <summary>
        /// This document has no file name, so Close on it throws; save it with WriteToStream
        /// instead.
        /// </summary>
        public static IStorage CreateStorage()
        {
            Document document = new Document();
            return document;
        }

        /// <summary>
        /// A missing file yields an empty document that Close will create.
        /// </summary>
        public static IStorage OpenStorage(string filename)
        {
            return new Document(filename);
        }

        public static IStorage OpenStorage(System.IO.Stream inputStream)
        {
            return new Document(inputStream);
        }

        public static IStorage OpenStorage(string filename, bool readOnly)
        {
            return new Document(filename, readOnly);
        }
    }
}
