/*
 * Converts a report's page size between a paper size name and a width/height pair for a property
 * grid, and offers the paper sizes from PaperSizesProvider as a drop-down list. When the report in
 * the context is in landscape, sizes taken from the list are flipped to height by width, and
 * incoming sizes are flipped back before matching. An unknown name gives a named size with empty
 * lengths, and a size with no match shows as the custom page size text. Width and Height are shown
 * as sub-properties and rebuilt into a DesignSize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	[Browsable(false)]
	public sealed class PageSizeTypeConverter : BaseExpandableConverter
	{
		/// <summary>
		/// Filled once at construction; its entries are never changed, because a swap always builds
		/// a new instance.
		/// </summary>
		private readonly List<DesignPaperSize> _paperSizes;

		public PageSizeTypeConverter()
		{
			_paperSizes = PaperSizesProvider.PaperSizes;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// context.Instance is cast to Report, so this needs a report context; for example, a
			// 210 by 297 entry is listed as 297 by 210 in landscape.
			var doSwap = ((Report)context.Instance).PaperOrientation == PaperOrientation.Landscape;
			return new StandardValuesCollection(_paperSizes.Select(ps => Swap(ps, doSwap)).ToArray());
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// The typed text must equal an entry's name exactly.
				var paperSize = _paperSizes.FirstOrDefault(ps => ps.Name.Equals(value));
				// Text that is not in the list gives a size with that name and empty width and
				// height, and no swap is applied.
				if (paperSize == null)
					return new DesignPaperSize(value as string, Length.Empty, Length.Empty);
				var doSwap = ((Report)context.Instance).PaperOrientation == PaperOrientation.Landscape;
				return Swap(paperSize, doSwap);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) ||
				   sourceType == typeof(DesignSize) ||
				   sourceType == typeof(DesignPaperSize) ||
				   base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) ||
				  destinationType == typeof(DesignSize) ||
				  destinationType == typeof(DesignPaperSize) ||
				  base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string) && destinationType != typeof(DesignSize))
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
			if (value is string && destinationType == typeof(string))
				return value;
			if (value is DesignSize && destinationType == typeof(DesignSize))
				return value;
			// A DesignPaperSize value gives back its name directly, without checking orientation.
			if (value is DesignPaperSize)
			{
				return ((DesignPaperSize) value).Name;
			}
			// A null context means no report to read, so the size is compared unswapped and
			// without a stored paper size name.
			var doSwap = context != null && ((Report) context.Instance).PaperOrientation == PaperOrientation.Landscape;
			// Any other value that reaches this point must be a DesignSize. Swapping it back
			// undoes the landscape flip so it can be compared with the unrotated list entries.
			var designSize = Swap((DesignSize) value, doSwap);
			var name = context != null
				? Utils.GetDesignPaperSizeName(context.Container as DesignerHost.DesignerHost, (Report)context.Instance)
				: null;
			// CompareSizes gets the stored paper size name, which is null without a context, along
			// with the size.
			var paperSize = _paperSizes.FirstOrDefault(ps => PaperSizesProvider.CompareSizes(name, ps, designSize));
			if (paperSize == null)
				return CommonResources.CustomPageSize;

			return paperSize.Name;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new[] { "Width", "Height" });
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Both keys come from the Width and Height sub-properties that GetProperties exposes;
			// if one is missing or is not a Length, the cast throws.
			var width = (Length)propertyValues["Width"];
			var height = (Length)propertyValues["Height"];
			return new DesignSize(width, height);
		}

		private static DesignPaperSize Swap(DesignPaperSize paperSize, bool swap)
		{
			// With no swap the same instance is returned.
			if (!swap)
				return paperSize;
			return new DesignPaperSize(paperSize.Name, paperSize.Height, paperSize.Width);
		}

		private static DesignSize Swap(DesignSize designSize, bool swap)
		{
			if (!swap)
				return designSize;
			return new DesignSize(designSize.Height, designSize.Width);
		}
	}
}
