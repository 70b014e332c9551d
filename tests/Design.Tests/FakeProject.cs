using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using EnvDTE;
using Moq;
using VSLangProj;

/// <summary>
/// A Visual Studio project as the design helpers see it, over a temporary folder: its items, its
/// properties (FullPath, RootNamespace) and its references. The IDE runs with its UI suppressed,
/// so reported errors only touch DTE.SuppressUI.
/// </summary>
internal sealed class FakeProject : IDisposable
{
    public const string CSharpLanguage = "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
    public const string WebSiteKind = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
    public const string WebApplicationKind = "{349c5851-65df-11da-9384-00065b846f21}";

    public readonly string Dir = Path.Combine(Path.GetTempPath(), "design-" + Guid.NewGuid().ToString("N"));
    public readonly Mock<DTE> Dte = new Mock<DTE>();
    public readonly Mock<Project> Project = new Mock<Project>();
    public readonly List<ProjectItem> Items = new List<ProjectItem>();
    public readonly List<Reference> References = new List<Reference>();
    public readonly Mock<VSProject> VsProject = new Mock<VSProject>();
    public readonly Mock<VSLangProj.References> VsReferences = new Mock<VSLangProj.References>();

    public FakeProject(string kind = WebApplicationKind, string language = CSharpLanguage, string rootNamespace = "MyWeb")
    {
        Directory.CreateDirectory(Dir);
        Dte.Setup(d => d.SuppressUI).Returns(true);
        var items = new Mock<ProjectItems>();
        Enumerate(items, i => i.GetEnumerator(), () => Items);
        items.Setup(i => i.AddFromFile(It.IsAny<string>())).Returns((string path) => AddItem(path));
        items.Setup(i => i.AddFromTemplate(It.IsAny<string>(), It.IsAny<string>())).Throws(new FileNotFoundException("no item template"));
        items.Setup(i => i.ContainingProject).Returns(Project.Object);
        var codeModel = new Mock<CodeModel>();
        codeModel.Setup(c => c.Language).Returns(language);
        Project.Setup(p => p.DTE).Returns(Dte.Object);
        Project.Setup(p => p.Kind).Returns(kind);
        Project.Setup(p => p.Name).Returns("MyWeb");
        Project.Setup(p => p.CodeModel).Returns(codeModel.Object);
        Project.Setup(p => p.ProjectItems).Returns(items.Object);
        Project.Setup(p => p.Properties).Returns(Properties(("FullPath", Dir + Path.DirectorySeparatorChar), ("RootNamespace", rootNamespace)));
        Enumerate(VsReferences, r => r.GetEnumerator(), () => References);
        VsProject.Setup(p => p.References).Returns(VsReferences.Object);
        Project.Setup(p => p.Object).Returns(VsProject.Object);
    }

    /// <summary>
    /// Visual Studio's collections enumerate through their own GetEnumerator (foreach) and through
    /// IEnumerable's (LINQ): both give the items.
    /// </summary>
    public static void Enumerate<T>(Mock<T> collection, Expression<Func<T, IEnumerator>> ownEnumerator, Func<IEnumerable> items) where T : class, IEnumerable
    {
        collection.Setup(ownEnumerator).Returns(() => items().Cast<object>().ToList().GetEnumerator());
        collection.As<IEnumerable>().Setup(c => c.GetEnumerator()).Returns(() => items().Cast<object>().ToList().GetEnumerator());
    }

    public static Properties Properties(params (string Name, object Value)[] values)
    {
        var list = values.Select(v =>
        {
            var property = new Mock<Property>();
            property.Setup(p => p.Name).Returns(v.Name);
            property.Setup(p => p.Value).Returns(v.Value);
            return property.Object;
        }).ToList();
        var properties = new Mock<Properties>();
        Enumerate(properties, p => p.GetEnumerator(), () => list);
        properties.Setup(p => p.Item(It.IsAny<object>())).Returns((object name) => list.First(p => p.Name == (string)name));
        return properties.Object;
    }

    /// <summary>Writes the file (when text is given) and adds it to the project's top-level items.</summary>
    public ProjectItem AddFile(string relativePath, string text = null, params ProjectItem[] children)
    {
        var path = Path.Combine(Dir, relativePath);
        if (text != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
        return AddItem(path, children);
    }

    private ProjectItem AddItem(string path, params ProjectItem[] children)
    {
        var childItems = new Mock<ProjectItems>();
        Enumerate(childItems, i => i.GetEnumerator(), () => children);
        var item = new Mock<ProjectItem>();
        item.Setup(i => i.Name).Returns(Path.GetFileName(path));
        item.Setup(i => i.Kind).Returns(EnvDTE.Constants.vsProjectItemKindPhysicalFile);
        item.Setup(i => i.get_FileNames(It.IsAny<short>())).Returns(path);
        item.Setup(i => i.FileCount).Returns(1);
        item.Setup(i => i.Properties).Returns(Properties(("FullPath", path)));
        item.Setup(i => i.ProjectItems).Returns(childItems.Object);
        item.Setup(i => i.ContainingProject).Returns(Project.Object);
        item.Setup(i => i.DTE).Returns(Dte.Object);
        Items.Add(item.Object);
        return item.Object;
    }

    public void AddReference(string name, string path)
    {
        var reference = new Mock<Reference>();
        reference.Setup(r => r.Name).Returns(name);
        reference.Setup(r => r.Path).Returns(path);
        References.Add(reference.Object);
    }

    public string Read(string relativePath) => File.ReadAllText(Path.Combine(Dir, relativePath));

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
