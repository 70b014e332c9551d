/*
 * Supplies the drop-down of ImageSizing values for an Image: all enum values, except that AutoSize
 * is removed when Utils.IsFplReport is true for the image. Any other instance, or no context, gets
 * an empty list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class ImageSizingConverter : System.ComponentModel.EnumConverter
    {
        public ImageSizingConverter(System.Type type) : base(type) 
        {
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            var list = new List<ImageSizing>();
            if (context == null || context.Instance == null)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
            }
            var img = context.Instance as Image;
            if (img == null)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
            }
            var values = Enum.GetValues(typeof(ImageSizing)) as ImageSizing[];
            if (values == null)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
            }
            list.AddRange(values);
            if (Utils.IsFplReport(img))
            {
                // Remove drops the single AutoSize entry; the other values keep the order that
                // Enum.GetValues returned.
                list.Remove(ImageSizing.AutoSize);
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
        }
    }
}
