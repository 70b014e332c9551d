using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    /// <summary>
    /// How far a conversion goes: FullUpdate rewrites references, code and report files;
    /// MinAr6Update (the package's Convert command) and ChangeTextOnly only replace old names in
    /// the text of code files.
    /// </summary>
    internal enum ProcessingMode
    {
        FullUpdate,
        MinAr6Update,
        ChangeTextOnly
    }

    /// <summary>
    /// One step of a project conversion: a report, a code, web or XAML file, or the project itself
    /// (ConvertProjectTask). ARReportConverter backs up MainFile and ChildFiles, then calls Modify.
    /// </summary>
    internal interface IConvertableProjectItem
    {
        string GetDisplayName();
        bool CanBeSkipped { get; }
        Project ContainingProject { get; }
        string MainFile { get; }
        IList<string> ChildFiles { get; }
        bool Modify(IConvertationContext context);
    }

    /// <summary>
    /// What the steps of one conversion share: the projects already processed with their code
    /// processors, the encoding files are written in, messages, and the event raised when all steps
    /// are done.
    /// </summary>
    internal interface IConvertationContext
    {
        Encoding EncodingToWrite { get; }
        event EventHandler ConversionCompleting;
        T GetComponentService<T>() where T : class;
        void RegisterProcessedProject(Project project, HashSet<Assembly> assemblies);
        bool IsReportProcessed(Project project);
        CodeProcessor FindCodeProcessor(Project project);
        void ShowError(string message);
        void ShowMessage(string message, string caption);
    }
}
