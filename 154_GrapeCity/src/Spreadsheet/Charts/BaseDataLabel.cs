/*
 * Serves as the base for a single data label that belongs to a parent DataLabels collection. Each
 * label is keyed by point index (-1 until set) and carries a deleted flag and an optional manual
 * layout. Merge and MergePaintingData build the label used for drawing by filling each unset
 * property from the parent, either on a clone or in place. Import reads the layout from the main
 * element and from the data-label extension, together with the field table that binds text fields
 * to data, and export writes that field table back.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

#region BaseDataLabel
internal abstract class BaseDataLabel : PaintableDataLabel, IComparable<int>, ICloneable<BaseDataLabel>
{
	private protected bool _delete;
	private protected int _idx;

	internal int Index => _idx;

	protected BaseDataLabel() {
		_idx = -1;
	}

	internal override bool HasCustomTextField() => _tx != null;

	/// <summary>
	/// Detaches and drops any custom text, then resets the text properties to a copy of the given
	/// default document.
	/// </summary>
	internal override void ClearCustomText(TextDocument defaultTxDoc) {
		if (_tx != null) {
			_tx.DetachFromCalcEngine();
			_tx = null;
		}
		_txPr = defaultTxDoc.CloneDocument(false, true);
	}
	/// <summary>
	/// 元の値を壊さずにクローンし、クローンのデータラベル(dLbl)のnull値を親(dLbls)の値で補完する
	/// </summary>
	/// <param name="clone">元の値(this)をクローンするか、元の値(this)を変更するか</param>
	internal PaintableDataLabel Merge(DataLabels dataLabels, bool clone = true) {
		// Every test reads this label's own fields but writes to target. With clone true the
		// original is untouched, and with clone false the label is filled in place. Text
		// properties are inherited only when the label has neither text properties nor shape
		// properties.
		var target = clone ? (BaseDataLabel)Clone(false) : this;

		if (Separator == null) {
			target.Separator = dataLabels.Separator;
		}

		if (_txPr == null && ShapeProperties == null && dataLabels.TextDocument != null) {
			target._txPr = dataLabels.TextDocument.Clone();
		}

		if (ShapeProperties == null && dataLabels.ShapeProperties != null) {
			target.ShapeProperties = dataLabels.ShapeProperties.Clone(false);
		}

		if (_tx == null && dataLabels._tx != null) {
			target._tx = (ChartText)dataLabels._tx.Clone(false);
		}

		if (_numFmt.IsEmpty()) {
			target._numFmt = dataLabels._numFmt;
		}

		if (_dLblPos == DataLabelPosition.Unspecified) {
			target._dLblPos = dataLabels.DataLabelPosition;
		}

		// Covers the eight visibility flags, bits 0 to 7 (values 1, 2, 4 up to 128). It copies
		// each flag the parent sets but this label does not.
		for (int i = 0; i <= 7; ++i) {
			var option = (DataLabelVisibilities)(1 << i);
			if (IsSet(option) == false && dataLabels.IsSet(option)) {
				target.Set(option, dataLabels.Get(option));
			}
		}

		return target;
	}
	/// <summary>
	/// 元の値を壊さずにクローンし、クローンのデータラベル(dLbl)の値を描画用の値で設定し、
	/// クローンのデータラベル(dLbl)のnull値を親(dLbls)の値で補完する
	/// </summary>
	internal PaintableDataLabel MergePaintingData(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, Series series, Axis catAxis,
			IValueAxis valueAxis, INumericValues valueSource, double value, double sum,
			IAxisDataSource xValSource, string catName, int dataPointIndex, DataLabels dataLabels) {
		// A label with custom text is first cloned with its text evaluated for this point, and
		// that clone is then filled in place. Otherwise a plain clone is filled.
		if (_tx != null) {
			var target = CloneWithCalculatedText(context, drawingContext, chart, series, catAxis, valueAxis, valueSource,
				value, sum, xValSource, catName, dataPointIndex, dataLabels);
			return target.Merge(dataLabels, false);
		}
		return Merge(dataLabels, true);
	}

	/// <summary>
	/// Copies the index and deleted flag and clones the layout, so the copy's layout can be changed
	/// on its own.
	/// </summary>
	internal override PaintableDataLabel Clone(bool cloneFormula = true, bool includeChartText = true) {
		var c = (BaseDataLabel)base.Clone(cloneFormula, includeChartText);
		c._delete = _delete;
		c._idx = _idx;
		c._layout = _layout?.Clone();
		return c;
	}

	BaseDataLabel ICloneable<BaseDataLabel>.Clone() => (BaseDataLabel)Clone();

	internal override bool Deleted {
		get { return _delete; }
		set { _delete = value; }
	}

	/// <summary>
	/// Deleting also drops the manual layout, and undeleting does not bring it back.
	/// </summary>
	internal override void SetDeleted(bool value) {
		base.SetDeleted(value);
		if (value) {
			_layout = null;
		}
	}
	internal ManualLayout Layout => _layout;

	/// <summary>
	/// Orders a label against an int key by point index, so index 4 against key 7 gives -3.
	/// </summary>
	int IComparable<int>.CompareTo(int other) => _idx - other;

	#region Import Export
	private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context) {
		var localName = reader.LocalName;
		switch (localName) {
		case "layout":
			_layout = reader.ReadManualLayout();
			break;

		default:
			OpenXmlHelper.IgnoreReadingElement(reader);
			break;
		}
	}

	/// <summary>
	/// For the data-label extension, a layout is combined into any existing layout rather than
	/// replacing it. Field table entries are matched in order to the text's binding fields, and
	/// with no binding fields each entry goes to the text itself. The loop returns at the first end
	/// element, so the base call that follows runs only for an empty table.
	/// </summary>
	private protected override void ImportExtensionNode(XmlReader reader, PackagePart packagePart, ImportContext context, string uri) {
		if (uri == EXT_DATALABEL) {
			var localName = reader.LocalName;
			switch (localName) {
			case "layout":
				var manualLayout = reader.ReadManualLayout();
				if (manualLayout != null) {
					if (_layout == null) {
						_layout = manualLayout;
					} else {
						_layout.Composite(manualLayout);
					}
				}
				break;

			case "dlblFieldTable":
				if (!reader.IsEmptyElement) {
					List<TextField2> ftTags = _tx.GetBindingFields();
					int tagIndex = 0;

					while (reader.Read()) {
						switch (reader.NodeType) {
						case XmlNodeType.Element:
							if (reader.LocalName == "dlblFTEntry") {
								if (ftTags == null) {
									_tx.ImportExtensionNode(reader, packagePart, context);
								} else {
									TextField2 ftTag = ftTags[tagIndex++];
									ftTag.ReadDataSource(reader, packagePart, context);
								}
							}
							break;
						case XmlNodeType.EndElement:
							return;
						}
					}
				}
				base.ImportExtensionNode(reader, packagePart, context, uri);
				break;

			default:
				base.ImportExtensionNode(reader, packagePart, context, uri);
				break;
			}
		} else {
			base.ImportExtensionNode(reader, packagePart, context, uri);
		}
	}

	internal void DetachFromCalcEngine() {
		_tx?.DetachFromCalcEngine();
	}
	#endregion

	#region Layout
	internal ManualLayout _layout;

	/// <summary>
	/// After the base reset, keeps the layout object but clears x and y to NaN in factor mode.
	/// </summary>
	internal override void ResetLayout(Series series) {
		base.ResetLayout(series);
		// factorを使って、プロットエリアの大きさ変更してもレイアウトが崩れないようにする
		if (_layout != null) {
			_layout._x = double.NaN;
			_layout._xMode = LayoutMode.Factor;
			_layout._y = double.NaN;
			_layout._yMode = LayoutMode.Factor;
		}
	}
	#endregion

	#region Export

	/// <summary>
	/// Writes a c15 dlblFieldTable with one entry per binding field, caching each field's data
	/// source before exporting it. With no text or no binding fields, nothing is written.
	/// </summary>
	private protected override void ExportExtensionNode(XmlWriter writer, PackagePart packagePart,
			ExportContext context, GraphicFrame parent, ref int rImageId,
			string uri, string extensionPrefix, string prefix = "c") {
		List<TextField2> ftTags = _tx?.GetBindingFields();
		if (ftTags != null) {
			writer.WriteStartElement("c15", "dlblFieldTable", null);
			foreach (TextField2 ftTag in ftTags) {
				var dataSource = ftTag.DataSource;
				dataSource.Cache();
				dataSource.Export(writer, packagePart, context, parent, ftTag.Id,
					"c15", "dlblFTEntry", "dlblFieldTableCache", "c");
			}
			writer.WriteEndElement();
		}
	}
	#endregion

	/// <summary>
	/// An extension is needed when the base needs one or when custom text has binding fields, which
	/// ExportExtensionNode writes.
	/// </summary>
	private protected override bool HasDataLabelExtension => base.HasDataLabelExtension || (_tx != null && _tx.HasBindingFields());
}
#endregion
