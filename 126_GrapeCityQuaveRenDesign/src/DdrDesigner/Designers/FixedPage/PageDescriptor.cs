/*
 * Exposes a fixed page's settings to the property grid, reading and writing the Page model and the
 * FixedPageDesigner given to Initialize, which must run before any property is used. Setters wrap
 * their changes in a ComponentUpdate on the parent component. PaperOrientation and PageSize
 * cooperate through _setPageSizeFromOrientation so that a change of orientation rotates the size
 * only once. PaperSize is a small value pairing a display name with a width and height.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
	#region PageDescriptor
	/// <summary>
	/// Represents report page
	/// </summary>
	internal sealed class PageDescriptor : ReportItemCustomTypeDescriptor, IReportItemChild, IMarginsDesigner
	{
		/// <summary>
		/// Only these five style properties are handed to the StyleDesigner built in Initialize.
		/// </summary>
		private static readonly Styles[] StylesArray = new Styles[] { Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };
		private FixedPageDesigner _designer;

		private StyleDesigner _styleDesigner;
		/// <summary>
		/// The model page keeps only width and height, so the chosen paper name is remembered here
		/// and joined to the active page size by the PageSize getter; it stays empty until a size
		/// is assigned.
		/// </summary>
		private string _paperSizeName = string.Empty;
		/// <summary>
		/// Set only by the PaperOrientation setter, then read and cleared by the PageSize setter.
		/// </summary>
		private bool _setPageSizeFromOrientation;

		#region Properties

		/// <summary>
		/// Gets the parent report page
		/// </summary>
		public ReportItem Parent
		{
			get { return _designer.Component; }
		}

		internal DesignerVerbCollection Verbs
		{
			get { return _designer.Verbs; }
		}

		internal GrapeCity.QuaveRen.PageReportModel.Page Page { get; private set; }

		protected override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		public override StyleDesigner StyleDesigner
		{
			get { return _styleDesigner; }
		}

		[ShadowProperty("PropertyFixedLayout", "PropertyFixedLayoutDescription"), Category("Data"), DisplayName("FixedLayout")]
		internal DesignFixedLayout FixedLayout
		{
			get { return new DesignFixedLayout(this, _designer.FixedPage.DataSetName, _designer.FixedPage.Grouping); }
			set
			{
				using (new ComponentUpdate(Parent))
				{
					_designer.FixedPage.DataSetName = value.DataSetName;
					_designer.FixedPage.Grouping = value.Grouping;
				}
			}
		}

		[Category("Data")]
		[ShadowProperty("PropertyThrowIfPlaceHoldersEmptyName", "PropertyThrowIfPlaceHoldersEmptyDescription")]
		private bool ThrowIfPlaceHoldersEmpty
		{
			// Reports false when there is no active page, and the setter then drops the value.
			get { return _designer.ActivePage != null && _designer.ActivePage.ThrowIfPlaceHoldersEmpty; }
			set
			{
				if (_designer.ActivePage != null)
				{
					using (new ComponentUpdate(Parent))
					{
						_designer.ActivePage.ThrowIfPlaceHoldersEmpty = value;
					}
				}
			}
		}

		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[ShadowProperty("PropertyHidden", "PropertyHiddenDescription"), Category("Appearance")]
		private ExpressionInfo Hidden
		{
			// Yields null when there is no active page.
			get { return _designer.ActivePage != null ? _designer.ActivePage.Visibility.Hidden : null; }
			set
			{
				QuaveRen.PageReportModel.Visibility visibility = _designer.ActivePage.Visibility;
				using (new ComponentUpdate(Parent))
				{
					visibility.Hidden = value;
				}
			}
		}

		[ShadowProperty("PropertyPageSize", "PropertyPageSizeDescription")]
		[LocalizedCategory("Layout"), TypeConverter(typeof(PaperSizeTypeConverter))]
		internal PaperSize PageSize
		{
			get
			{
				DesignSize size = _designer.GetActivePageSize();
				var paperSize = new PaperSize(_paperSizeName, size.Width, size.Height);

				return paperSize;
			}
			set
			{
				using (new ComponentUpdate(Parent))
				{
					_paperSizeName = value.Name;

					// A size chosen directly while in landscape is turned sideways when taller
					// than wide, e.g. 8.5 x 11 becomes 11 x 8.5; this is skipped when the
					// orientation setter has already rotated it.
					if (!_setPageSizeFromOrientation)
					{
						if (PaperOrientation == PaperOrientation.Landscape)
						{
							if (value.Height > value.Width)
							{
								value = value.Rotate();
							}
						}
					}
					// Cleared so the next direct assignment is normalized again.
					_setPageSizeFromOrientation = false;

					DesignSize size = new DesignSize(value.Width, value.Height);
					// RestrictSize returns a different size when the new page cannot hold the
					// current margins, and the switch is refused before any width or height is
					// written.
					if (ReportDesigner.RestrictSize(_designer.GetActivePageMargins(), size, Page) != size)
					{
						throw new ArgumentException(CommonResources.CannotSwitchPaperSize);
					}
					// A zero width or height is rejected; width is assigned before height is
					// checked.
					Page.Width = !value.Width.IsZero ? value.Width : throw new ArgumentException(CommonResources.Invalid_Grid_Value_Exception);
					Page.Height = !value.Height.IsZero ? value.Height : throw new ArgumentException(CommonResources.Invalid_Grid_Value_Exception);

					// Pushes the new size to the other pages and resizes the root designer's
					// surface.
					_designer.SynchronizeFixedPageWithPages(true, true);
					_designer.UpdateRootDesignerSize();
				}
			}
		}

		[ShadowProperty("PropertyMargins", "PropertyMarginsDescription")]
		[LocalizedCategory("Layout"), TypeConverter(typeof(DesignMarginsConverter))]
		public DesignMargins Margins
		{
			get { return _designer.GetActivePageMargins(); }
			set
			{
				using (new ComponentUpdate(Parent))
				{
					// The requested margins are clamped against the current margins, the component
					// size and the page, so the values stored may differ from the ones given.
					DesignMargins restricted = ReportDesigner.RestrictMargins(Margins, _designer.ComponentWidth, _designer.ComponentHeight, value, Page);
					Page.LeftMargin = restricted.Left;
					Page.RightMargin = restricted.Right;
					Page.TopMargin = restricted.Top;
					Page.BottomMargin = restricted.Bottom;

					// Moving margins shifts the content area, so child designers are repositioned.
					_designer.UpdateChildDesignersPlacement();
				}
			}
		}

		[ShadowProperty("PropertyPaperOrientation", "PropertyPaperOrientationDescription")]
		[LocalizedCategory("Layout")]
		[DefaultValue(PaperOrientation.Portrait)]
		[NotifyParentProperty(true)]
		public PaperOrientation PaperOrientation
		{
			get { return Page.PaperOrientation; }
			set
			{
				// Returning on an unchanged value keeps the size from being rotated twice.
				if (PaperOrientation == value)
				{
					return;
				}

				using (new ComponentUpdate(Parent))
				{
					_setPageSizeFromOrientation = true;
					Page.PaperOrientation = value;
					// E.g. Portrait 8.5 x 11 to Landscape: the flag is set, the size is swapped to
					// 11 x 8.5 and assigned, and the PageSize setter skips its own landscape
					// check.
					PageSize = PageSize.Rotate();
				}
			}
		}

		#endregion

		/// <summary>
		/// The designer and page are stored first because the properties and registration steps
		/// read them.
		/// </summary>
		internal void Initialize(FixedPageDesigner designer, QuaveRen.PageReportModel.Page page)
		{
			_designer = designer;
			Page = page;
			_styleDesigner = new StyleDesigner(page.Style, StyleProperties, false);
			RegisterStyles(page);
			RegisterPageItems(page);
		}

		private void RegisterPageItems(GrapeCity.QuaveRen.PageReportModel.Page owner)
		{
			// The loop body runs at most once, ending on the break or the early return.
			for (var item = owner; item != null;)
			{
				// Without an IReportDesignerFactory service on the site, nothing is registered.
				if (!(((Component) _designer.ReportItem).Site.GetService(typeof(IReportDesignerFactory)) is IReportDesignerFactory rootDesigner))
				{
					return;
				}

				foreach (ReportItem itm in item.ReportItems)
				{
					// A designer is requested for each direct report item of the page.
					var designer = rootDesigner.GetDesigner(itm) as ReportItemDesigner;
				}

				break;
			}
		}
	}
	#endregion

	#region PaperSize
	
	/// <summary>
	/// Holds a named paper size; the name is hidden from the grid and shown as the text.
	/// </summary>
	internal struct PaperSize
	{
		public PaperSize(string name, Length width, Length height) : this()
		{
			Name = name;
			Width = width;
			Height = height;
		}

		[Browsable(false)]
		public string Name { get; private set; }

		[TypeConverter(typeof(LengthConverter))]
		public Length Width { get; set; }

		[TypeConverter(typeof(LengthConverter))]
		public Length Height { get; set; }

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Keeps the name and swaps width and height.
		/// </summary>
		public PaperSize Rotate()
		{
			return new PaperSize(Name, Height, Width);
		}

		public bool IsLandscape()
		{
			// A square page counts as not landscape.
			return Width > Height;
		}
	}
	#endregion
	
}
