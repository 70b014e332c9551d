/*
 * Pairs an element style with a legend marker; either may be null, and IsEmpty is true only when
 * both are.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class LabelBinding
    {
    	// The names the renderers use for these members.
    	internal LegendMarker Label => Descriptor;
    	/// <summary>
    	/// Label, Marker and bacq all return Descriptor; Style and bacr return Binding.
    	/// </summary>
    	internal LegendMarker Marker => Descriptor;
    	internal LegendMarker bacq => Descriptor;
    	internal ElementStyle Style => Binding;
    	internal ElementStyle bacr => Binding;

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
