/*
 * Renders a report item that points to a part in a report parts library. The part's item is built
 * lazily in a data scope whose evaluation context adds a PartProperties object holding the part's
 * property values, and that item is this container's only child. Each value comes from the
 * referring item, or else from the part's declared default. Size comes from this item's own
 * definition, and FitContent is true only for GrowOnly parts that are not data regions or lines.
 * FallbackText is a text item that takes everything from a parent item except its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class PartItem : ReportItem<GrapeCity.QuaveRen.PageReportModel.PartItem, IReportItemProgram<PageReportModel.PartItem>>, IReportItemContainer, IFixedSizeItem
	{
		public PartItem(IReportItemProgram<PageReportModel.PartItem> program, IDataScopeInternal dataScope) : base(program, dataScope) { }

		/// <summary>
		/// True only when the part's SizeMode is GrowOnly and the built item is not a table,
		/// tablix, list, matrix, banded list or line. Reading ReportItem in the switch builds the
		/// inner item on first use.
		/// </summary>
		public bool FitContent
		{
			get
			{
				// Any exception, whether from building the item or from loading the library or
				// part, yields false. A failed build leaves the cache empty, so the next read of
				// ReportItem tries again.
				try
				{
					switch (ReportItem)
					{
						case ITable _:
						case ITablix _:
						case IList _:
						case IMatrix _:
						case IBandedList _:
						case ILine _:
							return false;
					}

					var partsDef = RenderingContext.ReportStore.GetReportPartsLibrary(RenderingContext.ResourceLocator, ReportItemDefinition);
					var partDef = partsDef.GetReportPart(ReportItemDefinition.ReportPart);
					var sizeMode = partDef.SizeMode;
					// Any other SizeMode gives false.
					return sizeMode == ReportPartSizeMode.GrowOnly;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Both are always true, whatever the part's SizeMode.
		/// </summary>
		public bool CanGrow => true;

		public bool CanShrink => true;

		/// <summary>
		/// Built once on first read and cached, so every later read returns the same instance.
		/// </summary>
		public IReportItem ReportItem => _reportItem ?? (_reportItem = CreateReportItem());
		private IReportItem _reportItem;

		/// <summary>
		/// A new one-element array on each read; this container never has more than one child.
		/// </summary>
		public IEnumerable<IReportItem> ReportItems => new[] { ReportItem };

		public string OverflowName => ReportItemDefinition.OverflowName;

		public GrapeCity.QuaveRen.PageReportModel.Length FixedWidth => ReportItemDefinition.Width;

		public GrapeCity.QuaveRen.PageReportModel.Length FixedHeight => ReportItemDefinition.Height;

		/// <summary>
		/// ContentsOnly, and any value outside the three named ones, map to ContentsOnly.
		/// </summary>
		public override GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput
		{
			get
			{
				switch (ReportItemDefinition.DataElementOutput)
				{
					case GrapeCity.QuaveRen.PageReportModel.DataElementOutput.Output:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.Output;
					case GrapeCity.QuaveRen.PageReportModel.DataElementOutput.NoOutput:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.NoOutput;
					case GrapeCity.QuaveRen.PageReportModel.DataElementOutput.ContentsOnly:
					default:
						return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
				}
			}
		}

		/// <summary>
		/// Resolves the part through the library named by this item's definition and fixes the
		/// values of the part's declared properties in this item's data scope. It then builds the
		/// part's item under a data scope that exposes those values as PartProperties.
		/// </summary>
		private IReportItem CreateReportItem()
		{
			var partsDef = RenderingContext.ReportStore.GetReportPartsLibrary(RenderingContext.ResourceLocator, ReportItemDefinition);
			var partItem = partsDef.GetReportPartItem(ReportItemDefinition.ReportPart);
			var paramsDef = partsDef.GetReportPart(ReportItemDefinition.ReportPart).Properties;

			PartProperty[] partProperties;
			// When the part declares no properties, values set on the referring item are ignored
			// and PartProperties holds nothing.
			if (paramsDef != null)
			{
				// Every property set on the referring item is evaluated here, even one the part
				// does not declare. A repeated name makes ToDictionary throw.
				var reportItemProps = ReportItemDefinition.Properties
					.ToDictionary(x => x.Name, x => new PartProperty(x.Name, DataScope.Evaluate(x.Value)));
				// Results follow the part's declared order: each declared name takes the referring
				// item's evaluated value if set, else its evaluated DefaultValue. Example: the
				// part declares Title and Rows and the item sets Rows and Color, so Title gets its
				// default, Rows gets the item's value, and Color is dropped.
				partProperties = paramsDef.Select(x =>
					reportItemProps.TryGetValue(x.Name, out var prop) ? prop : new PartProperty(x.Name, DataScope.Evaluate(x.DefaultValue))).ToArray();
			}
			else
			{
				partProperties = Array.Empty<PartProperty>();
			}

			// Values are fixed at this point; expressions in the part read them through EvalCtx
			// and never re-evaluate them.
			var ppProxy = new PartPropertiesProxy(partProperties);
			var ctxProxy = new EvalCtx(DataScope.EvaluationContext, ppProxy);
			// Keeps this item's data content, scope and parents, so field references inside the
			// part still see the current data; only the evaluation context is swapped.
			var new_ctx = new PartItemContentDataScope(DataScope, ctxProxy);

			// A context that supports part items gets a child context bound to the library's
			// report and resource locator; otherwise the part's item is built in the current
			// rendering context.
			return RenderingContext is IPartItemRenderingContext renderingContext
				? renderingContext.CreatePartItemContext(partsDef.Report, partsDef.ResourceLocator).CreateReportItem(partItem, new_ctx)
				: RenderingContext.CreateReportItem(partItem, new_ctx);
		}

		private class PartItemContentDataScope : DataScopeBase
		{
			public PartItemContentDataScope(
				IDataScopeInternal original,
				EvalCtx ctx)
				: base(original.DataContent, original.Scope, ctx, original.Parents)
			{ }
		}

		/// <summary>
		/// Intercepts only the name PartProperties; every other value, every call and the culture
		/// come from the wrapped context.
		/// </summary>
		private class EvalCtx : IEvaluationContext
		{
			private readonly IEvaluationContext _original;
			private readonly PartPropertiesProxy _partPropertiesProxy;

			public EvalCtx(IEvaluationContext original, PartPropertiesProxy partPropertiesProxy)
			{
				_original = original;
				_partPropertiesProxy = partPropertiesProxy;
			}

			public object GetValue(string name)
			{
				switch (name)
				{
					case "PartProperties":
						return _partPropertiesProxy;
					default:
						return _original.GetValue(name);
				}
			}

			public object Invoke(string name, object[] args) => _original.Invoke(name, args);

			public System.Globalization.CultureInfo Culture => _original.Culture;

			/// <summary>
			/// Forking keeps the same property proxy, so forked contexts still see the part's
			/// values.
			/// </summary>
			public IEvaluationContext Fork(RenderingContext renderingContext) => new EvalCtx(_original.Fork(renderingContext), _partPropertiesProxy);
		}

		private class PartPropertiesProxy : IDynamicObject
		{
			private readonly Dictionary<string, PartProperty> _partProperties;

			public PartPropertiesProxy(PartProperty[] partProperties)
			{
				_partProperties = partProperties.ToDictionary(x => x.Name, x => x);
			}

			/// <summary>
			/// Returns the PartProperty wrapper itself, not its Value, or null for an unknown name.
			/// Matching is case-sensitive under the dictionary's default string comparer.
			/// </summary>
			public object GetValue(string name)
			{
				return _partProperties.TryGetValue(name, out var property) ? (PartProperty)property : null;
			}

			/// <summary>
			/// A call with a null or empty name and exactly one argument acts as an index, so
			/// PartProperties("Title") equals GetValue("Title"). That argument must be a string or
			/// the cast throws. Any other call returns null.
			/// </summary>
			public object Invoke(string name, object[] args)
			{
				if (string.IsNullOrEmpty(name) && args != null && args.Length == 1)
				{
					return GetValue((string)args[0]);
				}

				return null;
			}
		}

		private class PartProperty
		{
			public PartProperty(string name, object value)
			{
				Name = name;
				Value = value;
			}

			public string Name { get; }

			public object Value { get; }
		}

		/// <summary>
		/// Text item showing a fixed string while taking name, position, size, style, visibility,
		/// action and services from the parent item.
		/// </summary>
		internal class FallbackText : ITextItem
		{
			private readonly string _text;
			private readonly IReportItem _parent;

			public FallbackText(string text, IReportItem parent)
			{
				_text = text;
				_parent = parent;
			}

			public object GetService(Type serviceType) => _parent.GetService(serviceType);

			public IEnumerable<IRenderComponent> RenderComponents => _parent.RenderComponents;
			public string Label => _parent.Label;
			public string Name => _parent.Name;
			public string DataElementName => _parent.DataElementName;
			public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput => _parent.DataElementOutput;
			public Length Top => _parent.Top;
			public Length Left => _parent.Left;
			public Length Width => _parent.Width;
			public Length Height => _parent.Height;
			public string Bookmark => _parent.Bookmark;
			public string ToolTip => _parent.ToolTip;
			public int ZIndex => _parent.ZIndex;
			public IStyle Style => _parent.Style;
			public bool Hidden => _parent.Hidden;
			public IAction Action => _parent.Action;
			public string ToggleItem => _parent.ToggleItem;

			public void Initialize(IDataScope dataContext, GrapeCity.QuaveRen.Extensibility.Rendering.IPropertyBag properties) => _parent.Initialize(dataContext, properties);

			public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
				=> _parent.OnClick(reportItem, xPosition, yPosition, imageMapId, button);

			public bool IsDynamicallyHidden => _parent.IsDynamicallyHidden;
			public string StyleName => _parent.StyleName;
			public TargetDeviceKind TargetDevice => _parent.TargetDevice;
			public bool KeepTogether => _parent.KeepTogether;
			/// <summary>
			/// Fixed at ElementNormal rather than taken from the parent.
			/// </summary>
			public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle DataElementStyle => GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle.ElementNormal;
			public object Value => _text;
			public string ContentValue => _text;
		}
	}
}
