/*
 * Defines the top-level chart contract: backdrop, border, titles, series, chart areas, legends,
 * grid layout and palette, together with XML and binary persistence, dirty marking, invalidation
 * and tooltip text. It extends ISupportInitialize and IDisposable, so a host can group property
 * changes between BeginInit and EndInit and release the chart with Dispose.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Xml = System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
	public interface ISharpGraph : ISupportInitialize, IDisposable
	{
		CultureInfo GetCultureInfo();
		
		/// <summary>
		/// Marked GraphXmlNonSerializable, so the data source is kept out of the chart's XML.
		/// </summary>
		[GraphXmlNonSerializable]
		object DataSource { get; }

		BackdropItem Backdrop
		{
			get;
			set;
		}

		Border Border
		{
			get;
			set;
		}

		TitlesCollection Titles
		{
			get;
		}

		SeriesCollection Series
		{
			get;
		}

		ChartAreasCollection ChartAreas
		{
			get;
		}

		GridLayout GridLayout
		{
			get;
			set;
		}

		LegendsCollection Legends
		{
			get;
		}

		bool AutoRefresh
		{
			get;
			set;
		}

		UIOptions UIOptions
		{
			get;
			set;
		}

		DeviceModes DeviceMode
		{
			get;
			set;
		}

		ColorPalette ColorPalette
		{
			get;
			set;
		}

		bool IsDesignMode
		{
			get;
			set;
        }

		/// <summary>
		/// Also kept out of XML; maps each registered object to a string.
		/// </summary>
		[GraphXmlNonSerializable]
		IDictionary<object, string> RegisteredComponents { get; }
		

		void WriteXml(Xml::XmlElement controlNode);

		void ReadXml(Xml::XmlElement controlNode);

		/// <summary>
		/// QuickSave and QuickLoad are a pair over the binary stream, so a load has to read back
		/// fields in the order in which a save wrote them.
		/// </summary>
		void QuickSave(BinaryWriter binWriter);

		void QuickLoad(BinaryReader binReader);

		void SetDirty(bool f);

		/// <summary>
		/// The name suggests relinking items to each other once loading has finished, yet the
		/// interface itself sets no call order.
		/// </summary>
		void FixReferences();

		void TransferToCore(object engine);

		void Invalidate();

		void SetTooltipText(string tooltipText);
    }
}
