using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Provides info on a ChartGallery component.
	/// </summary>
	public sealed class ChartGalleryInfo : UIInfoBase, IDisposable
	{
		/// <summary>
		/// 0.125 inch is 12 px at 96 DPI. It is shared by both spacings below, so changing it moves
		/// both.
		/// </summary>
		const float _defaultCheckBoxSpacing = 0.125F;

		private readonly ChartGalleryListBoxInfo _chartGalleryListBoxInfo;

		/// <summary>
		/// Initializes a new instance of the ChartGalleryInfo class
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="controlRendering"></param> 
		public ChartGalleryInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(controlRendering)
		{
			// The gallery owns this child and disposes it in Dispose.
			_chartGalleryListBoxInfo = new ChartGalleryListBoxInfo(serviceProvider, controlRendering);
		}

		/// <summary>
		/// Spacing between 3D control and ListBox
		/// </summary>
		public int ThreeDControlListBoxSpacing
		{
			get
			{
				// The value is recomputed through the renderer on every read, so it follows the
				// current DPI.
				return ControlRendering.InchesToPixelsY(_defaultCheckBoxSpacing);
			}
		}

		/// <summary>
		/// Spacing between Advanced Button and ListBox
		/// </summary>
		public int AdvancedButtonControlListBoxSpacing
		{
			get
			{
				return ControlRendering.InchesToPixelsY(_defaultCheckBoxSpacing);
			}
		}

		/// <summary>
		/// ListBox component info
		/// </summary>
		public ChartGalleryListBoxInfo ListBoxInfo
		{
			get
			{
				return _chartGalleryListBoxInfo;
			}
		}

		/// <summary>
		/// Disposes unmanaged resources
		/// </summary>
		public void Dispose()
		{
			if (_chartGalleryListBoxInfo != null)
			{
				// Disposing cascades into the title-bar font through the nested Dispose.
				_chartGalleryListBoxInfo.Dispose();
			}
		}

		/// <summary>
		/// Provides a ListBox component info.
		/// </summary>
		public sealed class ChartGalleryListBoxInfo : UIInfoBase, IDisposable
		{
			private readonly ChartAreaTitleBarInfo _chartAreaTitleBarInfo;
			private readonly ChartTypeSectionInfo _chartTypeSectionInfo;

			/// <summary>
			/// Initializes a new instance of the ChartGalleryListBoxInfo class
			/// </summary>
			/// <param name="serviceProvider"></param>
			/// <param name="controlRendering"></param>
			public ChartGalleryListBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
				: base(controlRendering)
			{
				// This title-bar info creates its own Font, which is why it is disposable.
				_chartAreaTitleBarInfo = new ChartAreaTitleBarInfo(serviceProvider, controlRendering);
				// The section info holds only the shared renderer font, so there is nothing for it
				// to dispose.
				_chartTypeSectionInfo = new ChartTypeSectionInfo(serviceProvider, controlRendering);
			}

			/// <summary>
			/// ChartAreaTitleBar component info
			/// </summary>
			public ChartAreaTitleBarInfo ChartAreaTitleBarInfo
			{
				get
				{
					return _chartAreaTitleBarInfo;
				}

			}

			/// <summary>
			/// ChartTypeSectionControl component info
			/// </summary>
			public ChartTypeSectionInfo ChartTypeSectionInfo
			{
				get
				{
					return _chartTypeSectionInfo;
				}
			}

			/// <summary>
			/// Disposes unmanaged resources
			/// </summary>
			public void Dispose()
			{
				if (_chartAreaTitleBarInfo != null)
				{
					// Only the title bar holds a font that this object created.
					_chartAreaTitleBarInfo.Dispose();
				}
			}
		}

		/// <summary>
		/// Provides a ChartAreaTitleBar component info.
		/// </summary>
		public sealed class ChartAreaTitleBarInfo : UIInfoBase, IDisposable
		{
			private Font _chartAreaTitleFont;

			/// <summary>
			/// Inches. 0.10417 is about 10 px at 96 DPI.
			/// </summary>
			private float _paddingLeft = 0.10417f;
			/// <summary>
			/// Inches. 0.197917 is about 19 px at 96 DPI.
			/// </summary>
			private float _headerHeight = 0.197917f;

			/// <summary>
			/// Initializes a new instance of the ChartAreaTitleBarInfo class
			/// </summary>
			/// <param name="serviceProvider"></param>
			/// <param name="controlRendering"></param>
			public ChartAreaTitleBarInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
				: base(controlRendering)
			{
				// This is a new bold copy of the renderer's list-header font. It belongs to this
				// object, so Dispose frees it without touching the shared original.
				_chartAreaTitleFont = new Font(this.ControlRendering.Fonts.ListHeader.FontFamily, this.ControlRendering.Fonts.ListHeader.Size, FontStyle.Bold);
			}

			/// <summary>
			/// ChartAreaTitle font.
			/// </summary>
			public Font TitleFont
			{
				get
				{
					return _chartAreaTitleFont;
				}
			}

			/// <summary>
			/// ChartAreaTitle Height.
			/// </summary>
			public int ChartAreaTitleBarHeight
			{
				get
				{
					return this.ControlRendering.InchesToPixelsY(_headerHeight);
				}
			}

			/// <summary>
			/// Spacing from Left Side of ChartTypeSection to the Legend title bar.
			/// </summary>
			public int ChartAreaPaddingLeft
			{
				get
				{
					return this.ControlRendering.InchesToPixelsX(_paddingLeft);
				}
			}

			/// <summary>
			/// Disposes unmanaged resources
			/// </summary>
			public void Dispose()
			{
				if (_chartAreaTitleFont != null)
				{
					_chartAreaTitleFont.Dispose();
				}
			}
		}

		/// <summary>
		/// Provides the ChartTypeSection component info.
		/// </summary>
		public sealed class ChartTypeSectionInfo : UIInfoBase
		{
			/// <summary>
			/// This refers to the renderer's shared font and is not created here, so it must not be
			/// disposed by this class.
			/// </summary>
			private Font _font;

			/// <summary>
			/// 0.020833 inch is 2 px at 96 DPI.
			/// </summary>
			private const float _paddingTop = 0.020833f;
			private const float _paddingBottom = 0.020833f;
			private const float _paddingLeft = 0.020833f;

			private readonly ChartTypeButtonInfo _chartTypeButtonInfo;

			/// <summary>
			/// Initializes a new instance of the ChartTypeSectionInfo class 
			/// </summary>
			/// <param name="serviceProvider"></param>
			/// <param name="controlRendering"></param>
			public ChartTypeSectionInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
				: base(controlRendering)
			{
				_font = this.ControlRendering.Fonts.ListItem;
				_chartTypeButtonInfo = new ChartTypeButtonInfo(serviceProvider, controlRendering);
			}

			/// <summary>
			/// Gets Chart Type Font 
			/// </summary>
			public Font ChartTypeFont
			{
				get
				{
					return _font;
				}
			}

			/// <summary>
			/// Provides ChartTypeButton component info.
			/// </summary>
			public ChartTypeButtonInfo ChartTypeButtonInfo
			{
				get
				{
					return _chartTypeButtonInfo;
				}
			}

			/// <summary>
			/// Padding from top of chartTypeSection to chart selection box
			/// </summary>
			public int ChartTypeSectionPaddingTop
			{
				get
				{
					return ControlRendering.InchesToPixelsY(_paddingTop);
				}
			}

			/// <summary>
			/// Padding from bottom of chartTypeSection to chart selection box
			/// </summary>
			public int ChartTypeSectionPaddingBottom
			{
				get
				{
					return ControlRendering.InchesToPixelsY(_paddingBottom);
				}
			}

			/// <summary>
			/// Padding from left of chartTypeSection to chart selection box
			/// </summary>
			public int ChartTypeSectionPaddingLeft
			{
				get
				{
					return ControlRendering.InchesToPixelsX(_paddingLeft);
				}
			}
		}

		/// <summary>
		/// Provides the ChartTypeButton component info.
		/// </summary>
		public sealed class ChartTypeButtonInfo : UIInfoBase
		{
			private const float _textSpacing = 0f;
			/// <summary>
			/// 0.52083 inch is 50 px at 96 DPI.
			/// </summary>
			private const float _initialWidth = 0.52083f;
			/// <summary>
			/// 0.625 inch is 60 px at 96 DPI.
			/// </summary>
			private const float _initialHeight = 0.625f;
			/// <summary>
			/// 0.72919 inch is 70 px at 96 DPI.
			/// </summary>
			private const float _initialSimpleTypesHeight = 0.72919f;

			/// <summary>
			/// Initializes a new instance of the ChartTypeButtonInfo class.
			/// </summary>
			/// <param name="serviceProvider"></param>
			/// <param name="controlRendering"></param>
			public ChartTypeButtonInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
				: base(controlRendering)
			{
			}

			/// <summary>
			/// Spacing between ChartTypeButtons
			/// </summary>
			public int TextSpacing
			{
				get
				{
					return ControlRendering.InchesToPixelsY(_textSpacing);
				}
			}

			/// <summary>
			/// Initial height of the ChartTypeButtons
			/// </summary>
			public int InitialHeight
			{
				get
				{
					return ControlRendering.InchesToPixelsY(_initialHeight);
				}
			}

			/// <summary>
			/// Initial width of the ChartTypeButtons
			/// </summary>
			public int InitialWidth
			{
				get
				{
					// Width is converted with the vertical DPI, so it matches InchesToPixelsX only
					// when the horizontal and vertical DPI are equal.
					return ControlRendering.InchesToPixelsY(_initialWidth);
				}
			}

			/// <summary>
			/// Initial height of the SimpleChartTypeButtons
			/// </summary>
			public int InitialSimpleButtonHeight
			{
				get
				{
					return ControlRendering.InchesToPixelsY(_initialSimpleTypesHeight);
				}
			}
		}
	}
}
