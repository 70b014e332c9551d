/*
 * Wraps a custom report item so it can also be handled as an internal report item. Nearly every
 * definition, event and rendering member is forwarded unchanged to the wrapped item. The adapter
 * adds the data scope, item program, rendering context and report definition supplied at
 * construction, which build its ReportItemKey and answer RequiresRenderingServices. Image members
 * reach the wrapped item only when it supports images.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Evaluation;
using GrapeCity.QuaveRen.Rendering.Components.Internal;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Equality and hashing follow the wrapped item, so an adapter and the item it wraps behave as
	/// the same key in hash-based collections.
	/// </summary>
	internal class CustomReportItemAdapter : IReportItemInternal, ICustomReportItem, ICustomReportItemWithImages, ICustomReportItemAdapter, System.IServiceProvider
	{
		/// <summary>
		/// Service lookups go through the wrapped item's IServiceProvider implementation; the
		/// explicit cast throws InvalidCastException if the wrapped item does not implement it.
		/// </summary>
		public object GetService(Type serviceType) => ((IServiceProvider)OriginalReportItem).GetService(serviceType);

		public IEnumerable<IRenderComponent> RenderComponents => OriginalReportItem.RenderComponents;
		public string Label => OriginalReportItem.Label;

		public object GetRenderer(Type rendererType) => OriginalReportItem.GetRenderer(rendererType);

		public string Name => OriginalReportItem.Name;
		public string DataElementName => OriginalReportItem.DataElementName;
		public DataElementOutput DataElementOutput => OriginalReportItem.DataElementOutput;
		public Extensibility.Definition.Components.Length Top => OriginalReportItem.Top;
		public Extensibility.Definition.Components.Length Left => OriginalReportItem.Left;
		public Extensibility.Definition.Components.Length Width => OriginalReportItem.Width;
		public Extensibility.Definition.Components.Length Height => OriginalReportItem.Height;
		public string Bookmark => OriginalReportItem.Bookmark;
		public string ToolTip => OriginalReportItem.ToolTip;
		public int ZIndex => OriginalReportItem.ZIndex;
		public IStyle Style => OriginalReportItem.Style;
		public bool Hidden => OriginalReportItem.Hidden;
		public IAction Action => OriginalReportItem.Action;
		public string ToggleItem => OriginalReportItem.ToggleItem;

		public void Initialize(IDataScope dataContext, IPropertyBag properties) => OriginalReportItem.Initialize(dataContext, properties);

		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
			MouseButton button) => OriginalReportItem.OnClick(reportItem, xPosition, yPosition, imageMapId, button);

		public ChangeResult OnDoubleClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
			MouseButton button) => OriginalReportItem.OnDoubleClick(reportItem, xPosition, yPosition, imageMapId, button);

		public ChangeResult OnValueChange(IReportItem reportItem, IValueCollection newValues) => OriginalReportItem.OnValueChange(reportItem, newValues);

		public ChangeResult OnMove(IReportItem reportItem, IReportItem target, int xPosition, int yPosition) => OriginalReportItem.OnMove(reportItem, target, xPosition, yPosition);

		public bool IsDynamicallyHidden => OriginalReportItem.IsDynamicallyHidden;

		public string StyleName => OriginalReportItem.StyleName;

		public TargetDeviceKind TargetDevice => OriginalReportItem.TargetDevice;

		public bool KeepTogether => OriginalReportItem.KeepTogether;
		/// <summary>
		/// Set only by the constructor; every forwarding member dereferences it.
		/// </summary>
		public ICustomReportItem OriginalReportItem { get; private set; }

		public override int GetHashCode() => OriginalReportItem.GetHashCode();

		/// <summary>
		/// Two adapters match when their wrapped items are equal, and an adapter also matches the
		/// bare wrapped item, because any non-adapter argument is passed straight to the wrapped
		/// item's Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as CustomReportItemAdapter;
			if (other != null)
			{
				return OriginalReportItem.Equals(other.OriginalReportItem);
			}
			return OriginalReportItem.Equals(obj);
		}

		/// <summary>
		/// Stores its arguments as given, with no null checks; DataScope alone may be null, since
		/// ReportItemKey handles a missing scope.
		/// </summary>
		public CustomReportItemAdapter(ICustomReportItem reportItem, ReportRenderingContext reportRenderingContext, ReportItem rdlItem, IDataScopeInternal newContext, IReportItemProgram<ReportItem> program)
		{
			OriginalReportItem = reportItem;
			DataScope = newContext;
			Program = program;
			RenderingContext = reportRenderingContext;
			ReportItemDefinition = rdlItem;
		}

		public IDataScopeInternal DataScope { get; private set; }
		public IReportItemProgram<ReportItem> Program { get; private set; }
		public ReportItem ReportItemDefinition { get; private set; }
		public ReportRenderingContext RenderingContext { get; private set; }
		/// <summary>
		/// A missing scope becomes -1; for example, with no data scope and a definition named
		/// Chart1 the key is (-1, "Chart1", page report internal name).
		/// </summary>
		public ReportItemKey ReportItemKey => new ReportItemKey(DataScope?.Id ?? -1, ReportItemDefinition.Name, RenderingContext.PageReport.InternalName);
		public bool RequiresRenderingServices => Program.RequiresRenderingServices;
		/// <summary>
		/// Returns the wrapped item itself, not this adapter, so callers rendering it lose the
		/// internal scope and program.
		/// </summary>
		public IReportItem RenderItem => OriginalReportItem;

		public IReportItem GetRenderItem(float dpiX, float dpiY) =>
			OriginalReportItem.GetRenderItem(dpiX, dpiY);

		public CustomData CustomData => OriginalReportItem.CustomData;
		public string DataElementValue => OriginalReportItem.DataElementValue;
		public string Type => OriginalReportItem.Type;
		public IEnumerable<KeyValuePair<string, object>> CustomProperties => OriginalReportItem.CustomProperties;
		/// <summary>
		/// Items without image support report an empty sequence instead of null, so callers can
		/// enumerate without checking.
		/// </summary>
		public IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages => OriginalReportItem is ICustomReportItemWithImages item ? item.ReferencedImages : Enumerable.Empty<KeyValuePair<string, byte[]>>();

		/// <summary>
		/// Has no effect when the wrapped item does not support images.
		/// </summary>
		public void SetReferencedImages(IEnumerable<KeyValuePair<string, byte[]>> referencedImages)
		{
			if (OriginalReportItem is ICustomReportItemWithImages item)
			{
				item.SetReferencedImages(referencedImages);
			}
		}
	}
}
