/*
 * Describes a package part by its path, content type and relationship type. Equality is by
 * reference.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class PartKey
    {
        public string Path;
        public string ContentType;
        public string RelationshipType;
    }
}
