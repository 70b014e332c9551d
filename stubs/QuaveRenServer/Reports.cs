// Stand-in for the report server's handling of uploaded files, which is part of the server program
// and isn't in the tree: the describers that read a report, theme or model file into its document
// (QuaveRen.Server.Validation.Describe), the validators (QuaveRen.Server.Validation), the patchers
// that find and rewrite a report's links to other storage documents ("server:///kind/id",
// QuaveRen.Server.Storage), the shared data set file (QuaveRen.Server.Serialization), the image
// types and the archive helpers. Plain working forms, as the REST API calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Storage;
using TeslaDb.Common;

namespace QuaveRen.Server.Validation.Describe
{
    public static partial class DescribeImpl
    {
        /// <summary>
        /// The report document of a report file: a section report (root QuaveRenLayout) or a
        /// page report (root Report), whether it has parameters, embedded data sources, a theme.
        /// </summary>
        public static Report DescribeReport(byte[] content, IDocumentSession session)
        {
            var root = ReportXml.Load(content);
            if (root.Name.LocalName == "QuaveRenLayout")
                return new Report { Type = ReportType.Rpx };
            if (root.Name.LocalName != "Report")
                throw new ValidationException(ValidationResult.FatalError("The file is not a report.", "InvalidReport"));
            var theme = ResourceLink.Resolve(root.Descendants().FirstOrDefault(e => e.Name.LocalName == "ThemeUri")?.Value);
            return new Report
            {
                Type = ReportType.Rdlx,
                IsParametrized = root.Descendants().Any(e => e.Name.LocalName == "ReportParameter"),
                HasEmbeddedDataSource = root.Descendants().Any(e => e.Name.LocalName == "ConnectionProperties"),
                ThemeId = theme.IsValid && theme.Type == ResourceLinkType.Theme ? (DocumentId)theme.Id : null
            };
        }

        /// <summary>The model document of a model file, with the id the model gives itself.</summary>
        public static Model DescribeDataModel(byte[] content)
        {
            var model = new SemanticModelDefinition(new MemoryStream(content)).Model;
            return new Model { Id = model.Id.ToString(), Name = model.Name };
        }

        /// <summary>
        /// The code-based reports of an assembly: its public classes that derive from a class
        /// named SectionReport. A file that isn't an assembly has a fatal error.
        /// </summary>
        public static AssemblyInfo DescribeAssembly(byte[] content)
        {
            try
            {
                var assembly = System.Reflection.Assembly.Load(content);
                return new AssemblyInfo
                {
                    Name = assembly.GetName().Name + ".dll",
                    ValidationResult = ValidationResult.Success,
                    Reports = assembly.GetExportedTypes().Where(t => !t.IsAbstract && IsSectionReport(t))
                        .Select(t => new CodeReportInfo { Name = t.Name, ClassName = t.FullName, ValidationResult = ValidationResult.Success }).ToArray()
                };
            }
            catch (BadImageFormatException e)
            {
                return new AssemblyInfo { ValidationResult = ValidationResult.FatalError(e.Message, "InvalidAssembly"), Reports = new CodeReportInfo[0] };
            }
        }

        static bool IsSectionReport(Type type)
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                if (baseType.Name == "SectionReport")
                    return true;
            return false;
        }

        /// <summary>The theme document of a theme file (root Theme).</summary>
        public static Theme DescribeTheme(byte[] content)
        {
            if (ReportXml.Load(content).Name.LocalName != "Theme")
                throw new ValidationException(ValidationResult.FatalError("The file is not a theme.", "InvalidTheme"));
            return new Theme();
        }
    }
}

namespace QuaveRen.Server.Validation.Describe
{
    public sealed class AssemblyInfo
    {
        public string Name { get; set; }
        public ValidationResult ValidationResult { get; set; }
        public CodeReportInfo[] Reports { get; set; }
    }

    /// <summary>A code-based report class of an assembly.</summary>
    public sealed class CodeReportInfo
    {
        public string Name { get; set; }
        public string ClassName { get; set; }
        public bool IsParametrized { get; set; }
        public ValidationResult ValidationResult { get; set; }
    }
}

namespace QuaveRen.Server.Validation
{
    public enum ResourceType { Report, Theme, Model, Other }

    /// <summary>What a validator may look up: the semantic model the reports bind to.</summary>
    public class ResourceProvider
    {
        public ResourceProvider(SemanticModel model)
        {
            Model = model;
        }

        public SemanticModel Model { get; }
    }

    public interface IValidator
    {
        ValidationResult Validate(Stream content);
    }

    public static class ValidatorFactory
    {
        /// <summary>A validator that checks a file is a well-formed file of its kind.</summary>
        public static IValidator CreateValidator(ResourceType type, ResourceProvider provider, object settings) => new XmlValidator(type);

        sealed class XmlValidator : IValidator
        {
            readonly ResourceType _type;

            public XmlValidator(ResourceType type)
            {
                _type = type;
            }

            public ValidationResult Validate(Stream content)
            {
                try
                {
                    var root = XElement.Load(content);
                    if (_type == ResourceType.Report && root.Name.LocalName != "Report" && root.Name.LocalName != "QuaveRenLayout"
                        || _type == ResourceType.Theme && root.Name.LocalName != "Theme")
                        return ValidationResult.FatalError("The file is not a " + _type.ToString().ToLowerInvariant() + ".", "Invalid" + _type);
                    return ValidationResult.Success;
                }
                catch (XmlException e)
                {
                    return ValidationResult.FatalError(e.Message, "Invalid" + _type);
                }
            }
        }
    }

    public static class ModelValidation
    {
        /// <summary>
        /// Checks a model file: it must be readable and its entities named once each; an entity
        /// without attributes is a warning. The user's values are what security filters read.
        /// </summary>
        public static ValidationResult ValidateModel(this byte[] data, Func<QuaveRen.Server.Security.UserContext> getUserContext)
        {
            SemanticModel model;
            try
            {
                model = new SemanticModelDefinition(new MemoryStream(data)).Model;
            }
            catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is InvalidDataException)
            {
                return ValidationResult.FatalError(e.Message, "InvalidModel");
            }
            var result = new ValidationResult();
            foreach (var name in model.Entities.GroupBy(e => e.Name).Where(g => g.Count() > 1).Select(g => g.Key))
                result.Messages.Add(new ValidationMessage { Message = "The entity name '" + name + "' is used more than once.", Code = "DuplicateEntityName", IsFatal = true });
            foreach (var entity in model.Entities.Where(e => !e.Attributes.Any()))
                result.Messages.Add(new ValidationMessage { Message = "The entity '" + entity.Name + "' has no attributes.", Code = "EntityWithoutAttributes" });
            return result;
        }
    }

    public static class ReportUtility
    {
        /// <summary>The kinds of report item a style file's styles are for (their TargetType), each once.</summary>
        public static string[] GetReportStyleTargets(byte[] content) =>
            ReportXml.Load(content).Descendants().Where(e => e.Name.LocalName == "TargetType").Select(e => e.Value).Distinct().ToArray();
    }
}

namespace QuaveRen.Server.Storage
{
    /// <summary>The storage documents a report links to, by kind.</summary>
    public sealed class ReportLinksInfo
    {
        public string[] ReportLinks { get; set; }
        public string[] DataSetLinks { get; set; }
        public string[] ImageLinks { get; set; }
        public string[] DataSourcesLinks { get; set; }
        public DocumentId MasterReportLink { get; set; }
        public DocumentId StyleSheetLink { get; set; }
    }

    /// <summary>Finds and rewrites the storage links ("server:///kind/id") in a file's text values.</summary>
    public abstract class LinkPatcher
    {
        readonly XDocument _document;

        protected LinkPatcher(byte[] content)
        {
            _document = XDocument.Load(new MemoryStream(content));
        }

        protected IEnumerable<XElement> Values => _document.Descendants().Where(e => !e.HasElements);

        protected IEnumerable<ResourceLink> Links(ResourceLinkType type) =>
            Values.Select(e => ResourceLink.Resolve(e.Value)).Where(link => link.IsValid && link.Type == type);

        /// <summary>Writes each link's document name after it ("server:///kind/id#name").</summary>
        public void ResolveNames(IDocumentSession session)
        {
            foreach (var element in Values)
            {
                var link = ResourceLink.Resolve(element.Value);
                if (!link.IsValid)
                    continue;
                var name = session.Documents().Find(d => d.Id == (DocumentId)link.Id)
                    .Select(d => session.GetCollection(d.Collection).Get(d.Id)?.Value.Value<string>("Name")).FirstOrDefault();
                if (name != null)
                    element.Value += "#" + name;
            }
        }

        public byte[] CommitChanges()
        {
            var output = new MemoryStream();
            _document.Save(output);
            return output.ToArray();
        }
    }

    public sealed class ReportPatcher : LinkPatcher
    {
        public ReportPatcher(ReportType type, byte[] content, string id, string name)
            : base(content)
        {
        }

        /// <summary>The documents the report links to.</summary>
        public ReportLinksInfo PatchReport(IDocumentSession session) => new ReportLinksInfo
        {
            ReportLinks = Links(ResourceLinkType.Report).Select(l => l.Id).ToArray(),
            DataSetLinks = Links(ResourceLinkType.DataSet).Select(l => l.Id).ToArray(),
            ImageLinks = Links(ResourceLinkType.Image).Select(l => l.Id).ToArray(),
            DataSourcesLinks = Links(ResourceLinkType.DataSource).Select(l => l.Id).ToArray(),
            MasterReportLink = Values.Where(e => e.Name.LocalName == "MasterReport").Select(e => ResourceLink.Resolve(e.Value))
                .Where(l => l.IsValid).Select(l => (DocumentId)l.Id).FirstOrDefault(),
            StyleSheetLink = Links(ResourceLinkType.Stylesheet).Select(l => (DocumentId)l.Id).FirstOrDefault()
        };

        /// <summary>Points the links at this server's address instead of "server:///".</summary>
        public void PatchReportServerUri(string serverUri)
        {
            foreach (var element in Values.Where(e => ResourceLink.Resolve(e.Value).IsValid))
                element.Value = serverUri.TrimEnd('/') + "/" + element.Value.Substring("server:///".Length);
        }
    }

    public sealed class DataSetPatcher : LinkPatcher
    {
        public DataSetPatcher(byte[] content)
            : base(content)
        {
        }

        /// <summary>The id of the shared data source the data set links to, or null.</summary>
        public string PatchDataSet(IDocumentSession session) => Links(ResourceLinkType.DataSource).Select(l => l.Id).FirstOrDefault();
    }

    public sealed class StylesheetPatcher : LinkPatcher
    {
        public StylesheetPatcher(byte[] content)
            : base(content)
        {
        }

        /// <summary>Checks that each image the style sheet links to is in the storage.</summary>
        public void PatchImages(IDocumentSession session)
        {
            foreach (var link in Links(ResourceLinkType.Image))
                if (session.Images().Get(link.Id) == null)
                    throw new DocumentNotFoundException(session.Images().Name, link.Id);
        }
    }
}

namespace QuaveRen.Server.Serialization
{
    /// <summary>Reads a shared data set's definition file: &lt;SharedDataSet Name=".."&gt;...&lt;/SharedDataSet&gt;.</summary>
    public static class SharedDataSetSerializer
    {
        /// <summary>The data set, or null when the content isn't a definition.</summary>
        public static DataSet Deserialize(byte[] content)
        {
            try
            {
                var root = XElement.Load(new MemoryStream(content));
                return root.Name.LocalName == "SharedDataSet" ? new DataSet { Name = (string)root.Attribute("Name") } : null;
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }
}

namespace QuaveRen.Server.Extensions
{
    /// <summary>An image type the storage keeps: its MIME type and file extension.</summary>
    public sealed class ImageType
    {
        public static readonly ImageType[] List =
        {
            new ImageType("image/png", "png"), new ImageType("image/jpeg", "jpg"), new ImageType("image/gif", "gif"),
            new ImageType("image/bmp", "bmp"), new ImageType("image/x-icon", "ico"), new ImageType("image/tiff", "tif"),
            new ImageType("image/svg+xml", "svg")
        };

        ImageType(string mimeType, string extension)
        {
            MimeType = mimeType;
            Extension = extension;
        }

        public string MimeType { get; }
        public string Extension { get; }
    }
}

namespace QuaveRen.Server
{
    static class ReportXml
    {
        public static XElement Load(byte[] content)
        {
            try
            {
                return XElement.Load(new MemoryStream(content));
            }
            catch (XmlException e)
            {
                throw new ValidationException(ValidationResult.FatalError(e.Message, "InvalidContent"));
            }
        }
    }

    public static class ArchiveExtensions
    {
        /// <summary>The one file of a zip archive, or the data itself when it isn't one.</summary>
        public static byte[] Unzip(this byte[] data)
        {
            if (data.Length < 4 || data[0] != 'P' || data[1] != 'K')
                return data;
            using (var archive = new ZipArchive(new MemoryStream(data)))
            using (var entry = archive.Entries.First().Open())
                return entry.ToByteArray();
        }

        /// <summary>The stream unpacked when it is gzipped, else the stream itself.</summary>
        public static Stream UnGzipIfGzipped(this Stream stream)
        {
            return new MemoryStream(stream.ToByteArray().DecompressGZip());
        }
    }
}
