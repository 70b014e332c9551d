using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
	/// <summary>
	/// Wrapper for <see cref="GrapeCity.QuaveRen.Data.Field"/>.
	/// <para>For internal use of the ReportExplorer only.</para>
	/// </summary>
	internal class FieldWrapper : IComponent
	{
		/// <summary>
		/// Wrapper for <see cref="GrapeCity.QuaveRen.Data.Field"/>.
		/// </summary>
		/// <param name="field">An instance of the <see cref="GrapeCity.QuaveRen.Data.Field"/> that should be wrapped.</param>
		public FieldWrapper(IComponent field)
		{
			Component = field;
		}

		public readonly IComponent Component;

		/// <summary>
		/// Occurs when the object is disposed.
		/// </summary>
		/// <seealso cref="Dispose()"/>
		public event EventHandler Disposed;

		/// <summary>
		/// Disposes of the resources, other than memory, used by the <see cref="GrapeCity.QuaveRen.Data.Field"/>. 
		/// </summary>
		/// <seealso cref="Disposed"/>
		public void Dispose()
		{
			// Disposes the wrapped field itself; Disposed is raised afterwards, even when there is
			// no component.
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
		/// Gets the data field name.
		/// </summary>
		/// <value>The name of the data field of the report.</value>
		public string Name
		{
			get { return Utils.GetPropertyValue(Component, (GrapeCity.QuaveRen.Data.Field self) => self.Name); }
		}

	}
}
