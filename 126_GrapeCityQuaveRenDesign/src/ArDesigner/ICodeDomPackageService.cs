/*
 * Host project services for a designer: add a type's reference, detect web projects, build, find
 * the bin path, and run an action under system-aware DPI.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICodeDomPackageService
    {
        void AddReference(IDesignerHost host, Type type);
        bool IsWebProject(IDesignerHost host);
        void BuildProject();

        string GetBinPath(IDesignerHost host);

        void RunInSystemAwareDpiScope(Action action);
    }
}
