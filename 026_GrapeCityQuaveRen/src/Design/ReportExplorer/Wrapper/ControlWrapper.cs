using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
	/// <summary>
	/// Wrapper for <see cref="ARControl"/>.
	/// <para>For internal use of the ReportExplorer only.</para>
	/// </summary>
	internal class ControlWrapper : IComponent
	{
		/// <summary>
		/// Wrapper for <see cref="ARControl"/>.
		/// </summary>
		/// <param name="control">A control that should be wrapped.</param>
		public ControlWrapper(IComponent control)
		{
			// Null is accepted; Site and Dispose check for it.
			Component = control;
		}

		public readonly IComponent Component;

		/// <summary>
		/// Occurs when the object is disposed.
		/// </summary>
		/// <seealso cref="Dispose()"/>
		public event EventHandler Disposed;

		/// <summary>
		/// Disposes of the resources, other than memory, used by the <see cref="ARControl"/>. 
		/// </summary>
		/// <seealso cref="Disposed"/>
		public void Dispose()
		{
			// Disposes the wrapped control itself, not just the wrapper. Disposed is raised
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
		/// Gets the name of the control.
		/// </summary>
		public string Name
		{
			get { return Utils.GetPropertyValue(Component, (ARControl self) => self.Name); }
		}

		/// <summary>
		/// Gets the distance, in twips, between the top edge of a control and the top of its container's client area.
		/// </summary>
		/// <value>Returns the distance, in twips, between the top edge of the control and the top of its container's client area. The default is 0.</value>
		public float Top
		{
			get { return Utils.GetPropertyValue(Component, (ARControl self) => self.Top); }
		}

		/// <summary>
		/// Gets the x-coordinate of a control's left edge in the control's container.
		/// </summary>
		/// <value>The x-coordinate, in twips, of a control's left edge in its container. The default is 0.</value>
		public float Left
		{
			get { return Utils.GetPropertyValue(Component, (ARControl self) => self.Left); }
		}

		/// <summary>
		/// Brings the object to the front.
		/// </summary>
		public void BringToFront()
		{
			Utils.CallMethod<ARControl>(Component, _ => _.BringToFront());
		}

		/// <summary>
		/// Sends the object to the back.
		/// </summary>
		public void SendToBack()
		{
			Utils.CallMethod<ARControl>(Component, _ => _.SendToBack());
		}

	}
}
