// Types that only this part's rendering contracts file (GrapeCity.QuaveRen.Rendering.cs) declares, moved
// here unchanged so that they build; that file keeps the repeats of the built 026/124 contracts and stays
// out as another version.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Text;
using SmartAssembly.Attributes;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering
{
	public interface ICustomReportItemFactory
	{
		/// <summary>
		/// Builds a report item for a custom item type name, given the services, the data scope it
		/// binds to and its design-time properties.
		/// </summary>
		IReportItem CreateCustomReportItem(IServiceProvider serviceProvider, string type, IDataScope dataContext, IPropertyBag properties);
	}

	public enum BackgroundRepeatOption
	{
		Repeat,
		NoRepeat,
		RepeatX,
		RepeatY
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	[DoNotObfuscateType]
	internal enum AggregateFunc
	{
		Count,
		Sum,
		PosSum,
		Min,
		Max
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{

	internal interface ICalculateValuesRange
	{
		void CalcMinMaxValue(ISeriesDataProvider dataProvider, out double minValue, out double maxValue);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// The names after VerticalCenter are aliases for earlier values; FromCorner equals Center, and
	/// the two diagonal aliases equal None, so they cannot be told apart when read back.
	/// </summary>
	[DoNotObfuscateType]
	internal enum GradientType
	{
		None,
		LeftRight,
		TopBottom,
		Center,
		DiagonalLeft,
		DiagonalRight,
		HorizontalCenter,
		VerticalCenter,
		Horizontal = LeftRight,
		Vertical = TopBottom,
		FromCenter = Center,
		FromCorner = Center,
		DiagonalDown = None,
		DiagonalUp = None,
	}
}
namespace GrapeCity.QuaveRen.Rendering.Cache
{
	internal interface ICacheService
	{
		object GetData(object key);
		void SetData(object key, object data);
		/// <summary>
		/// Sets an entry that is held by a strong reference, separate from the entries stored
		/// through SetData.
		/// </summary>
		void HardReference(object key, object data);
		void ReleaseObject(object cachedObject);
		void ClearAll();
	}

	internal interface IPoolService
	{
		int MaxSize { get; set; }
		/// <summary>
		/// Returns false when the object is not added to the pool.
		/// </summary>
		bool InsertNewObject(object newObject);
		/// <summary>
		/// Gets a pooled object of the requested type.
		/// </summary>
		object GetFreeObject(Type type);
		void ReturnObjectToPool(object obj);
		void ClearAll();
	}
}
namespace GrapeCity.QuaveRen.Rendering.Text
{
	internal interface ITextLayoutService : IFormattingService
	{
		/// <summary>
		/// Returns a layout service chosen for a language or for a report item, which can be used
		/// to format text in a different culture.
		/// </summary>
		ITextLayoutService GetTextLayoutService(string language);

		ITextLayoutService GetTextLayoutService(IReportItem reportItem);

		System.Globalization.CultureInfo CurrentCulture { get; }

		StringAlignment GetVerticalAlignment(object value, IStyle style);

		StringAlignment GetHorizontalAlignment(object value, IStyle style);

		StringAlignment GetVerticalAlignment(IStyle style);

		StringAlignment GetHorizontalAlignment(IStyle style);

		bool IsRightToLeft(IStyle style);

		/// <summary>
		/// Returns whether digit substitution applies; the out values are to be read only when it
		/// returns true.
		/// </summary>
		bool GetDigitSubstitution(IStyle style, out int language, out GrapeCity.QuaveRen.Drawing.StringDigitSubstituteEx substitute);
	}
}
