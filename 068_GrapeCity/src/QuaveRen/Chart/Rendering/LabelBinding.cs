namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Pairs a style with a legend marker. It counts as empty only when both are null.
    /// </summary>
    internal class LabelBinding
    {
        public LabelBinding ()
        {
        }

        public LabelBinding (ElementStyle a, LegendMarker b)
            : this ()
        {
            binding = a;
            descriptor = b;
        }

        public LegendMarker Descriptor
        {
            get { return descriptor; }
            set { descriptor = value; }
        }
        private LegendMarker descriptor;

        public ElementStyle Binding
        {
            get { return binding; }
            set { binding = value; }
        }
        private ElementStyle binding;

        public bool IsEmpty
        {
            get { return descriptor == null && binding == null; }
        }
    }
}
