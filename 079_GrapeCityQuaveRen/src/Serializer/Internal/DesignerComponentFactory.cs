/*
 * Creates components through a designer host, which adds each one to its container. The
 * constructor rejects a null host, and CreateComponent casts the host's result to T.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class DesignerComponentFactory : IComponentFactory
	{
		private readonly IDesignerHost _designerHost;

		public DesignerComponentFactory(IDesignerHost designerHost)
		{
			_designerHost = designerHost ?? throw new ArgumentNullException(nameof(designerHost));
		}

		public T CreateComponent<T>(string name)
		{
			return (T)(object)_designerHost.CreateComponent(typeof(T), name);
		}
	}
}
