using System;
using System.ComponentModel;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Type converter used to handle Image.Sizing property.
	/// </summary>
	internal sealed class ImageSizingConverter : EnumConverter
	{
		/// <summary>
		/// Initializes a new instance of ImageSizingConverter
		/// </summary>
		/// <param name="type">The type of enum for which the type converter
		/// is used.</param>
		public ImageSizingConverter(Type type) : base(type)
		{
		}

		/// <summary>
		/// Returns a collection of standard values valid for the given context.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<ImageSizing> collection = new List<ImageSizing>();
			if (context != null)
			{
				if (context.Instance == null)
				{
					return new StandardValuesCollection(collection);
				}
				Image image = context.Instance as Image;
				if (image == null)
				{
					return new StandardValuesCollection(collection);
				}
				// Enum.GetValues returns an ImageSizing[], ordered by underlying value. A null
				// context or a non-Image instance yields an empty list.
				var values =  Enum.GetValues(typeof(ImageSizing)) as ImageSizing[];
				if (values == null)
				{
					return new StandardValuesCollection(collection);
				}
				collection.AddRange(values);
				// Clip doesn't apply to FPL. Remove it
				if( DesignerHelpers.IsFplReport( image ))
				{
					// Clip is removed for FPL reports.
					collection.Remove( ImageSizing.Clip );
				}
			}
			return new StandardValuesCollection(collection);
		}

	}
}
