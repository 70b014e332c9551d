/*
 * Provides design-time support for an overflow placeholder on a fixed page. It finds the report
 * item whose overflow name points at this placeholder and enlarges the placeholder to at least the
 * size of that item's overflow origin. It also moves the placeholder back inside the page client
 * area and paints it as a white box with a silver border and a centered caption. The overflow item
 * is cached and looked up again on demand whenever its overflow name stops matching the
 * placeholder's name. Several data and navigation properties are reported as not applicable.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
	/// <export/>
	[ToolboxItem(false)]
	public sealed class OverflowPlaceHolderDesigner : ReportItemDesigner
	{
		private OverflowBodyGlyph _controlGlyph;
		private ReportItem _overflowItem;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			AccessibleName = component.Site.Name;
			// Runs after base.Initialize because the lookup goes through ReportItem and the
			// designer host, which the base sets up.
			SetOverflowItem();
		}

		[Browsable(false)]
		protected DesignVisibility ComponentVisibility { get; set; }

		/// <summary>
		/// Gets the component associated with the designer.
		/// </summary>
		public OverflowPlaceHolder Component => base.ReportItem as OverflowPlaceHolder;

		internal OverflowPlaceHolder ReportItem
		{
			get
			{
				return base.ReportItem as OverflowPlaceHolder;
			}
		}

		/// <summary>
		/// Intentionally empty: copying properties from another item has no effect on a
		/// placeholder.
		/// </summary>
		public override void CopyReportItemProperties(ReportItem fromItem)
		{
		}

		/// <summary>
		/// Returns glyph of the current designer
		/// </summary>
		public override Glyph ControlGlyph => _controlGlyph ??= new OverflowBodyGlyph(BehaviorService, this);

		/// <summary>
		/// DataElementName, DataElementOutput, Bookmark, Label, ToolTip and RepeatWith always yield
		/// false; any other name falls back to the base rule.
		/// </summary>
		protected override bool IsApplicable(string propertyName)
		{
			return propertyName == nameof(OverflowPlaceHolder.DataElementName) ||
			       propertyName == nameof(OverflowPlaceHolder.DataElementOutput) ||
			       propertyName == nameof(OverflowPlaceHolder.Bookmark) ||
			       propertyName == nameof(OverflowPlaceHolder.Label) ||
			       propertyName == nameof(OverflowPlaceHolder.ToolTip) ||
			       propertyName == nameof(OverflowPlaceHolder.RepeatWith)
				? false
				: base.IsApplicable(propertyName);
		}

		private ReportItem OverflowItem
		{
			get
			{
				// The cache is stale when it is empty or when the cached item's overflow name no
				// longer equals this placeholder's name under an invariant-culture comparison, for
				// example after the item's OverflowName is edited.
				if (_overflowItem == null ||
				    string.Compare(_overflowItem.GetOverflowName(), ReportItem.Name, StringComparison.InvariantCulture) !=
				    0)
				{
					SetOverflowItem();
				}
				return _overflowItem;
			}
		}

		/// <summary>
		/// Leaves _overflowItem untouched when no page or page designer is found, but sets it to
		/// null when the page designer finds no referencing item.
		/// </summary>
		private void SetOverflowItem()
		{
			var page = GetFixedPage();
			if (page == null)
			{
				return;
			}

			var designer = GetDesignerHost().GetDesigner(page) as FixedPageDesigner;
			if (designer == null)
			{
				return;
			}

			_overflowItem = designer.FindReferencingOverflowItem(ReportItem);
			if (_overflowItem == null)
			{
				return;
			}

			DesignSize minSize = MinimalSize;
			// Already at least as large as the minimal size in both dimensions, so no update is
			// needed.
			if (minSize.Width <= ComponentSize.Width && minSize.Height <= ComponentSize.Height)
			{
				return;
			}
			using (var u = new ComponentUpdate(Component))
			{
				// Each dimension takes the larger of the minimal and current values, so a minimal
				// 2in x 1in and a current 1.5in x 3in give 2in x 3in.
				DesignSize cSize = new DesignSize(
					minSize.Width > ComponentSize.Width ? minSize.Width : ComponentSize.Width,
					minSize.Height > ComponentSize.Height ? minSize.Height : ComponentSize.Height);
				SetShadowProperty(nameof(ComponentSize), cSize);
				var parent = _overflowItem.Parent;
				DesignSize clientSize = designer.GetClientSize();
				Length top = ReportItem.Top;
				Length left = ReportItem.Left;
				// Pulls the item back so its far edge stays inside the client area; with top 9in,
				// height 2in and client height 10in, top becomes 8in.
				if (ReportItem.Top + ReportItem.Height > clientSize.Height)
				{
					top = clientSize.Height - ReportItem.Height;
				}
				if (ReportItem.Left + ReportItem.Width > clientSize.Width)
				{
					left = clientSize.Width - ReportItem.Width;
				}
				SetShadowProperty(nameof(ComponentLocation), new DesignPoint(left, top));
			}
		}

		/// <summary>
		/// Looks up the enclosing data region from the placeholder's parent; returns null if there
		/// is no parent or the region is not a FixedPage.
		/// </summary>
		private FixedPage GetFixedPage()
		{
			var origin = ReportItem.Parent;
			if (origin == null)
			{
				return null;
			}
			return origin.GetParentDataRegion() as FixedPage;
		}

		/// <summary>
		/// Asks the page designer for the origin of the current OverflowItem, which may trigger a
		/// fresh lookup; returns null without a page or designer.
		/// </summary>
		private ReportItem GetOverflowOrigin()
		{
			var page = GetFixedPage();
			if (page == null)
				return null;
			var designer = GetDesignerHost().GetDesigner(page) as FixedPageDesigner;
			return designer?.GetOverflowOrigin(OverflowItem);
		}

		/// <overloads>
		/// The container verifies the location and size of the component.
		/// </overloads>
		/// 
		/// <summary>
		/// The container verifies the minimum possible size of the component.
		/// </summary>
		/// 
		/// <remarks>
		/// With this method the container verifies the minimum possible size of the component (the size of the item whose content overflows into the placeholder).
		/// </remarks>
		/// 
		protected internal override DesignSize MinimalSize
		{
			// Falls back to the base minimum when no origin is known.
			get
			{
				var origin = GetOverflowOrigin();
				if (origin == null)
					return base.MinimalSize;
				return new DesignSize(origin.Width, origin.Height);
			}
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Repaints only when an OverflowName change links an item to, or unlinks it from, this
			// placeholder, that is when the old or new value is this placeholder's name.
			if (e?.Member != null && e.Member.Name == nameof(ReportItem.OverflowName) &&
			( e.OldValue == (object)ReportItem.Name||
			  e.NewValue == (object)ReportItem.Name))
			{
				BehaviorService.Invalidate(ControlGlyph.Bounds);
			}
			base.OnComponentChanged(sender, e);
		}

		/// <summary>
		/// Exposes the placeholder's own OverflowName in the Data category, reading and writing
		/// straight through to the report item.
		/// </summary>
		[ShadowPropertyAttribute("PropertyOverflowName", "PropertyOverflowNameDescription")]
		[Category("Data")]
		private string OverflowName
		{
			get => ReportItem.OverflowName;
			set => ReportItem.OverflowName = value;

		}

		/// <summary>
		/// Uses GhostBehavior as its interaction behavior.
		/// </summary>
		private sealed class OverflowBodyGlyph : ControlBodyGlyph
		{
			private readonly OverflowPlaceHolderDesigner _designer;
			private const string OverflowNameFormat = "{0} Overflow Placeholder";

			public OverflowBodyGlyph(BehaviorService behaviorService, OverflowPlaceHolderDesigner designer) : base(behaviorService, designer, null)
			{
				_designer = designer;
				Behavior = new GhostBehavior(designer);
			}


			public override void Paint(PaintEventArgs pe)
			{
				base.Paint(pe);
				// Whitens the clip area over whatever the base painted, before drawing the border
				// and caption.
				pe.Graphics.FillRectangle(Brushes.White, pe.ClipRectangle);
				var rectangle = _designer.BehaviorService.ControlRectInAdornerWindow((IDesigner)_designer);
				using (var pen = new Pen(Brushes.Silver)
				{
					Alignment = PenAlignment.Inset
				})
				{
					pe.Graphics.DrawRectangle(pen, rectangle);
				}
				// A new font is made on every paint and disposed in finally, even if drawing
				// throws.
				var textFont = GetTextFont();
				try
				{
					var inflate = pe.ClipRectangle;
					inflate.Inflate(-2, -2); //margins to label

					// Cloned so that setting the alignment does not alter the shared
					// GenericDefault instance.
					var format = StringFormat.GenericDefault.Clone() as StringFormat;
					if (format != null)
					{

						format.LineAlignment = StringAlignment.Center;
						format.Alignment = StringAlignment.Center;

					}
					// With no overflow item the caption becomes " Overflow Placeholder" with an
					// empty name.
					var id = _designer.OverflowItem == null ? string.Empty : _designer.OverflowItem.Name;
					pe.Graphics.DrawString(string.Format(OverflowNameFormat, id), textFont, Brushes.DimGray, inflate, format);
				}
				finally
				{
					textFont?.Dispose();
				}
			}

			private static Font GetTextFont()
			{
				return new Font(FontFamily.GenericSansSerif.Name, 8);
			}

		}
	}
}
