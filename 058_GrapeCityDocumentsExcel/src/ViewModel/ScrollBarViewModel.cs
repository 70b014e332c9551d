/*
 * Presents a scroll-bar form control as an ArrowScrollBar layout element: the constructor creates
 * the element through Initialize, ContentRoot hands it to the base class, and ReadControlState
 * copies the control's Min, Max, Value and orientation into it after the base state is read.
 * Vertical orientation maps to vertical; any other value becomes horizontal. ApplyVisualState does
 * nothing.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ScrollBarViewModel : TypedFormControl<GrapeCity.Documents.Excel.Forms.IScrollBar>
    {
        private ElementLayout.ArrowScrollBar scrollBar;

        public ScrollBarViewModel(GrapeCity.Documents.Excel.Forms.IScrollBar control, DoubleRect bounds, IValueFactory valueFactory, PageSettings pageSettings, FontStyle2 font) : base(control, bounds, valueFactory, pageSettings, font)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            scrollBar = new ElementLayout.ArrowScrollBar();
        }

        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return scrollBar;
            }
        }

        protected override void ReadControlState()
        {
            base.ReadControlState();
            scrollBar.Minimum = this.control.Min;
            scrollBar.Maximum = this.control.Max;
            scrollBar.Value = this.control.Value;
            if (this.control.Orientation == GrapeCity.Documents.Excel.Forms.FormControlOrientation.Vertical)
            {
                scrollBar.SliderOrientation = ElementLayout.Orientation.Vertical;
            }
            else
            {
                scrollBar.SliderOrientation = ElementLayout.Orientation.Horizontal;
            }
        }

        protected override void ApplyVisualState()
        {
        }
    }
}
