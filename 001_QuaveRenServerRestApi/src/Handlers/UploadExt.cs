/*
 * Helpers for storing uploaded documents and resolving name clashes. CheckUniqueName looks up a
 * same-named document and either returns it, returns null, or throws, based on the upload
 * settings. Its result has the type Put takes as its existing envelope: Put updates that
 * document's content when one is given and adds a new one otherwise. The GetUniqueName overloads
 * scan a typed or named collection and pass a case-insensitive uniqueness test to the shared
 * suffixing loop.
 */
using System;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class UploadExt
    {
        public static string Put<T>(this IDocumentCollection<T> collection, T doc, IDocumentEnvelope<T> existing, byte[] data, string comment = null, DocumentStatus status = DocumentStatus.Ready)
        {
            if (existing != null)
            {
                // Report and Model updates pass true as Update's last argument; every other type
                // passes false.
                var withoutMeta = typeof(T) == typeof(Report) || typeof(T) == typeof(Model);
                collection.Update(existing.Id, doc, stream => stream.Write(data, 0, data.Length), comment, withoutMeta);
                return existing.Id;
            }
            // The status argument reaches only this Add path; updates ignore it.
            return collection.Add(doc, stream => stream.Write(data, 0, data.Length), comment, status);
        }

        internal static string GetUniqueName<T>(this IDocumentSession store, T document)
            where T : Document
        {
            // Every document is loaded once, and each candidate name is then tested against this
            // array.
            var docs = store.GetCollection<T>().Scan().Select(d => d.Value).ToArray();
            Func<string, bool> isNameUnique = newName => docs.All(d => !string.Equals(d.Name, newName, StringComparison.InvariantCultureIgnoreCase));
            return GetUniqueName(isNameUnique, document.Name);
        }

        internal static IDocumentEnvelope<T> CheckUniqueName<T>(
            this IDocumentSession store, T document, UploadApi.UploadSetting settings, string errorMessage)
            where T : Document
        {
            // Hidden uploads skip the lookup and return null, so Put adds them as new documents.
            if (settings.Status == DocumentStatus.Hidden)
                return null;

            var overwrite = settings.Overwrite;
            var createNew = settings.CreateNew;

            // This lookup uses exact, case-sensitive equality, while GetUniqueName compares names
            // ignoring case.
            var existing = store.GetCollection<T>().Find(d => d.Name == document.Name).FirstOrDefault();

            // When overwrite is off, any match throws, so createNew only takes effect together
            // with overwrite.
            if (existing != null && !overwrite)
            {
                throw new DuplicateDocumentException(string.Format(errorMessage, document.Name));
            }

            // Renaming and clearing existing makes Put add a copy instead of replacing the match.
            if (existing != null && createNew)
            {
                document.Name = store.GetUniqueName(document);
                existing = null;
            }

            return existing;
        }

        internal static string GetUniqueName(this IDocumentSession store, string collectionName, string name)
        {
            var docs = store.GetCollection(collectionName).Scan().Select(d => d.Value).ToArray();
            Func<JObject, string> getName = doc => doc.Value<string>("Name");
            Func<string, bool> isNameUnique = newName => docs.All(d => !string.Equals(getName(d), newName, StringComparison.InvariantCultureIgnoreCase));
            return GetUniqueName(isNameUnique, name);
        }

        /// <summary>
        /// Returns name unchanged when free; otherwise tries "name (1)", "name (2)" and so on until
        /// the test passes. For example, with "Q1" and "Q1 (1)" taken, it returns "Q1 (2)". The
        /// loop has no upper bound.
        /// </summary>
        internal static string GetUniqueName(Func<string, bool> isNameUnique, string name)
        {
            if (isNameUnique(name))
            {
                return name;
            }

            string newName;
            var copyNumber = 1;
            var copyFound = false;
            do
            {
                newName = $"{name} ({copyNumber++})";
                copyFound = isNameUnique(newName);
            }
            while (!copyFound);

            return newName;
        }
    }
}
