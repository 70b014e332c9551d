/*
 * Presents any report item as an empty text box. Identity, position, size, visibility, action and
 * service members forward to the wrapped item. Text-related members return fixed values: empty
 * strings, false, zero, no characteristics, normal data element style and no tab stops. The name
 * is "#" plus the given id. The style is an overlay of the original's with the background image
 * hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class TextBoxWrapper : ITextBox
	{
		/// <summary>
		/// The wrapped item. Every forwarding member reads it, so it must not be null.
		/// </summary>
		private readonly IReportItem _original;

		public IReportItem Original => _original;

		/// <summary>
		/// Built once in the constructor. The original style is layered under it, not altered.
		/// </summary>
		private readonly OverlayStyle _style;

		public TextBoxWrapper(int id, IReportItem original)
		{
			_original = original;

			TabStops = ItemCollectionExtensions.Empty<TabStop>();
			// The name comes only from the id, not from the original, so distinct ids keep
			// wrappers distinguishable.
			Name = "#" + id;

			var style = original.Style;
			_style = new OverlayStyle(style);
			// Hides the background image on the wrapper's overlay, while the original item's style
			// keeps it.
			_style.HideBackgroundImage();
		}

		public object GetService(Type serviceType)
		{
			return _original.GetService(serviceType);
		}

		public IEnumerable<IRenderComponent> RenderComponents => _original.RenderComponents;

		/// <summary>
		/// A renderer of the asked kind, from the original's services (null when they serve none).
		/// </summary>
		public object GetRenderer(Type rendererType) => GetService(rendererType);

		/// <summary>
		/// Parent is stored on the wrapper itself and is not forwarded, so setting it leaves the
		/// original's parent unchanged.
		/// </summary>
		IRenderComponent IRenderComponent.Parent { get; set; }

		public string Label => _original.Label;

		public string DataElementName => _original.DataElementName;

		public DataElementOutput DataElementOutput => _original.DataElementOutput;

		public Length Top => _original.Top;

		public Length Left => _original.Left;

		public Length Width => _original.Width;

		public Length Height => _original.Height;

		public string Bookmark => _original.Bookmark;

		public string ToolTip => _original.ToolTip;

		public int ZIndex => _original.ZIndex;

		public IStyle Style => _style ?? _original.Style;

		public bool Hidden => _original.Hidden;

		public IAction Action => _original.Action;

		public string ToggleItem => _original.ToggleItem;

		/// <summary>
		/// Initialization is passed through, so the wrapper holds no data state of its own.
		/// </summary>
		public void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			_original.Initialize(dataContext, properties);
		}

		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			return _original.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		}

		public bool IsDynamicallyHidden => _original.IsDynamicallyHidden;

		public string StyleName => _original.StyleName;

		public TargetDeviceKind TargetDevice => _original.TargetDevice;

		public bool KeepTogether => _original.KeepTogether;

		/// <summary>
		/// Key, Value, ContentValue and ValueExpression are all empty strings, so the wrapper
		/// carries no text.
		/// </summary>
		public string Key => string.Empty;

		public string Name { get; private set; }

		public DataElementStyle DataElementStyle => DataElementStyle.ElementNormal;

		public object Value => string.Empty;

		public string ContentValue => string.Empty;

		public IItemCollection<TabStop> TabStops { get; private set; }

		/// <summary>
		/// Growing, shrinking and shrink-to-fit are all off, so the size follows the original's
		/// Width and Height.
		/// </summary>
		public bool CanGrow => false;

		public bool CanShrink => false;

		public Characteristics Characteristics => Characteristics.None;

		public string ValueExpression => string.Empty;

		public bool ShrinkToFit => false;

		public float Angle => 0;

		public int HeadingLevel => 0;
	}
}
