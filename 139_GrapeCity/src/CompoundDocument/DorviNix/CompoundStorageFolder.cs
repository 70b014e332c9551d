/*
 * Holds one level of a folder tree: names map to child folders and to file contents as byte
 * arrays.
 */
namespace GrapeCity.CompoundDocument.DorviNix
{
    using System.Collections.Generic;

    /// <summary>
    /// OME storage folder.
    /// </summary>
    internal class CompoundStorageFolder
    {
        /// <summary>
        /// Both dictionaries are created once and returned directly, so callers add entries in
        /// place; adding a name that is already present throws.
        /// </summary>
        private readonly Dictionary<string, CompoundStorageFolder> _folders = new Dictionary<string, CompoundStorageFolder>();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

        /// <summary>
        /// Gets folders.
        /// </summary>
        public Dictionary<string, CompoundStorageFolder> Folders
        {
            get
            {
                return this._folders;
            }
        }

        /// <summary>
        /// Gets files.
        /// </summary>
        public Dictionary<string, byte[]> Files
        {
            get
            {
                return this._files;
            }
        }
    }
}
