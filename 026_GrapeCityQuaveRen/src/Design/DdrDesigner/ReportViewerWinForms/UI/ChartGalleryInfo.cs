/*
 * Supplies layout measurements and fonts for a chart gallery list box. ChartGalleryInfo builds a
 * ChartGalleryListBoxInfo, which builds a title-bar info and a chart-type section info, and the
 * section builds a button info, all with the same IControlRendering. Sizes are kept as inch values
 * and converted to pixels through ControlRendering on every property read, so nothing is cached.
 * Disposal runs down the chain from ChartGalleryInfo to the title bar's bold font, the only Font
 * this file creates.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Summary description for ChartGalleryInfo.
	/// </summary>
	public sealed class ChartGalleryInfo :
		UIInfoBase,
		IDisposable
	{
		#region Construction
		
		/// <summary>
		/// Both spacing properties below read this one inch value, so changing it moves the 3D list
		/// box spacing and the advanced button spacing together.
		/// </summary>
		private const float			_defaultCheckBoxSpacing			= 0.125f;
		private readonly ChartGalleryListBoxInfo _chartGalleryListBoxInfo;

		/// <inheritdoc/>
		public ChartGalleryInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
		{
			// Built with the same provider and rendering as the gallery; the gallery owns it and
			// releases it in Dispose.
			_chartGalleryListBoxInfo = new ChartGalleryListBoxInfo(serviceProvider, controlRendering);
		}

		#endregion

		#region Public Properties
		public int ThreeDControlListBoxSpacing
		{
			get { return ControlRendering.InchesToPixelsY(_defaultCheckBoxSpacing); }
		}

		public int AdvancedButtonControlListBoxSpacing
		{
			get { return ControlRendering.InchesToPixelsY(_defaultCheckBoxSpacing); }
		}

		public ChartGalleryListBoxInfo ListBoxInfo
		{
			get { return _chartGalleryListBoxInfo; }
		}
		#endregion

		#region IDisposable
		/// <summary>
		/// Forwards to the list box info, which disposes the title bar's bold font, so TitleFont
		/// must not be drawn with after this call.
		/// </summary>
		public void Dispose()
		{
			if(_chartGalleryListBoxInfo != null)
				_chartGalleryListBoxInfo.Dispose();
		}
		#endregion

		#region ChartGalleryListBoxInfo Internal Class

		/// <summary>
		/// Groups the title bar metrics and the chart-type section metrics that the gallery list
		/// box lays out.
		/// </summary>
		public sealed class ChartGalleryListBoxInfo : UIInfoBase, IDisposable
		{
			private readonly ChartAreaTitleBarInfo _chartAreaTitleBarInfo;
			private readonly ChartTypeSectionInfo _chartTypeSectionInfo;

			/// <inheritdoc/>
			public ChartGalleryListBoxInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
			{
				_chartAreaTitleBarInfo = new ChartAreaTitleBarInfo(serviceProvider, controlRendering);
				_chartTypeSectionInfo = new ChartTypeSectionInfo(serviceProvider, controlRendering);
			}

			public ChartAreaTitleBarInfo ChartAreaTitleBarInfo
			{
				get { return _chartAreaTitleBarInfo; }
			}

			public ChartTypeSectionInfo ChartTypeSectionInfo
			{
				get { return _chartTypeSectionInfo; }
			}

			/// <inheritdoc/>
			public void Dispose()
			{
				// ChartTypeSectionInfo does not implement IDisposable, so the title bar info is
				// the only child released here.
				if (_chartAreaTitleBarInfo != null)
					_chartAreaTitleBarInfo.Dispose();
			}
		}
		#endregion

		#region ChartAreaTitleBarInfo Internal Class

		public sealed class ChartAreaTitleBarInfo : UIInfoBase, IDisposable
		{
			private Font _chartAreaTitleFont;
			/// <summary>
			/// Inch values, converted along X for the padding and along Y for the header height
			/// when read.
			/// </summary>
			private float _paddingLeft = 0.10417f;
			private float _headerHeight = 0.197917f;
			/// <inheritdoc/>
			public ChartAreaTitleBarInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
			{
				// A new bold Font is created from the list header's family and size; this instance
				// belongs to this class and is released in Dispose.
				_chartAreaTitleFont = new Font(ControlRendering.Fonts.ListHeader.FontFamily,
					ControlRendering.Fonts.ListHeader.Size, FontStyle.Bold);
				
			}

			public Font TitleFont
			{
				get { return _chartAreaTitleFont; }
			}
			public int ChartAreaTitleBarHeight
			{
				get { return ControlRendering.InchesToPixelsY(_headerHeight);}
			}
			public int ChartAreaPaddingLeft
			{
				get { return ControlRendering.InchesToPixelsX(_paddingLeft); }
			}

			/// <inheritdoc/>
			public void Dispose()
			{
				if (_chartAreaTitleFont != null) _chartAreaTitleFont.Dispose();
			}
		}

		#endregion

		#region ChartTypeSectionInfo Internal Class
		public sealed class ChartTypeSectionInfo : UIInfoBase
		{
			private Font _font;
			/// <summary>
			/// All three paddings share one inch value; top and bottom convert along Y and left
			/// along X.
			/// </summary>
			private const float _paddingTop = 0.020833f;
			private const float _paddingBottom = 0.020833f;
			private const float _paddingLeft = 0.020833f;
			private readonly ChartTypeButtonInfo _chartTypeButtonInfo;

			/// <inheritdoc/>
			public ChartTypeSectionInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
			{
				// Keeps the font object returned by ControlRendering.Fonts.ListItem rather than
				// creating one, so this class does not dispose it.
				_font = ControlRendering.Fonts.ListItem;
				_chartTypeButtonInfo = new ChartTypeButtonInfo(serviceProvider, controlRendering);
			}

			public Font ChartTypeFont
			{
				get { return _font; }
			}

			public ChartTypeButtonInfo ChartTypeButtonInfo
			{
				get { return _chartTypeButtonInfo; }
			}
			public int ChartTypeSectionPaddingTop
			{
				get { return ControlRendering.InchesToPixelsY(_paddingTop); }
			}

			public int ChartTypeSectionPaddingBottom
			{
				get { return ControlRendering.InchesToPixelsY(_paddingBottom); }
			}

			public int ChartTypeSectionPaddingLeft
			{
				get { return ControlRendering.InchesToPixelsX(_paddingLeft); }
			}
		}
		#endregion

		#region ChartTypeButtonInfo Internal Class
		public sealed class ChartTypeButtonInfo : UIInfoBase
		{
			/// <summary>
			/// Zero inches, so TextSpacing returns whatever InchesToPixelsY yields for zero.
			/// </summary>
			private const float _textSpacing = 0.000000f;
			private const float _initialWidth = 0.52083f;
			private const float _initialHeight = 0.625f;
			/// <summary>
			/// Simple chart types get a taller button than InitialHeight: 0.72919 inch against
			/// 0.625 inch.
			/// </summary>
			private const float _initialSimpleTypesHeight = 0.72919f;

			/// <inheritdoc/>
			public ChartTypeButtonInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
			{
			}

			public int TextSpacing
			{
				get { return ControlRendering.InchesToPixelsY(_textSpacing); }
			}

			public int InitialHeight
			{
				get { return ControlRendering.InchesToPixelsY(_initialHeight); }
			}

			public int InitialWidth
			{
				get { return ControlRendering.InchesToPixelsY(_initialWidth); }
			}

			public int InitialSimpleButtonHeight
			{
				get { return ControlRendering.InchesToPixelsY(_initialSimpleTypesHeight); }
			}
		}
		#endregion
	}
}
