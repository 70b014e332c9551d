using System.ComponentModel;
using System.Linq;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;
using Moq;
using Xunit;

public class ReportObjectConverterTests
{
    [Fact]
    public void GetStandardValues_ListsReportClassesThenReportTemplates()
    {
        using (var project = new FakeProject())
        {
            var sectionReport = CodeClass("MyWeb.Invoice", "GrapeCity.QuaveRen.SectionReport");
            var plainClass = CodeClass("MyWeb.Helper", null);
            var ns = new Mock<CodeElement>();
            ns.Setup(e => e.Kind).Returns(vsCMElement.vsCMElementNamespace);
            ns.As<CodeNamespace>().Setup(n => n.Members).Returns(Elements(sectionReport, plainClass));
            var codeModel = new Mock<FileCodeModel>();
            codeModel.Setup(m => m.CodeElements).Returns(Elements(ns.Object));
            var codeFile = project.AddFile("Invoice.cs");
            Mock.Get(codeFile).Setup(i => i.FileCodeModel).Returns(codeModel.Object);
            var template = project.AddFile("Sales.rdlx");
            Mock.Get(template).Setup(i => i.Properties).Returns(FakeProject.Properties(("FullPath", @"Reports\Sales.rdlx"), ("BuildAction", "EmbeddedResource")));
            project.Project.Setup(p => p.Properties).Returns(FakeProject.Properties(("DefaultNamespace", "MyWeb")));
            var context = new Mock<ITypeDescriptorContext>();
            context.Setup(c => c.GetService(typeof(ProjectItem))).Returns(codeFile);

            var values = new WebReportObjectConverter().GetStandardValues(context.Object);

            Assert.Equal(new[] { "MyWeb.Invoice", "res: MyWeb.Reports.Sales.rdlx" }, values.Cast<string>());
        }
    }

    private static CodeElement CodeClass(string fullName, string baseType)
    {
        var element = new Mock<CodeElement>();
        element.Setup(e => e.Kind).Returns(vsCMElement.vsCMElementClass);
        element.Setup(e => e.FullName).Returns(fullName);
        element.As<CodeType>().Setup(t => t.get_IsDerivedFrom(It.IsAny<string>())).Returns((string type) => type == baseType);
        return element.Object;
    }

    private static CodeElements Elements(params CodeElement[] elements)
    {
        var collection = new Mock<CodeElements>();
        FakeProject.Enumerate(collection, c => c.GetEnumerator(), () => elements);
        return collection.Object;
    }
}
