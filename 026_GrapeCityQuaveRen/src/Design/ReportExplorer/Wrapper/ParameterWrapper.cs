using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
	/// <summary>
	/// Wrapper for <see cref="QuaveRen.SectionReportModel.Parameter"/>.
	/// <para>For internal use of the ReportExplorer only.</para>
	/// </summary>
	internal class ParameterWrapper : IComponent
	{
		/// <summary>
		/// Wrapper for <see cref="QuaveRen.SectionReportModel.Parameter"/>.
		/// </summary>
		/// <param name="parameter">An instance of the <see cref="QuaveRen.SectionReportModel.Parameter"/> that should be wrapped.</param>
		public ParameterWrapper(IComponent parameter)
		{
			Component = parameter;
		}

		public readonly IComponent Component;

		/// <summary>
		/// Occurs when the object is disposed.
		/// </summary>
		/// <seealso cref="Dispose()"/>
		public event EventHandler Disposed;

		/// <summary>
		/// Disposes of the resources, other than memory, used by the <see cref="QuaveRen.SectionReportModel.Parameter"/>. 
		/// </summary>
		/// <seealso cref="Disposed"/>
		public void Dispose()
		{
			// Disposes the wrapped parameter itself, not just the wrapper. Disposed is raised
			// afterwards, with the wrapper as sender.
			Component?.Dispose();

			if (null != Disposed)
			{
				Disposed(this, EventArgs.Empty);
			}
		}

		/// <inheritdoc />
		public ISite Site
		{
			get => Component?.Site;
			set
			{
				// With no component, a new site is silently dropped.
				if (Component != null)
				{
					Component.Site = value;
				}
			}
		}

		/// <summary>
		/// Gets the name of the section.
		/// </summary>
		/// <value>The <see cref="QuaveRen.SectionReportModel.Parameter"/> object that contains the name of the parameter object used in the report.</value>
		public string Key
		{
			get { return Utils.GetPropertyValue(Component, (Parameter self) => self.Key); }
		}

		/// <summary>
		/// Gets a value that indicates whether the query string has been created.
		/// </summary>
		/// <value>Boolean value indicating if the query string for the data source is created.
		/// In this case the value is True; otherwise the value is False.</value>
		public bool QueryCreated
		{
			get { return Utils.GetPropertyValue(Component, (Parameter self) => self.QueryCreated); }
		}

	}
}
