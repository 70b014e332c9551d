/*
 * Imports JSON content into a document store by loading a storage assembly from the server folder
 * at call time and calling its public static Import method through reflection, so this project
 * needs no compile-time reference to that assembly.
 */
namespace Custom.DocStoreMigration
{
    using System;
    using System.IO;
    using System.Reflection;

    internal class DocStoreImporter
    {
        private const string StorageDll = "QuaveRen.Server.Storage.dll";
        private const string ArsDocStoreType = "QuaveRen.Server.Storage.ArsDocumentStore";
        private readonly string _serverPath;

        public DocStoreImporter(string serverPath)
        {
            if (serverPath == null) throw new ArgumentNullException("serverPath");
            _serverPath = serverPath;
        }

        public object Import(
            string jsonContentPath,
            string docStorePath)
        {
            // LoadFrom resolves the DLL under the server path given to the constructor, so a
            // missing file throws here, before any type lookup.
            var asm = Assembly.LoadFrom(Path.Combine(_serverPath, StorageDll));
            var type = asm.GetType(ArsDocStoreType);
            if (null == type)
            {
                throw new Exception("ArsDocumentStore class was not found.");
            }

            var method = type.GetMethod("Import", BindingFlags.Static | BindingFlags.Public);
            if (null == method)
            {
                throw new Exception("Document store import method was not found.");
            }

            var importFile = new FileInfo(docStorePath);
            var contentFile = new FileInfo(jsonContentPath);

            // The arguments are passed as store file, then content file, which is the reverse of
            // this method's parameter order; a static method is invoked with a null target, and
            // whatever Import returns is passed back.
            return method.Invoke(null, new object[] { importFile, contentFile });
        }
    }
}
