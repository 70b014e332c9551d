/*
 * Creates section-report controls and sections from a fixed table keyed by type, giving each the
 * requested name. A type missing from the table raises AccessImportException with the type's full
 * name.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Imports.Access;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class ReportControlFactory : IComponentFactory
	{
		/// <summary>
		/// Lookup uses the exact type, so a subclass or base type of a listed control is not found.
		/// </summary>
		private readonly Dictionary<Type, Func<string, object>> _creators;
		public ReportControlFactory()
		{
			_creators = new Dictionary<Type, Func<string, object>>
			{
				{ typeof(CheckBox), name => new CheckBox {Name = name} },
				{ typeof(TextBox), name => new TextBox {Name = name} },
				{ typeof(SubReport), name => new SubReport {Name = name} },
				{ typeof(Label), name => new Label {Name = name} },
				{ typeof(Line), name => new Line {Name = name} },
				{ typeof(PageBreak), name => new PageBreak {Name = name} },
				{ typeof(Shape), name => new Shape {Name = name} },
				{ typeof(Picture), name => new Picture { Name = name} },
				{ typeof(PageHeader), name => new PageHeader{ Name = name} },
				{ typeof(PageFooter), name => new PageFooter{ Name = name} },
				{ typeof(ReportHeader), name => new ReportHeader{ Name = name} },
				{ typeof(ReportFooter), name => new ReportFooter{ Name = name} },
				{ typeof(Detail), name => new Detail{ Name = name} },
			};
		}

		public T CreateComponent<T>(string name)
		{
			var type = typeof(T);
			if (!_creators.ContainsKey(type))
				throw new AccessImportException(string.Format(Strings.UnknownComponentTypeException, type.FullName));
			// Each creator returns object, and the cast to T holds because each entry builds an
			// instance of its own key type.
			return (T)_creators[type](name);
		}
	}
}
