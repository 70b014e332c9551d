/*
 * Shows MicroPDF417 barcode options as an expandable property-grid row with five children:
 * compaction mode, version, segment index, segment count and file ID. CreateInstance makes a new
 * DesignMicroPdf417Options from all five current values. The row's own text is always empty and
 * cannot be parsed.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class MicroPDF417OptionsRootConverter : BaseExpandableConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Each name is also a key read in CreateInstance, so the two lists must stay
            // identical.
            return GetProperties(context, value, attributes,
                new[] { "CompactionMode", "Version", "SegmentIndex", "SegmentCount", "FileID" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The enum and int unboxing casts need exact boxed types. Segment index, count and
            // file ID get no range check here and go straight to the constructor.
            var compactionMode = (SymbolCompactionMode)propertyValues["CompactionMode"];
            var version = (SymbolVersion)propertyValues["Version"];
            var segmentIndex = (int)propertyValues["SegmentIndex"];
            var segmentCount = (int)propertyValues["SegmentCount"];
            var fileID = (int)propertyValues["FileID"];

            return new DesignMicroPdf417Options(compactionMode, version, segmentIndex, segmentCount, fileID);
        }
    }
}
