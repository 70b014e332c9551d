namespace SemanticModelDataProvider.ModelResolvers
{
    using QuaveRen.DataModel.SemanticModeling.Definition;
    using QuaveRen.DataModel.SemanticProvider.Extensibility;
    using Resources;
    using System;
    using System.IO;

    /// <summary>
    /// The class is used to resolve the path of file to the model files (*.smd) into a file stream.
    /// </summary>
    internal class FileSemanticModelResolver : ISemanticModelResolver
    {
        #region ISemanticModelResolver implementation

        /// <summary>
        /// The method resolve the semantic model definition XML by any input path into a stream.
        /// </summary>
        /// <param name="connectionString">The path to the file</param>
        /// <returns>A read-only stream over the model file.</returns>
        public System.IO.Stream Resolve(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }

            // A missing file throws ArgumentException with the path, not FileNotFoundException.
            if (!File.Exists(connectionString))
            {
                throw new ArgumentException(
                    string.Format(SemanticModelDataProvider.FileNotFoundMessage, connectionString));
            }

            var xmlFile = new FileInfo(connectionString);

            // The caller owns the returned stream and must dispose it; the connection adapter does
            // this with a using block.
            return xmlFile.OpenRead();
        }

        /// <summary>
        /// Updates a data source after being deserialized.
        /// </summary>
        /// <param name="dataSource">The data source to update.</param>
        /// <param name="context">The context of the operation.</param>
        public void UpdateDataSource(DataSource dataSource, ISemanticModelResolverContext context)
        {
        }

        /// <summary>
        /// Gets the fallback resolver.
        /// </summary>
        public ISemanticModelResolver Fallback
        {
            // With no fallback, resolution stops here if the file cannot be found.
            get { return null; }
        }
        #endregion
    }
}
