using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using CustomData = GrapeCity.QuaveRen.Extensibility.Rendering.CustomData;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Base of the report items that a renderer creates with no program (the bullet and sparkline
	/// custom items): every item property is read from the property bag given to Initialize
	/// (ReportItemPropertyBag: the definition's values, expressions evaluated in the item's scope).
	/// </summary>
	internal abstract class ReportItemBase : IReportItem
	{
		/// <summary>
		/// The properties given to Initialize.
		/// </summary>
		protected IPropertyBag PropertyBag { get; private set; }

		/// <summary>
		/// The data the item was initialized with.
		/// </summary>
		protected IDataScope DataContext { get; private set; }

		/// <summary>
		/// The scope of the engine's data tree the item stands in; its Id tells apart the instances
		/// of one item definition. Null when the item was given data that is no engine scope.
		/// </summary>
		protected DataTree<object>.Scope DataScope => (DataContext as IDataScopeInternal)?.Scope;

		public virtual void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			DataContext = dataContext;
			PropertyBag = properties ?? throw new ArgumentNullException(nameof(properties));
		}

		private string GetString(string name) => Convert.ToString(PropertyBag?.GetValue(name));

		private T GetValue<T>(string name) => PropertyBag?.GetValue(name) is T value ? value : default(T);

		public string Name => GetString("Name");

		public string DataElementName => GetString("DataElementName");

		public DataElementOutput DataElementOutput => GetValue<DataElementOutput>("DataElementOutput");

		public Length Top => GetValue<Length>("Top");

		public Length Left => GetValue<Length>("Left");

		public Length Width => GetValue<Length>("Width");

		public Length Height => GetValue<Length>("Height");

		public string Bookmark => GetString("Bookmark");

		public string ToolTip => GetString("ToolTip");

		public int ZIndex => GetValue<int>("ZIndex");

		public IStyle Style => GetValue<IStyle>("Style");

		/// <summary>
		/// The bag's HiddenFunc applies the toggle state to the Hidden expression.
		/// </summary>
		public bool Hidden => GetValue<Func<bool>>("HiddenFunc")?.Invoke() ?? Convert.ToBoolean(PropertyBag?.GetValue("Hidden"));

		/// <summary>
		/// The property bag carries no action.
		/// </summary>
		public IAction Action => null;

		public string ToggleItem => GetString("ToggleItem");

		public bool IsDynamicallyHidden => GetValue<bool>("IsDynamicallyHidden");

		public string StyleName => GetString("StyleName");

		public TargetDeviceKind TargetDevice => GetValue<TargetDeviceKind>("Target");

		public virtual bool KeepTogether => GetValue<bool>("KeepTogether");

		public virtual string Label => GetString("Label");

		public IRenderComponent Parent { get; set; }

		public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();

		/// <summary>
		/// The item draws through the renderer registered for its type.
		/// </summary>
		public virtual object GetRenderer(Type rendererType) => null;

		public virtual ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button) => ChangeResult.None;

		/// <summary>
		/// The item itself, else the report's services (the bag's "Report").
		/// </summary>
		public virtual object GetService(Type serviceType)
		{
			if (serviceType.IsInstanceOfType(this))
				return this;
			return (PropertyBag?.GetValue("Report") as IServiceProvider)?.GetService(serviceType);
		}
	}

	/// <summary>
	/// Base of the program-less data region items (the sparkline): besides the item properties it
	/// keeps the custom data the item was initialized with.
	/// </summary>
	internal abstract class DataRegionBase : ReportItemBase
	{
		/// <summary>
		/// The item's custom data, when the data given to Initialize is custom data.
		/// </summary>
		protected CustomData CustomData { get; private set; }

		public override void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			base.Initialize(dataContext, properties);
			CustomData = dataContext as CustomData;
		}
	}
}
