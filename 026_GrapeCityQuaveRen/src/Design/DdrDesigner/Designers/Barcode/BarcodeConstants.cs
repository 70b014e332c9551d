using System;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.SectionReportModel;
using BarCodeCaptionPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition;
using Pdf417Type = GrapeCity.QuaveRen.Rendering.Components.Barcode.Pdf417Type;
using Model = GrapeCity.QuaveRen.Rendering.Components.Barcode.Model;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
	/// <summary>
	/// This class holds designer property names, each prefixed with "dd:", together with the
	/// default value for each one. Most defaults are compile-time constants. The quiet zone
	/// defaults and the encoding default depend on culture or resources, so they are resolved
	/// lazily and cached in static fields. The static fields are not synchronized, so concurrent
	/// first reads may each do the lookup, and the last write wins.
	/// </summary>
	internal static class BarcodeConstants
    {
		#region SupplementConstants

		/// <summary>
		/// <see cref="SupplementOptions.NWRatio"/>
		/// </summary>
		internal const string NWRatioPropertyName = "dd:NWRatio";

		/// <summary>
		/// Default value for <see cref="SupplementOptions.NWRatio"/>
		/// </summary>
		internal const float NWRatioDefault = 0f;

		/// <summary>
		/// <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal const string QuietZoneLeftPropertyName = "dd:QuietZone.Left";

		/// <summary>
		/// <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal const string QuietZoneRightPropertyName = "dd:QuietZone.Right";

		/// <summary>
		/// <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal const string QuietZoneTopPropertyName = "dd:QuietZone.Top";

		/// <summary>
		/// <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal const string QuietZoneBottomPropertyName = "dd:QuietZone.Bottom";

		/// <summary>
		/// Default value for <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal static Length QuietZoneDefault
		{
			// This is the default for the left and right quiet zones. The top and bottom zones
			// have their own defaults below, because the culture service supplies separate values
			// for them.
			get
			{
				// An undefined Length means the default has not been resolved yet. The culture
				// service is asked only on the first read, and the result is kept in the static
				// field after that.
				if (_quietZoneDefault.IsUndefined)
				{
					// If the DesignerCultureService is not registered, the as cast gives null and
					// the property access throws a NullReferenceException. If the service returns
					// an undefined Length, nothing is cached and the service is asked again on
					// every read.
					_quietZoneDefault = (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).BarcodeQuietZoneDefault;
				}
				// Once a defined value has been stored, later changes to the culture service's
				// default are not picked up by this property.
				return _quietZoneDefault;
			}
		}

		/// <summary>
		/// This field starts as default(Length). The getter relies on that starting value reporting
		/// IsUndefined, which is what sets off the first lookup.
		/// </summary>
		private static Length _quietZoneDefault;

		/// <summary>
		/// Default value for <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal static Length QuietZoneTopDefault
		{
			get
			{
				// This uses the same lazy pattern as QuietZoneDefault but keeps its own cache, so
				// top, bottom and side defaults are resolved separately.
				if (_quietZoneTopDefault.IsUndefined)
				{
					// This reads the top-specific value from the culture service, which may differ
					// from the left and right default.
					_quietZoneTopDefault = (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService).BarcodeQuietZoneTopDefault;
				}
				// Once a defined value has been stored, this returns it without asking the service
				// again.
				return _quietZoneTopDefault;
			}
		}
		/// <summary>
		/// This field starts undefined, so the first read of QuietZoneTopDefault asks the culture
		/// service.
		/// </summary>
		private static Length _quietZoneTopDefault;

		/// <summary>
		/// Default value for <see cref="SupplementOptions.QuietZone"/>
		/// </summary>
		internal static Length QuietZoneBottomDefault
		{
			get
			{
				// This uses the same lazy pattern as QuietZoneDefault but keeps its own cache for
				// the bottom edge.
				if (_quietZoneBottomDefault.IsUndefined)
				{
					// This reads the bottom-specific value from the culture service. A missing
					// service throws a NullReferenceException here in the same way as for the
					// other edges.
					_quietZoneBottomDefault =
						(GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService)
						.BarcodeQuietZoneBottomDefault;
				}
				// Once a defined value has been stored, this returns it without asking the service
				// again.
				return _quietZoneBottomDefault;
			}
		}

		/// <summary>
		/// This field starts undefined, so the first read of QuietZoneBottomDefault asks the
		/// culture service.
		/// </summary>
		private static Length _quietZoneBottomDefault;

		#endregion SupplementConstants

		#region BarCodeConstants

		/// <summary>
		/// <see cref="BarCode.NarrowBarWidthMm"/>
		/// </summary>
		internal const string NarrowBarWidthPropertyName = "dd:NarrowBarWidth";

		/// <summary>
		/// <see cref="BarCode.BarHeightMm"/>
		/// </summary>
		internal const string BarHeightPropertyName = "dd:BarHeight";

		/// <summary>
		/// <see cref="BarCode.Spacing"/>
		/// </summary>
		internal const string SupplementSpacingPropertyName =
			"dd:SupplementOptions.SupplementSpacing";

		/// <summary>
		/// <see cref="BarCode.DataMatrixEcc000_140SymbolSize"/>
		/// </summary>
		internal const string DataMatrixEcc000_140SymbolSizePropertyName =
			"dd:DataMatrixOptions.Ecc000_140SymbolSize";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixEcc000_140SymbolSize"/>
		/// </summary>
		internal const DataMatrixEcc000_140SymbolSize
			DataMatrixEcc000_140SymbolSizeDefault = DataMatrixEcc000_140SymbolSize.Auto;

		/// <summary>
		/// <see cref="BarCode.DataMatrixEcc200EncodingMode"/>
		/// </summary>
		internal const string DataMatrixEcc200EncodingModePropertyName =
			"dd:DataMatrixOptions.Ecc200EncodingMode";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixEcc200EncodingMode"/>
		/// </summary>
		internal const DataMatrixEcc200EncodingMode
			DataMatrixEcc200EncodingModeDefault = DataMatrixEcc200EncodingMode.Auto;

		/// <summary>
		/// <see cref="BarCode.DataMatrixEcc200SymbolSize"/>
		/// </summary>
		internal const string DataMatrixEcc200SymbolSizePropertyName =
			"dd:DataMatrixOptions.Ecc200SymbolSize";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixEcc200SymbolSize"/>
		/// </summary>
		internal const DataMatrixEcc200SymbolSize
			DataMatrixEcc200SymbolSizeDefault = DataMatrixEcc200SymbolSize.SquareAuto;

		/// <summary>
		/// <see cref="BarCode.DataMatrixEccMode"/>
		/// </summary>
		internal const string DataMatrixEccModePropertyName =
			"dd:DataMatrixOptions.EccMode";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixEccMode"/>
		/// </summary>
		internal const DataMatrixEccMode
			DataMatrixEccModeDefault = DataMatrixEccMode.ECC200;

		/// <summary>
		/// <see cref="BarCode.DataMatrixFileIdentifier"/>
		/// </summary>
		internal const string DataMatrixFileIdentifierPropertyName =
			"dd:DataMatrixOptions.FileIdentifier";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixFileIdentifier"/>
		/// </summary>
		internal const byte DataMatrixFileIdentifierDefault = 0;

		/// <summary>
		/// <see cref="BarCode.DataMatrixStructureNumber"/>
		/// </summary>
		internal const string DataMatrixStructureNumberPropertyName =
			"dd:DataMatrixOptions.StructureNumber";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixStructureNumber"/>
		/// </summary>
		internal const int DataMatrixStructureNumberDefault = 0;

		/// <summary>
		/// <see cref="BarCode.DataMatrixStructuredAppend"/>
		/// </summary>
		internal const string DataMatrixStructuredAppendPropertyName =
			"dd:DataMatrixOptions.StructuredAppend";

		/// <summary>
		/// Default value for <see cref="BarCode.DataMatrixStructuredAppend"/>
		/// </summary>
		internal const bool DataMatrixStructuredAppendDefault = false;

		/// <summary>
		/// <see cref="BarCode.DataMatrixEncoding"/>
		/// </summary>
		internal const string DataMatrixEncodingPropertyName =
			"dd:DataMatrixOptions.Encoding";

		/// <summary>
		/// <see cref="BarCode.SupplementBarHeightMm"/>
		/// </summary>
		internal const string SupplementBarHeightPropertyName =
			"dd:SupplementOptions.SupplementBarHeight";

		/// <summary>
		/// <see cref="BarCode.InvalidBarcodeText"/>
		/// </summary>
		internal const string InvalidBarcodeTextPropertyName =
			"dd:InvalidBarcodeText";

		/// <summary>
		/// Default value for <see cref="BarCode.InvalidBarcodeText"/>
		/// </summary>
		internal const string InvalidBarcodeTextDefault = "";

		/// <summary>
		/// <see cref="BarCode.Value"/>
		/// </summary>
		internal const string ValuePropertyName = "dd:Value";

		/// <summary>
		/// <see cref="BarCode.SupplementValue"/>
		/// </summary>
		internal const string SupplementValuePropertyName =
			"dd:SupplementOptions.SupplementValue";

		/// <summary>
		/// <see cref="BarCode.CheckSum"/>
		/// </summary>
		internal const string CheckSumPropertyName = "dd:ComputeChecksum";

		/// <summary>
		/// Default value for <see cref="BarCode.CheckSum"/>
		/// </summary>
		internal const bool CheckSumDefault = true;

		/// <summary>
		/// <see cref="BarCode.QRCodeConnection"/>
		/// </summary>
		internal const string QRCodeConnectionPropertyName =
			"dd:QRCodeOptions.Connection";

		/// <summary>
		/// Default value for <see cref="BarCode.QRCodeConnection"/>
		/// </summary>
		internal const bool QRCodeConnectionDefault = false;

		/// <summary>
		/// <see cref="BarCode.Code49Grouping"/>
		/// </summary>
		internal const string Code49GroupingPropertyName =
			"dd:Code49Options.Grouping";

		/// <summary>
		/// Default value for <see cref="BarCode.Code49Grouping"/>
		/// </summary>
		internal const bool Code49GroupingDefault = false;

		/// <summary>
		/// <see cref="BarCode.RssExpandedStackedRowCount"/>
		/// </summary>
		internal const string RssExpandedStackedRowCountPropertyName =
			"dd:RssExpandedStacked.RowCount";

		/// <summary>
		/// Default value for <see cref="BarCode.RssExpandedStackedRowCount"/>
		/// </summary>
		internal const int RssExpandedStackedRowCountDefault = 2;

		/// <summary>
		/// <see cref="BarCode.Resolution"/>
		/// </summary>
		internal const string Ean128Fnc1DpiPropertyName = "dd:Resolution";

		/// <summary>
		/// Default value for <see cref="BarCode.Resolution"/>
		/// </summary>
		internal const int Ean128Fnc1DpiDefault = 96;

		/// <summary>
		/// <see cref="BarCode.Pdf417Columns"/>
		/// </summary>
		internal const string ColumnsPropertyName = "dd:Pdf417Options.Columns";

		/// <summary>
		/// Default value for <see cref="BarCode.Pdf417Columns"/>
		/// </summary>
		internal const int ColumnsDefault = -1;

		/// <summary>
		/// <see cref="BarCode.Pdf417Rows"/>
		/// </summary>
		internal const string RowsPropertyName = "dd:Pdf417Options.Rows";

		/// <summary>
		/// Default value for <see cref="BarCode.Pdf417Rows"/>
		/// </summary>
		internal const int RowsDefault = -1;

		/// <summary>
		/// <see cref="BarCode.Pdf417Type"/>
		/// </summary>
		internal const string Pdf417TypePropertyName = "dd:Pdf417Options.Type";

		/// <summary>
		/// Default value for <see cref="BarCode.Pdf417Type"/>
		/// </summary>
		internal const Pdf417Type Pdf417TypeDefault = Pdf417Type.Normal;

		/// <summary>
		/// <see cref="BarCode.Ean128Fnc1ModuleSize"/>
		/// </summary>
		internal const string Ean128Fnc1ModuleSizePropertyName =
			"dd:Ean128Fnc1Options.ModuleSize";

		/// <summary>
		/// Default value for <see cref="BarCode.Ean128Fnc1ModuleSize"/>
		/// </summary>
		internal const int Ean128Fnc1ModuleSizeDefault = 0;

		/// <summary>
		/// <see cref="BarCode.Ean128Fnc1BarAdjust "/>
		/// </summary>
		internal const string Ean128Fnc1BarAdjustPropertyName =
			"dd:Ean128Fnc1Options.BarAdjust";

		/// <summary>
		/// Default value for <see cref="BarCode.Ean128Fnc1BarAdjust"/>
		/// </summary>
		internal const int Ean128Fnc1BarAdjustDefault = 0;

		/// <summary>
		/// <see cref="BarCode.Code49GroupNumber"/>
		/// </summary>
		internal const string Code49GroupNumberPropertyName =
			"dd:Code49Options.GroupNumber";

		/// <summary>
		/// Default value for <see cref="BarCode.Code49GroupNumber"/>
		/// </summary>
		internal const int Code49GroupNumberDefault = 0;

		/// <summary>
		/// <see cref="BarCode.QRCodeConnectionNumber"/>
		/// </summary>
		internal const string QRCodeConnectionNumberPropertyName =
			"dd:QRCodeOptions.ConnectionNumber";

		/// <summary>
		/// Default value for <see cref="BarCode.QRCodeConnectionNumber"/>
		/// </summary>
		internal const int QRCodeConnectionNumberDefault = 0;

		/// <summary>
		/// <see cref="BarCode.QRCodeVersion"/>
		/// </summary>
		internal const string QRCodeVersionPropertyName =
			"dd:QRCodeOptions.Version";

		/// <summary>
		/// Default value for <see cref="BarCode.QRCodeVersion"/>
		/// </summary>
		internal const int QRCodeVersionDefault = -1;

		/// <summary>
		/// <see cref="BarCode.QRCodeEncoding"/>
		/// </summary>
		internal const string QRCodeEncodingPropertyName =
			"dd:QRCodeOptions.Encoding";

		/// <summary>
		/// Cached default value for the barcode encoding.
		/// </summary>
		internal static int _barCodeEncodingDefault = 0;

		/// <summary>
		/// <see cref="BarCode.GroupCaption"/>
		/// </summary>
		internal const string CaptionGroupingPropertyName =
			"dd:CaptionGrouping";

		/// <summary>
		/// Default value for <see cref="BarCode.GroupCaption"/>
		/// </summary>
		internal const bool CaptionGroupingDefault = true;

		/// <summary>
		/// <see cref="BarCode.CaptionLocation"/>
		/// </summary>
		internal const string CaptionLocationPropertyName =
			"dd:CaptionLocation";

		/// <summary>
		/// Default value for <see cref="BarCode.CaptionLocation"/>
		/// </summary>
		internal const BarCodeCaptionPosition
			CaptionLocationDefault = BarCodeCaptionPosition.None;

		/// <summary>
		/// <see cref="BarCode.Style"/>
		/// </summary>
		internal const string SymbologyPropertyName = "dd:Symbology";

		/// <summary>
		/// Default value for <see cref="BarCode.Style"/>
		/// </summary>
		internal const BarCodeStyle
			SymbologyDefault = BarCodeStyle.Ansi39;

		/// <summary>
		/// <see cref="BarCode.Rotation"/>
		/// </summary>
		internal const string RotationPropertyName = "dd:Rotation";

		/// <summary>
		/// Default value for <see cref="BarCode.Rotation"/>
		/// </summary>
		internal const Rotation RotationDefault = Rotation.None;

		/// <summary>
		/// <see cref="BarCode.SupplementCaptionLocation"/>
		/// </summary>
		internal const string SupplementOptionsCaptionLocationPropertyName =
			"dd:SupplementOptions.SupplementCaptionLocation";

		/// <summary>
		/// Default value for <see cref="BarCode.SupplementCaptionLocation"/>
		/// </summary>
		internal const BarCodeCaptionPosition SupplementCaptionLocationDefault = BarCodeCaptionPosition.Above;

		/// <summary>
		/// <see cref="BarCode.Pdf417ErrorCorrectionLevel"/>
		/// </summary>
		internal const string ErrorCorrectionLevelPropertyName =
			"dd:Pdf417Options.ErrorCorrectionLevel";

		/// <summary>
		/// Default value for <see cref="BarCode.Pdf417ErrorCorrectionLevel"/>
		/// </summary>
		internal const ErrorCorrectionLevel ErrorCorrectionLevelDefault = ErrorCorrectionLevel.Level0;

		/// <summary>
		/// These are the property name and default for the data element style. Unlike the other
		/// constants, they have no summary linking them to a BarCode member.
		/// </summary>
		internal const string DataElementStylePropertyName =
			"dd:DataElementStyle";

		/// <summary>
		/// The default is Auto, which leaves the choice of data element style to the renderer.
		/// </summary>
		internal const DataElementStyle DataElementStyleDefault = DataElementStyle.Auto;

		/// <summary>
		/// <see cref="BarCode.QRCodeErrorLevel"/>
		/// </summary>
		internal const string QRCodeErrorLevelPropertyName =
			"dd:QRCodeOptions.ErrorLevel";

		/// <summary>
		/// Default ErrorLevel
		/// </summary>
		internal const ErrorLevel QRCodeErrorLevelDefault = ErrorLevel.L;

		/// <summary>
		/// <see cref="BarCode.QRCodeMask"/>
		/// </summary>
		internal const string QRCodeMaskPropertyName =
			"dd:QRCodeOptions.Mask";

		/// <summary>
		/// Default QRCode Mask
		/// </summary>
		internal const Mask QRCodeMaskDefault = Mask.Auto;

		/// <summary>
		/// <see cref="BarCode.QRCodeModel"/>
		/// </summary>
		internal const string QRCodeModelPropertyName = "dd:QRCodeOptions.Model";

		/// <summary>
		/// Default QRCode Model
		/// </summary>
		internal const Model QRCodeModelDefault = Model.Model2;

		/// <summary>
		/// <see cref="BarCode.MicroQRCodeErrorLevel"/>
		/// </summary>
		internal const string MicroQRCodeErrorLevelPropertyName =
			"dd:MicroQRCodeOptions.ErrorLevel";

		/// <summary>
		/// Default ErrorLevel
		/// </summary>
		internal const MicroQRErrorLevel MicroQRCodeErrorLevelDefault = MicroQRErrorLevel.L;

		/// <summary>
		/// <see cref="BarCode.MicroQRCodeMask"/>
		/// </summary>
		internal const string MicroQRCodeMaskPropertyName =
			"dd:MicroQRCodeOptions.Mask";

		/// <summary>
		/// Default Mask
		/// </summary>
		internal const MicroQRMask MicroQRCodeMaskDefault = MicroQRMask.Auto;

		/// <summary>
		/// <see cref="BarCode.MicroQRCodeVersion"/>
		/// </summary>
		internal const string MicroQRCodeVersionPropertyName =
			"dd:MicroQRCodeOptions.Version";

		/// <summary>
		/// Default Version
		/// </summary>
		internal const MicroQRVersion MicroQRCodeVersionDefault = MicroQRVersion.Auto;

		/// <summary>
		/// <see cref="BarCode.MicroQRCodeEncoding"/>
		/// </summary>
		internal const string MicroQRCodeEncodingPropertyName =
			"dd:MicroQRCodeOptions.Encoding";

		/// <summary>
		/// <see cref="BarCode.MicroPDF417CompactionMode"/>
		/// </summary>
		internal const string MicroPDF417CompactionModePropertyName =
			"dd:MicroPDF417Options.CompactionMode";

		/// <summary>
		/// Default value for <see cref="BarCode.MicroPDF417CompactionMode"/>
		/// </summary>
		internal const SymbolCompactionMode MicroPDF417CompactionModeDefault = SymbolCompactionMode.Auto;

		/// <summary>
		/// <see cref="BarCode.MicroPDF417Version"/>
		/// </summary>
		internal const string MicroPDF417VersionPropertyName =
			"dd:MicroPDF417Options.Version";

		/// <summary>
		/// Default value for <see cref="BarCode.MicroPDF417Version"/>
		/// </summary>
		internal const SymbolVersion MicroPDF417VersionDefault = SymbolVersion.ColumnPriorAuto;

		/// <summary>
		/// <see cref="BarCode.MicroPDF417SegmentIndex"/>
		/// </summary>
		internal const string MicroPDF417SegmentIndexPropertyName =
			"dd:MicroPDF417Options.SegmentIndex";

		/// <summary>
		/// Default value for <see cref="BarCode.MicroPDF417SegmentIndex"/>
		/// </summary>
		internal const int MicroPDF417SegmentIndexDefault = 0;

		/// <summary>
		/// <see cref="BarCode.MicroPDF417SegmentCount"/>
		/// </summary>
		internal const string MicroPDF417SegmentCountPropertyName =
			"dd:MicroPDF417Options.SegmentCount";

		/// <summary>
		/// Default value for <see cref="BarCode.MicroPDF417SegmentCount"/>
		/// </summary>
		internal const int MicroPDF417SegmentCountDefault = 0;

		/// <summary>
		/// <see cref="BarCode.MicroPDF417FileID"/>
		/// </summary>
		internal const string MicroPDF417FileIDPropertyName =
			"dd:MicroPDF417Options.FileID";

		/// <summary>
		/// Default value for <see cref="BarCode.MicroPDF417FileID"/>
		/// </summary>
		internal const int MicroPDF417FileIDDefault = 0;

		/// <summary>
		/// <see cref="BarCode.Type"/>
		/// </summary>
		internal const string GS1CompositeTypePropertyName =
			"dd:GS1CompositeOptions.Type";

		/// <summary>
		/// Default value for <see cref="BarCode.Type"/>
		/// </summary>
		internal const CompositeType GS1CompositeTypeDefault = CompositeType.None;

		/// <summary>
		/// <see cref="BarCode.Value"/>
		/// </summary>
		internal const string GS1CompositeValuePropertyName =
			"dd:GS1CompositeOptions.Value";

		/// <summary>
		/// Default value for <see cref="BarCode.Value"/>
		/// </summary>
		internal const string GS1CompositeValueDefault = "";

		/// <summary>
		/// <see cref="BarCode.MaxiCodeMode"/>
		/// </summary>
		internal const string MaxiCodeModePropertyName =
			"dd:MaxiCodeOptions.Mode";

		/// <summary>
		/// Default value for <see cref="BarCode.MaxiCodeMode"/>
		/// </summary>
		internal const MaxiCodeMode MaxiCodeModeDefault = MaxiCodeMode.Mode4;

		/// <summary>
		/// Identifies the default encoding for barcode controls.
		/// </summary>
		internal static int BarCodeEncodingDefault
		{
			// This returns a numeric code page identifier, not an Encoding object. The first read
			// resolves and caches it, and later reads return the cached value.
			get
			{
				// Zero or a negative value means the default is not yet resolved, so the code page
				// is looked up on the first read and then reused. Because the field is internal
				// and writable, setting it back to zero or below forces a fresh lookup on the next
				// read.
				if (_barCodeEncodingDefault <= 0)
				{
					// The code page comes from a localized resource string, so each culture can
					// pick its own default. If the string is missing or is not an integer, the
					// code falls back to 932 and does not throw.
					if (!int.TryParse(Resources.CommonResources.DefaultBarcodeCodePage, out int codePage))
					{
						codePage = 932;
					}
					// The code page is cached only when the value is positive. A resource value of
					// zero or below is returned as it is, and the lookup runs again on every read.
					_barCodeEncodingDefault = codePage;
				}
				return _barCodeEncodingDefault;
			}
		}

		#endregion BarCodeConstants
	}
}
