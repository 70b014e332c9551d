/*
 * Adapts an IReportItem into an IRectangle render component that sits at zero position with zero
 * size and has no name, labels, actions or children. Only Style, Hidden, the shape properties and
 * service lookup come from the wrapped item. GetRenderer supplies the shared GraphicalRenderer
 * instance for the graphics renderer type. Apart from the settable Parent, the wrapper holds no
 * state besides the wrapped item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
	// The data engine's IfNotNull (a selector that returns a value) before GrapeCity.QuaveRen's Action overload.
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	internal sealed class ReportItemWrapper : IRectangle {
		private readonly IReportItem reportItem;

		/// <summary>
		/// A null item throws ArgumentNullException here, so the other members can read reportItem
		/// without checking it.
		/// </summary>
		public ReportItemWrapper(IReportItem reportItem) {
			if (reportItem == null)
				throw new ArgumentNullException("reportItem");

			this.reportItem = reportItem;
		}

		/// <summary>
		/// Only IGraphicsRenderer is served; any other renderer type yields null.
		/// </summary>
		public object GetRenderer(Type rendererType) {
			if (rendererType == typeof(IGraphicsRenderer))
				return GraphicalRenderer.Instance;

			return null;
		}

		/// <summary>
		/// Implemented explicitly, so Parent is reachable only through IRenderComponent; it is the
		/// only member whose value can be set.
		/// </summary>
		IRenderComponent IRenderComponent.Parent { get; set; }

		public string Name { get { return string.Empty; } }

		public string DataElementName { get { return string.Empty; } }
		public DataElementOutput DataElementOutput { get { return DataElementOutput.NoOutput; } }

		public Length TopFromRootContainer { get { return Length.Zero; } }
		public Length Top { get { return Length.Zero; } }
		public Length Left { get { return Length.Zero; } }
		public Length Width { get { return Length.Zero; } }
		public Length Height { get { return Length.Zero; } }

		public string Label { get { return string.Empty; } }
		public string Bookmark { get { return string.Empty; } }
		public string ToolTip { get { return string.Empty; } }

		public int ZIndex { get { return 0; } }
		public IStyle Style { get { return reportItem.Style; } }

		public bool Hidden { get { return reportItem.Hidden; } }
		public IAction Action { get { return null; } }
		public string ToggleItem { get { return string.Empty; } }
		public bool IsDynamicallyHidden { get { return false; } }
		public string StyleName { get { return string.Empty; } }
		public TargetDeviceKind TargetDevice { get { return TargetDeviceKind.All; } }
		public bool KeepTogether { get { return false; } }

		public IEnumerable<IRenderComponent> RenderComponents {
			// ReportItems is always empty, so this sequence is always empty too.
			get { return ReportItems.OfType<IRenderComponent>(); }
		}
		public IEnumerable<IReportItem> ReportItems { get { return Enumerable.Empty<IReportItem>(); } }

		/// <summary>
		/// Items that are not IShape report EmptyRoundingRadius.Instance, so callers never get null
		/// from this property.
		/// </summary>
		public IRoundingRadius RoundingRadius { 
			get{  
				return (this.reportItem is IShape) ? ((IShape)this.reportItem).RoundingRadius : EmptyRoundingRadius.Instance; 
			 }
		}

		/// <summary>
		/// Items that are not IShape are drawn as a plain rectangle.
		/// </summary>
		public ShapeStyle ShapeStyle { 
			get{ 
				return (this.reportItem is IShape) ? ((IShape)this.reportItem).ShapeStyle : ShapeStyle.Rectangle ;  
			} 
		}
		public bool PageBreakAtStart { get { return false; } }
		public bool PageBreakAtEnd { get { return false; } }

		public void Initialize(IDataScope dataContext, IPropertyBag properties) { }

		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
			MouseButton button) {
			return ChangeResult.None;
		}

		public object GetService(Type serviceType) {
			// Forwards the service request to the wrapped item and returns whatever it returns.
			return reportItem.IfNotNull(x => x.GetService(serviceType));
		}

		public bool ConsumeWhiteSpace { get { return false; } }
	}
}
