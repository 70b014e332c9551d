/*
 * Base of the form-control view models, plus the factory that picks one by control type. A
 * subclass builds its element tree and exposes it through ContentRoot. OnUpdateLayout then runs
 * ReadControlState and ApplyVisualState and converts the stored pixel bounds to points. It
 * measures and arranges the root in that rectangle and publishes the root's visual as Content.
 */
using System;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal abstract class FormControlBase:ElementLayout
    {
        /// <summary>
        /// Control rectangle in pixels, as passed to the constructor.
        /// </summary>
        protected readonly DoubleRect owner;
        protected readonly IValueFactory layoutContext;
        protected readonly PageSettings pageSettings;
        protected readonly FontStyle2 styleContext;
        protected abstract ElementLayout.LayoutElement ContentRoot
        {
            get;
        }
        protected abstract void ApplyVisualState();
        protected abstract void ReadControlState();
        public FormControlBase(DoubleRect owner,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext)
        {
            this.owner=owner;
            this.layoutContext=layoutContext;
            this.pageSettings=pageSettings;
            // Keeps the result of Clone() rather than the caller's style object, so the text
            // elements a subclass builds use that instance.
            this.styleContext=styleContext.Clone();
        }
        /// <summary>
        /// Switches on FormControlType to one of nine view models, casting the control to the
        /// matching interface. Any other type throws NotSupportedException carrying the type name.
        /// </summary>
        public static FormControlBase CreateControl(GrapeCity.Documents.Excel.Forms.IControl control,IValueFactory layoutContext,DoubleRect bounds,FontStyle2 styleContext,PageSettings pageSettings)
        {
            var controlType=control.FormControlType;
            switch(controlType)
            {
                case GrapeCity.Documents.Excel.Forms.FormControlType.Button:
                    return new ButtonControl((GrapeCity.Documents.Excel.Forms.IButton)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.CheckBox:
                    return new CheckBoxControl((GrapeCity.Documents.Excel.Forms.ICheckBox)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.DropDown:
                    return new DropDownControl((GrapeCity.Documents.Excel.Forms.IDropDown)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.GroupBox:
                    return new GroupBoxControl((GrapeCity.Documents.Excel.Forms.IGroupBox)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.Label:
                    return new LabelControl((GrapeCity.Documents.Excel.Forms.ILabel)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.ListBox:
                    return new ListBoxControl((GrapeCity.Documents.Excel.Forms.IListBox)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.OptionButton:
                    return new OptionButtonControl((GrapeCity.Documents.Excel.Forms.IOptionButton)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.ScrollBar:
                    return new ScrollBarViewModel((GrapeCity.Documents.Excel.Forms.IScrollBar)control,bounds,layoutContext,pageSettings,styleContext);
                case GrapeCity.Documents.Excel.Forms.FormControlType.Spinner:
                    return new SpinnerViewModel((GrapeCity.Documents.Excel.Forms.ISpinner)control,bounds,layoutContext,pageSettings,styleContext);
                default:controlType=control.FormControlType;
                    throw new System.NotSupportedException(controlType.ToString());
            }
        }
        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            // State is read first because ApplyVisualState acts on what the read stored;
            // CheckBoxControl throws if ApplyVisualState runs before any read.
            this.ReadControlState();
            this.ApplyVisualState();
            // Bounds arrive in pixels while the elements are laid out in points; X, Y, Width and
            // Height are each converted separately.
            var pointBounds=this.ToPoints(this.owner);
            var root=this.ContentRoot;
            // Measure gets only the converted size; the position comes from Arrange, which
            // receives the whole converted rectangle.
            root.Measure(new DoubleSize(pointBounds.Width,pointBounds.Height));
            root.Arrange(pointBounds);
            Content=root.Visual;
        }
        private DoubleRect ToPoints(DoubleRect rect)
        {
            return new DoubleRect(FormulaUtil.PixelsToPoints(rect.X),FormulaUtil.PixelsToPoints(rect.Y),FormulaUtil.PixelsToPoints(rect.Width),FormulaUtil.PixelsToPoints(rect.Height));
        }
    }
}
