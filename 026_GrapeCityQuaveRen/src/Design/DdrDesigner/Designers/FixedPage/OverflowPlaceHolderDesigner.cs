/*
 * Designer for an overflow placeholder on a fixed page. Through the parent fixed page's designer,
 * it finds the report item whose overflow name refers to this placeholder and that item's overflow
 * origin. When the origin is larger, it grows the placeholder and moves it back inside the page's
 * client area. It hides several data-output and interactivity properties and exposes OverflowName
 * as a shadow property. Its glyph shows the referencing item's name and is redrawn whenever any
 * item's OverflowName changes to or from this placeholder's name.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
	using FixedPage = GrapeCity.QuaveRen.PageReportModel.FixedPage;

	[ToolboxItem(false)]
	public sealed class OverflowPlaceHolderDesigner : ReportItemDesigner
	{
		/// <summary>
		/// Created lazily on the first ControlGlyph read and reused afterwards.
		/// </summary>
		OverflowBodyGlyph _controlGlyph;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			AccessibleName = component.Site.Name;
			// Runs after base initialization because it needs ReportItem and the designer host.
			SetOverflowItem();
		}

		[Browsable(false)]
		protected DesignVisibility ComponentVisibility { get; set; }

		/// <summary>
		/// Both Component and ReportItem are cast with as, so they are null when the component is
		/// not an OverflowPlaceHolder.
		/// </summary>
		public new OverflowPlaceHolder Component => ReportItem as OverflowPlaceHolder;

		internal new OverflowPlaceHolder ReportItem => base.ReportItem as OverflowPlaceHolder;

		public override void CopyReportItemProperties(ReportItem fromItem)
		{
		}

		public override Behavior.Glyph ControlGlyph => _controlGlyph ?? (_controlGlyph = new OverflowBodyGlyph(BehaviorService, this));

		protected override bool IsApplicable(string propertyName)
		{
			// These properties are never applicable to a placeholder; all others defer to the base
			// rule.
			if (propertyName == "DataElementName" || propertyName == "DataElementOutput" || propertyName == "Bookmark" || propertyName == "Label" || propertyName == "ToolTip" || propertyName == "RepeatWith")
				return false;

			return base.IsApplicable(propertyName);
		}

		private ReportItem _overflowItem = null;

		private ReportItem OverflowItem
		{
			get
			{
				// The cache is refreshed when it is empty or when the cached item's overflow name
				// no longer matches this placeholder's name (an ordinal, case-sensitive invariant
				// compare).
				if (_overflowItem == null || string.Compare(Utils.GetOverflowName(_overflowItem), ReportItem.Name, StringComparison.InvariantCulture) != 0)
				{
					SetOverflowItem();
				}
				return _overflowItem;
			}
		}

		/// <summary>
		/// Any early return leaves _overflowItem as it was; resizing happens only when a
		/// referencing item exists.
		/// </summary>
		private void SetOverflowItem()
		{
			var rep = GetFixedPage();
			if (rep == null)
				return;

			var designer = GetDesignerHost().GetDesigner(rep) as FixedPageDesigner;
			if (designer == null)
				return;

			_overflowItem = designer.FindReferencingOverflowItem(ReportItem);

			if (_overflowItem == null)
				return;

			var originSize = this.MinimalSize;

			// Nothing changes when the current size already covers the minimal size in both
			// dimensions.
			if (originSize.Width <= this.ComponentSize.Width && originSize.Height <= this.ComponentSize.Height)
				return;

			using (new DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(Component))
			{
				// Each dimension takes the larger value; for example, minimal 3×2 against current
				// 2×4 gives 3×4.
				var size = new DesignSize(
					originSize.Width > this.ComponentSize.Width ? originSize.Width : this.ComponentSize.Width,
					originSize.Height > this.ComponentSize.Height ? originSize.Height : this.ComponentSize.Height);

				SetShadowProperty("ComponentSize", size);

				var designSize = designer.GetClientSize();

				var top = ReportItem.Top;
				var left = ReportItem.Left;

				// Clamps the item back inside the page; for example, client height 10, Top 8 and
				// Height 3 gives top 7.
				if ((ReportItem.Top + ReportItem.Height) > designSize.Height)
					top = (designSize.Height - ReportItem.Height);

				if ((ReportItem.Left + ReportItem.Width) > designSize.Width)
					left = (designSize.Width - ReportItem.Width);

				var location = new DesignPoint(left, top);

				SetShadowProperty("ComponentLocation", location);
			}
		}

		FixedPage GetFixedPage()
		{

			// Returns null when there is no parent or when the enclosing data region is not a
			// FixedPage.
			var p = ReportItem.Parent;
			if (p == null)
				return null;
			return Utils.GetParentDataRegion(p) as FixedPage;
		}

		ReportItem GetOverflowOrigin()
		{
			var rep = GetFixedPage();
			if (rep == null)
				return null;

			var designer = GetDesignerHost().GetDesigner(rep) as FixedPageDesigner;
			if (designer == null)
				return null;

			// Reads OverflowItem, which may refresh the cached referencing item first.
			return designer.GetOverflowOrigin(OverflowItem);
		}

		protected internal override DesignSize MinimalSize
		{
			get
			{
				ReportItem origin = GetOverflowOrigin();

				// Without an origin, the base minimal size applies; otherwise the placeholder must
				// be at least the origin's width and height.
				if (origin == null)
					return base.MinimalSize;

				return new DesignSize(origin.Width, origin.Height);
			}
		}

		protected override void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
			if (e != null)
			{
				// Only OverflowName changes that involve this placeholder's name, as either the
				// old or the new value, invalidate the glyph so its label is repainted.
				if (e.Member != null && e.Member.Name == "OverflowName")
				{
					if (Equals(e.OldValue, ReportItem.Name) || Equals(e.NewValue, ReportItem.Name))
					{
						this.BehaviorService.Invalidate(this.ControlGlyph.Bounds);
					}
				}
			}
			base.OnComponentChanged(sender, e);
		}

		/// <summary>
		/// A private shadow property that forwards directly to the model's OverflowName, shown
		/// under the Data category.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyOverflowName, ResourceKey.PropertyOverflowNameDescription), Category("Data")]
		string OverflowName
		{
			get
			{
				return ReportItem.OverflowName;
			}
			set
			{
				ReportItem.OverflowName = value;
			}
		}

		private sealed class OverflowBodyGlyph : ControlBodyGlyph
		{
			/// <summary>
			/// For example, an item named TextBox1 gives "TextBox1 Overflow Placeholder"; with no
			/// referencing item the name part is empty.
			/// </summary>
			private const string OverflowNameFormat = "{0} Overflow Placeholder";
			private readonly OverflowPlaceHolderDesigner _designer;

			public OverflowBodyGlyph(BehaviorService behaviorService, OverflowPlaceHolderDesigner designer) : base(behaviorService, designer, null)
			{
				_designer = designer;
				Behavior = new MovableBehavior(designer);
			}

			public override void Paint(PaintEventArgs pe)
			{
				base.Paint(pe);

				// Paints a white background over the clip area, then a silver inset border at the
				// control's bounds in the adorner window.
				pe.Graphics.FillRectangle(Brushes.White, pe.ClipRectangle);
				Rectangle translatedBounds = _designer.BehaviorService.ControlRectInAdornerWindow(_designer);

				using (var pen = new Pen(Brushes.Silver))
				{
					pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
					var bounds = translatedBounds;
					pe.Graphics.DrawRectangle(pen, bounds);
				}
				// draw text
				using (Font textFont = GetTextFont())
				{
					var textBounds = pe.ClipRectangle;
					// Text is laid out 2 pixels inside the clip rectangle on every side.
					textBounds.Inflate(-2, -2);
					// The clone is centred both ways; if it is null, DrawString receives a null
					// format.
					var format = StringFormat.GenericDefault.Clone() as StringFormat;
					if (format != null)
					{
						format.LineAlignment = StringAlignment.Center;
						format.Alignment = StringAlignment.Center;
					}
					string text = _designer.OverflowItem == null ? string.Empty : _designer.OverflowItem.Name;
					pe.Graphics.DrawString(string.Format(OverflowNameFormat, text), textFont, Brushes.DimGray, textBounds, format);
				}
			}

			private static Font GetTextFont()
			{
				// A new 8-point sans-serif font is created for each paint and disposed by the
				// caller's using block.
				return new Font(FontFamily.GenericSansSerif.Name, 8);
			}
		}
	}
}
