/*
 * Holds shared declarations for the designer's project-editing code and contains no logic. It
 * defines named GUID strings for project kinds and interfaces for editing Global.asax, reading and
 * writing files, and describing XML nodes by name and attributes.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
    /// <summary>
    /// These are plain strings, so matching them against kind strings depends on the caller's case
    /// handling; the last value is lowercase while the others are uppercase.
    /// </summary>
    public static class ProjectKindGuid
    {
        public const string VisualBasic = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

        public const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

        public const string StrProjectKindWebSite = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";

        public const string StrProjectKindWebApplication = "{349c5851-65df-11da-9384-00065b846f21}";
    }

    internal interface IGlobalAsaxEditor
    {
        bool ExistsGlobalAsax { get; }
        void AddBackEndInit(System.Collections.Generic.List<string> file);
        System.Collections.Generic.IEnumerable<string> GetNewGlobalAsaxCodeBehind(string projectNamespace);
        string FullPathToGlobalAsax { get; }
        string FullPathToGlobalAsaxCodeBehind { get; }
        string GetNewGlobalAsax(string projectNamespace);
    }

    public interface IFileSystem
    {
        void WriteAllLines(string fileName, System.Collections.Generic.IEnumerable<string> data);
        void WriteAllText(string fileName, string data);
        bool DirectoryExists(string projectDir);
        bool FileExists(string fileName);
        string[] ReadAllLines(string fullName);
    }

    internal interface IXmlNodeDescription
    {
        string Name { get; }
        System.Collections.Generic.IDictionary<string, string> Attributes { get; }
    }
}
