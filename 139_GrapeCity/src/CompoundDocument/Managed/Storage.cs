namespace GrapeCity.CompoundDocument.Managed
{
    /// <summary>
    /// Implementation of the storage class.
    /// </summary>
    internal sealed class Storage
    {
        /// <summary>
        /// Private constructor
        /// </summary>
        private Storage()
        {
        }

        /// <summary>
        /// Initializes an empty IStorage in a file. Simply create and exit.The file
        /// will be saved when the user wants otherwise you will have wasted your time.
        /// </summary>
        /// <param name="filename">Path to filename where to create new compoundfile.</param>
        /// <returns>Opened storage.</returns>
        public static IStorage CreateStorage(string filename)
        {
            return new Document { FileName = filename };
        }

        /// <summary>
        /// Just to unify the approach, empty constructor. It should be avoided, but
        /// still why not.
        /// </summary>
        /// <returns>Open Storage.</returns>
        public static IStorage CreateStorage()
        {
            return new Document();
        }

        /// <summary>
        /// Opens an existent storage file so we can read it and close it when we
        /// wish so.
        /// </summary>
        /// <param name="filename">Path to compound file.</param>
        /// <returns>Open Storage.</returns>
        public static IStorage OpenStorage(string filename)
        {
            return new Document(filename);
        }

        /// <summary>
        /// Opens an existent storage file so we can read it and close it when we
        /// wish so.
        /// </summary>
        /// <param name="inputStream">Input stream containing compound file data</param>
        /// <returns>Open Storage.</returns>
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
