/*
 * Base for report items whose properties are plain values set by the caller, not evaluated from a
 * definition. Initialize stores the data scope and reads the target device from the property bag
 * under "Target", so it must run before DataScope or TargetDevice are used. By default there are
 * no child components and a click changes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public abstract class MemoryReportItem : IReportItem, IToggleReceiver
	{
		public abstract object GetService(System.Type serviceType);

		protected IDataScope DataScope { get; private set; }

		public virtual IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();

		public virtual void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			DataScope = dataContext;
			// The bag value is cast straight to TargetDeviceKind, with no conversion step.
			TargetDevice = (TargetDeviceKind) properties.GetValue("Target");
		}

		public virtual ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
			MouseButton button) => ChangeResult.None;

		public string Name { get; set; }
		public string DataElementName { get; set; }
		public DataElementOutput DataElementOutput { get; set; }
		public Length Top { get; set; }
		public Length Left { get; set; }
		public Length Width { get; set; }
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
		/// <summary>
		/// Only subclasses may set these two; KeepTogether stays false unless one does.
		/// </summary>
		public TargetDeviceKind TargetDevice { get; protected set; }
		public bool KeepTogether { get; protected set; }
	}
}
