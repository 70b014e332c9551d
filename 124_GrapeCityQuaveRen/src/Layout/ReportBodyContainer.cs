using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout {
	/// the root layout area doesn't have the associated report item.
	/// It causes multiple problems in the code that relies on the presence of the report item with the layout area
	/// as well as in the code uses report item or root layout area interchangeably.
	/// This wrapper class creates the report item with the same properties as the report body for the root layout area.
	internal sealed class ReportBodyContainer : IRectangle, IServiceProvider
	{
		/// <summary>
		/// Must never be null; the constructor enforces this, and Style, ReportItems and GetService
		/// read from it.
		/// </summary>
		private readonly IBody _body;

		public ReportBodyContainer(IBody body) {
			if (body == null)
				throw new ArgumentNullException(nameof(body));
			_body = body;
		}

		#region IRectangle implementation
		public string Name => string.Empty;
		public string DataElementName => string.Empty;
		public DataElementOutput DataElementOutput => DataElementOutput.NoOutput;
		public Length Top => Length.Zero;
		public Length Left => Length.Zero;
		/// <summary>
		/// Zero size is safe only because the root area takes its size from its parent, never from
		/// this item.
		/// </summary>
		public Length Width => Length.Zero; // size of container doesn't matter as the root layout area has the size equal to the size of the area containing it
		public Length Height => Length.Zero; // the same as above      
		public string Label => string.Empty;
		public string Bookmark => string.Empty;
		public string ToolTip => string.Empty;
		public int ZIndex  => 0;
		/// <summary>
		/// Forwarding the body style means background and border styles defined on the body still
		/// apply to the root area.
		/// </summary>
		public IStyle Style => _body.Style; // returns the style of the report body so that renderers don't crash
		public bool Hidden => false;
		public IAction Action => null;
		public string ToggleItem => string.Empty;
		public bool IsDynamicallyHidden => false;
		public string StyleName => string.Empty;
		/// <summary>
		/// All device kinds are set so the root is never filtered out for any output target.
		/// </summary>
		public TargetDeviceKind TargetDevice => TargetDeviceKind.Screen | TargetDeviceKind.Paper | TargetDeviceKind.Export;
		public bool KeepTogether => false;

		/// <summary>
		/// Only children that also implement IRenderComponent are returned here; other report items
		/// are skipped.
		/// </summary>
		public IEnumerable<IRenderComponent> RenderComponents => this.ReportItems.OfType<IRenderComponent>();
		public IEnumerable<IReportItem> ReportItems => _body.ReportItems;
		public IRoundingRadius RoundingRadius => EmptyRoundingRadius.Instance;
		public ShapeStyle ShapeStyle => ShapeStyle.Rectangle;

		public bool PageBreakAtStart => false;
		public bool PageBreakAtEnd => false;
		public EndSection EndSection => EndSection.None;
		public void Initialize(IDataScope dataContext, IPropertyBag properties) {
		}
		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button) {
			return ChangeResult.None;
		}
		#endregion

		#region IServiceProvider

		/// <summary>
		/// Returns null for every request when the body is not an IRenderComponent.
		/// </summary>
		public object GetService(Type serviceType) => (_body as IRenderComponent)?.GetService(serviceType);
		
		#endregion

		#region IDocumentMapItem members
		public bool ConsumeWhiteSpace => false;
		#endregion
	}

	/// <summary>
	/// Shared instance whose radii are all Length.Empty, so checks that skip undefined lengths see
	/// no rounding.
	/// </summary>
	internal sealed class EmptyRoundingRadius : IRoundingRadius
	{
		public static readonly IRoundingRadius Instance = new EmptyRoundingRadius();

		public Length Default => Length.Empty;
		public Length TopLeft => Length.Empty;
		public Length TopRight => Length.Empty;
		public Length BottomLeft => Length.Empty;
		public Length BottomRight => Length.Empty;
	}
}
