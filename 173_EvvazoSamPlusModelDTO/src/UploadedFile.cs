/*
 * Describes one uploaded entry by name and URL, with a flag marking directories.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class UploadedFile
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public bool IsDirectory { get; set; }
    }
}
