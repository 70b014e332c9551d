/*
 * Small contracts for remote evaluation: obtaining and releasing an AppDomain, creating an object
 * from a Type, and reading a document map entry's path, level and label.
 */
using System;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
    internal interface IAppDomainBuilder
    {
        AppDomain GetAppDomain();
        void ReleaseAppDomain();
    }

    public interface IInstanceFactory
    {
        object CreateInstance(Type type);
    }
}

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    internal interface IDocumentMapService
    {
        string Path { get; }
        int Level { get; }
        string Label { get; }
    }
}
