using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Base for items whose values are already evaluated; their properties are set directly rather
	/// than computed from expressions.
	/// </summary>
	public abstract class MemoryReportItem : IReportItem, IToggleReceiver
	{
		#region IServiceProvider Members

		public abstract object GetService(Type serviceType);

		/// <summary>
		/// A renderer of the asked kind, from this item's services (null when they serve none).
		/// </summary>
		public virtual object GetRenderer(Type rendererType)
		{
			return GetService(rendererType);
		}

		#endregion

		protected IDataScope DataScope { get; private set; }

		#region IRenderComponent members

		IRenderComponent IRenderComponent.Parent { get; set; }

		public virtual IEnumerable<IRenderComponent> RenderComponents
        {
            get
            {
                return Enumerable.Empty<IRenderComponent>();
            }
        }

		public virtual void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			DataScope = dataContext;
			// The property bag must hold "Target" as a TargetDeviceKind value, otherwise the cast
			// throws.
			TargetDevice = (TargetDeviceKind)properties.GetValue("Target");
		}

		#endregion //IRenderComponent members

		#region IReportItem Members

		/// <summary>
		/// Clicked events
		/// </summary>
		public virtual ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			// In-memory items ignore clicks and never change the report.
			return ChangeResult.None;
		}

		/// <summary>
		/// Gets the report item name.
		/// </summary>
		public string Name { get; set; }

		public string DataElementName { get; set; }
		public Extensibility.Rendering.Components.DataElementOutput DataElementOutput { get; set; }

		/// <summary>
		/// Vertical position of the report item
		/// </summary>
		public Length Top { get; set; }

		/// <summary>
		/// Horizontal position of the report item
		/// </summary>
		public Length Left { get; set; }

		/// <summary>
		/// Width of the report item
		/// </summary>
		public Length Width { get; set; }

		/// <summary>
		/// Height of the report item
		/// </summary>
		public Length Height { get; set; }

		public string Bookmark { get; set; }

		public string ToolTip { get; set; }

		public string Label { get; set; }

		public int ZIndex { get; set; }

		public virtual IStyle Style { get; set; }

		public bool Hidden { get; set; }

		public IAction Action { get; set; }

		public string ToggleItem { get; set; }

		public bool IsDynamicallyHidden { get; set; }

		public string StyleName { get; set; }

		#endregion // IReportItem Members

		public TargetDeviceKind TargetDevice { get; protected set; }
        public bool KeepTogether { get; protected set; }
    }
}
