using System.Collections.Generic;
using System.IO;

namespace GrapeCity.QuaveRen.Web.Design
{
    /// <summary>
    /// A class that maps IFileSystem methods on standard File and Directory types.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        /// <summary>
        /// Writes data into a file.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <param name="data">The data to write.</param>
        public void WriteAllLines(string fileName, IEnumerable<string> data) { File.WriteAllLines(fileName, data); }

        /// <summary>
        /// Writes data into a file.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <param name="data">The data to write.</param>
        public void WriteAllText(string fileName, string data) { File.WriteAllText(fileName, data); }

        /// <summary>
        /// Returns a value indicating whether the directory exists.
        /// </summary>
        /// <param name="projectDir">The directory path.</param>
        /// <returns>A value indicating whether the directory exists.</returns>
        public bool DirectoryExists(string projectDir) { return new DirectoryInfo(projectDir).Exists; }

        /// <summary>
        /// Returns a value indicating whether the file exists. 
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>A value indicating whether the file exists.</returns>
        public bool FileExists(string fileName) { return File.Exists(fileName); }

        /// <summary>
        /// Returns array of file data.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>array of file data.</returns>
        public string[] ReadAllLines(string fileName) { return File.ReadAllLines(fileName); }
    }
}
