/*
 * Presents a fixed page to the property grid. It exposes a limited set of style properties and
 * data settings, and it writes changes back through its FixedPageDesigner. Initialize must run
 * before any member is used, because it sets the designer, the page and the style designer that
 * every other member reads.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
	internal sealed class PageDescriptor : ReportItemCustomTypeDescriptor, IReportItemChild
	{
		private FixedPageDesigner _designer;
		private StyleDesigner _styleDesigner;
		/// <summary>
		/// Limits the style properties shown for the page to these five.
		/// </summary>
		private static readonly Styles[] StylesArray = { Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };

		internal void Initialize(FixedPageDesigner designer, Page page)
		{
			_designer = designer;
			Page = page;
			_styleDesigner = new StyleDesigner(page.Style, StyleProperties);
			RegisterStyles(page);
		}

		public ReportItem Parent => _designer.Component;

		internal DesignerVerbCollection Verbs => _designer.Verbs;

		internal Page Page { get; private set; }

		protected override Styles[] StyleProperties => StylesArray;

		public override StyleDesigner StyleDesigner => _styleDesigner;

		[DisplayName("FixedLayout")]
		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyFixedLayout, ResourceKey.PropertyFixedLayoutDescription)]
		internal DesignFixedLayout FixedLayout
		{
			// Each read builds a new DesignFixedLayout from the designer's fixed page. The setter
			// writes both values inside a single ComponentUpdate scope on Parent.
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
		[ShadowProperty(ResourceKey.PropertyThrowIfPlaceHoldersEmptyName, ResourceKey.PropertyThrowIfPlaceHoldersEmptyDescription)]
		private bool ThrowIfPlaceHoldersEmpty
		{
			// Reads as false when there is no active page. Writes are ignored in that case.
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
	}
}
