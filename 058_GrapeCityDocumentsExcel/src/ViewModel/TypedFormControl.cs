/*
 * Adds the typed form control to the base view model and, on every layout pass, sets the
 * visibility of the whole tree from that control.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal abstract class TypedFormControl<TControl>:FormControlBase where TControl : GrapeCity.Documents.Excel.Forms.IControl
    {
        protected readonly TControl control;
        protected TypedFormControl(TControl control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(bounds,layoutContext,pageSettings,styleContext)
        {
            this.control=control;
        }
        protected override void ReadControlState()
        {
            var root=this.ContentRoot;
            var current=this.control;
            // A hidden control collapses ContentRoot, and subclasses still update their elements
            // after the base call.
            root.VisibilityState=current.Visible?ElementLayout.Visibility.Visible:ElementLayout.Visibility.Collapsed;
        }
    }
}
