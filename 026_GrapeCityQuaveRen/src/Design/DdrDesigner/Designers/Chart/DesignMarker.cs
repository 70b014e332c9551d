/*
 * Wraps a report-model chart marker for the designer and exposes its Type and Size. Public setters
 * pass a property name to the base SetValue, while the private Impl properties read and write the
 * wrapped Marker directly.
 */
using GrapeCity.QuaveRen.PageReportModel;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal sealed class DesignMarker : CompositeDesignPropertyBase
    {
        public DesignMarker(DesignDataPoint ownerDesignDataPoint, PageReportModel.Marker wrappedDataMarker) : base(wrappedDataMarker, "Marker", ownerDesignDataPoint)
        {
            // Each first string must match a private property name below, and each second string
            // must match the name passed to SetValue.
            AddReflectedShadowProperty("TypeImpl", "Type");
            AddReflectedShadowProperty("SizeImpl", "Size");
        }

        /// <summary>
        /// Lets a cast unwrap the designer object back to the model Marker; a null designMarker
        /// throws here.
        /// </summary>
        public static explicit operator PageReportModel.Marker(DesignMarker designMarker)
        {
            return designMarker.WrappedInstance;
        }

        private new PageReportModel.Marker WrappedInstance
        {
            get { return (PageReportModel.Marker)base.WrappedInstance; }
        }

        private MarkerType TypeImpl
        {
            get { return WrappedInstance.Type; }
            set { WrappedInstance.Type = value; }
        }
        public MarkerType Type
        {
            get { return TypeImpl; }
            // Reads go straight to the model, but writes are routed by name through SetValue
            // rather than assigning TypeImpl directly.
            set { SetValue("Type", value, true);}
        }

        private Length SizeImpl
        {
            get { return WrappedInstance.Size; }
            set { WrappedInstance.Size = value; }
        }
        public Length Size
        {
            get { return SizeImpl; }
            set { SetValue("Size", value, true);}
        }
    }
}
