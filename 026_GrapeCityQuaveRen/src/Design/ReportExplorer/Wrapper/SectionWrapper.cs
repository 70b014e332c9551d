using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
	/// <summary>
	/// Wrapper for <see cref="QuaveRen.SectionReportModel.Section"/>.
	/// <para>For internal use of the ReportExplorer only.</para>
	/// </summary>
	internal class SectionWrapper : IComponent
	{
		/// <summary>
		/// Wrapper for <see cref="QuaveRen.SectionReportModel.Section"/>.
		/// </summary>
		/// <param name="section">Instance of the  <see cref="QuaveRen.SectionReportModel.Section"/>, that contains a section report.</param>
		public SectionWrapper(IComponent section)
		{
			Component = section;
		}

		public readonly IComponent Component;

		/// <summary>
		/// Occurs when the object is disposed.
		/// </summary>
		/// <seealso cref="Dispose()"/>
		public event EventHandler Disposed;

		/// <summary>
		/// Disposes of the resources, other than memory, used by the <see cref="QuaveRen.SectionReportModel.Section"/>. 
		/// </summary>
		/// <seealso cref="Disposed"/>
		public void Dispose()
		{
			// Disposes the wrapped section itself; Disposed is raised afterwards.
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
				if (Component != null)
				{
					Component.Site = value;
				}
			}
		}

		/// <summary>
		/// Gets the name of the section.
		/// </summary>
		/// <value>The <see cref="QuaveRen.SectionReportModel.Section"/> object that contains the name of the section that is being used in the report.</value>
		public string Name
		{
			get { return Utils.GetPropertyValue(Component, (Section self) => self.Name); }
		}

		/// <summary>
		/// Gets the type of a report section.
		/// </summary>
		public SectionType Type
		{
			get { return Utils.GetPropertyValue(Component, (Section self) => self.Type); }
		}

		/// <summary>
		/// Gets or sets the height of the section.
		/// </summary>
		public float Height
		{
			get { return Utils.GetPropertyValue(Component, (Section self) => self.Height); }
			// Writes the height back to the wrapped section, not to a copy.
			set { Utils.SetPropertyValue(Component, (Section self) => self.Height, value); }
		}

		#region Controls

		/// <summary>
		/// Gets the collection of controls that are placed on the report.
		/// </summary>
		public IList<ControlWrapper> Controls
		{
			get
			{
				// Each get builds new wrappers, so two reads never return the same wrapper
				// objects; compare Component instead. When the list cannot be read, an empty array
				// is returned, and adding to it throws.
				IList<ControlWrapper> controls = Utils.GetPropertyValue<Section, IList>(Component, self => self.Controls)?.Cast<IComponent>().Select(c => new ControlWrapper(c)).ToList();
				return controls ?? new ControlWrapper[0];
			}
		}

		/// <summary>
		/// Returns the control wrapper that the specified control belongs to.
		/// </summary>
		/// <param name="control">Control that is incapsulated in ControlWrapper.</param>
		/// <returns>Control wrapper for specified control or <c>null</c> if none was found.</returns>
		public ControlWrapper FindControl(IComponent control)
		{
			// Matches by reference on the wrapped component and returns the first hit. Every call
			// rebuilds the whole wrapper list.
			foreach (var cw in Controls)
			{
				if (cw.Component == control)
				{
					return cw;
				}
			}

			return null;
		}

		/// <summary>
		/// Removes the specified control from the section.
		/// <para>The control is destroyed by passed designer host after it is removed.</para>
		/// </summary>
		/// <param name="control">Control that should be removed.</param>
		/// <param name="host">Designer host for control destruction.</param>
		public void RemoveControl(IComponent control, IDesignerHost host)
		{
			var controls = Utils.GetPropertyValue<Section, IList>(Component, self => self.Controls);

			// if unable to obtain the list, then can't remove object either
			if (controls == null)
			{
				// The host is not touched when the list is unavailable.
				return;
			}

			// The control leaves the section's list before the host destroys it. IList.Remove does
			// nothing for a control that is not in the list, but DestroyComponent still runs.
			controls.Remove(control);
			host.DestroyComponent(control);
		}

		#endregion
	}
}
