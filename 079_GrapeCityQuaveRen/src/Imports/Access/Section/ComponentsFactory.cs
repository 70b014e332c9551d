/*
 * Creates section report model components directly, without a designer, by looking up the
 * requested type in a fixed table of constructors that set only Name.
 */
namespace GrapeCity.QuaveRen.Imports.Access.Section
{
    using System;
    using System.Collections.Generic;
    using SectionReportModel;

    internal class ComponentsFactory : ISectionComponentsFactory
    {
        private readonly Dictionary<Type, Func<string, object>> _creators;

        public ComponentsFactory()
        {
            // Keys must match typeof(T) exactly, so a base or derived type of a listed component
            // is not found.
            _creators = new Dictionary<Type, Func<string, object>>
            {
                {typeof(CheckBox), (name) => new CheckBox {Name = name}},
                {typeof(TextBox), (name) => new TextBox {Name = name}},
                {typeof(SubReport), (name) => new SubReport {Name = name}},
                {typeof(Label), (name) => new Label {Name = name}},
                {typeof(Line), (name) => new Line {Name = name}},
                {typeof(PageBreak), (name) => new PageBreak {Name = name}},
                {typeof(Shape), (name) => new Shape {Name = name}},
                {typeof(Picture), (name) => new Picture {Name = name}},
                {typeof(PageHeader), (name) => new PageHeader {Name = name}},
                {typeof(PageFooter), (name) => new PageFooter {Name = name}},
                {typeof(ReportHeader), (name) => new ReportHeader {Name = name}},
                {typeof(ReportFooter), (name) => new ReportFooter {Name = name}},
                {typeof(Detail), (name) => new Detail {Name = name}}
            };
        }

        public T CreateComponent<T>(string name)
        {
            Type type = typeof(T);
            if (!_creators.ContainsKey(type))
            {
                // Unlisted types fail with AccessImportException naming the type's full name,
                // instead of a KeyNotFoundException from the dictionary.
                throw new AccessImportException(string.Format(Strings.UnknownComponentTypeException, type.FullName));
            }
            // The creator runs on every call, so each call returns a new component, even for a
            // repeated name.
            return (T)_creators[type].Invoke(name);
        }
    }
}
