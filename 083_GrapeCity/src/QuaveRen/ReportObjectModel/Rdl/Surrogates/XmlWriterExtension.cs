/*
 * Write<T> writes an element holding value.ToString() only when value differs from defaultValue
 * under EqualityComparer<T>.Default, so default values leave no element in the output.
 */
using System.Collections.Generic;
using System.Xml;

using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using DataEngineExpressions = GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal static class XmlWriterExtension
    {
        public static void Write<T>(this XmlWriter writer, string propertyName, T value, T defaultValue)
        {
            if (EqualityComparer<T>.Default.Equals(value, defaultValue))
                return;

            writer.WriteElementString(propertyName, value.ToString());
        }
    }
}
