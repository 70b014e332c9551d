/*
 * A minimal schema shape: a read-only list of fields, each exposing a name and a .NET type.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal interface ISchemaView
    {
        ReadOnlyCollection<ISchemaField> Fields { get; }
    }

    internal interface ISchemaField
    {
        string Name { get; }

        Type DataType { get; }
    }
}
