/*
 * Builds the vector layout that draws a worksheet button and a worksheet check box on a rendered
 * page. Each class creates its element tree once, in its constructor. On every layout pass
 * FormControlBase calls ReadControlState to copy text and value from the form control, then
 * ApplyVisualState to show or hide parts of the tree, then measures and arranges ContentRoot
 * within the control's bounds. The check box holds the value between those two calls in its state
 * field, so they must run in that order.
 */
using System;
namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Draws a button as a frame around one caption; only the caption text changes from one layout
    /// pass to the next.
    /// </summary>
    internal class ButtonControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IButton>
    {
        private ElementLayout.FrameElement frame;
        private ElementLayout.TextElement text;
        public ButtonControl(GrapeCity.Documents.Excel.Forms.IButton control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            // The caption is centred both ways, wraps when the text is wider than the button, and
            // keeps a 4 unit margin on every side.
            this.text=new ElementLayout.TextElement(this.layoutContext,this.styleContext)
            {
                Brush=Color2.w,HorizontalPlacement=ElementLayout.HorizontalAlignment.Center,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                Wrapping=ElementLayout.TextWrapping.Wrap,Margin=new ElementLayout.Thickness(4)
            };
            frame=new ElementLayout.FrameElement()
            {
                Content=this.text
            };
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return frame;
            }
        }
        protected override void ApplyVisualState()
        {
        }
        /// <summary>
        /// The base call sets the frame's visibility from the control's Visible flag before the
        /// caption is refreshed.
        /// </summary>
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.text.Text=this.control.Text;
        }
    }
    /// <summary>
    /// Draws a check box as a 14 by 14 box followed by a wrapping label, with a tick, a filled
    /// square or no mark according to the control's nullable value.
    /// </summary>
    internal class CheckBoxControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.ICheckBox>
    {
        private ElementLayout.GridPanel grid;
        private ElementLayout.LayoutPanel box;
        private ElementLayout.FillStrokeElement border;
        private ElementLayout.PolylineElement checkMark;
        private ElementLayout.FillStrokeElement mixedMark;
        private ElementLayout.TextElement label;
        /// <summary>
        /// ReadControlState only assigns Unchecked, Checked or Mix; CheckedAndMix is the zero
        /// value, so the field holds it until the first read.
        /// </summary>
        private enum CheckBoxState
        {
            CheckedAndMix=0,Unchecked=1,Checked=2,Mix=3
        }
        private readonly Color2 foreground=Color2.w;
        private readonly Color2 background=Color2.ey;
        private CheckBoxControl.CheckBoxState state;
        public CheckBoxControl(GrapeCity.Documents.Excel.Forms.ICheckBox control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        /// <summary>
        /// The grid gets two length entries. The Auto one at index 0 holds the box and takes its 14
        /// units plus 6 before and 4 after, 24 in all. The Star one at index 1 holds the label and
        /// takes the rest of the width.
        /// </summary>
        private void Initialize()
        {
            this.grid=new ElementLayout.GridPanel();
            this.grid.Children.Add(ElementLayout.GridLength.Auto2);
            this.grid.Children.Add(ElementLayout.GridLength.Star2);
            this.box=new ElementLayout.LayoutPanel()
            {
                Height=14,Width=14,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                Margin=new ElementLayout.Thickness(6,0,4,0)
            };
            ((ElementLayout.LayoutPanel)this.grid).Children.Add(this.box);
            // Border, tick and mixed mark share one panel; the marks are added after the border so
            // they draw over it.
            this.border=new ElementLayout.FillStrokeElement()
            {
                StrokeBrush=foreground,FillBrush=this.background
            };
            this.box.Children.Add(this.border);
            // A tick spanning 5 by 5 units, running from (0,2) down to (2,5) and up to (5,0),
            // centred in the box.
            this.checkMark=new ElementLayout.PolylineElement()
            {
                EndBrush=foreground,
                Points=new DoublePoint[]
                {
                    new DoublePoint(0,2),new DoublePoint(2,5),new DoublePoint(5,0)
                },
                HorizontalPlacement=ElementLayout.HorizontalAlignment.Center,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center
            };
            this.box.Children.Add(this.checkMark);
            this.mixedMark=new ElementLayout.FillStrokeElement()
            {
                FillBrush=foreground,Width=7,Height=7,
                HorizontalPlacement=ElementLayout.HorizontalAlignment.Center,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center
            };
            this.box.Children.Add(this.mixedMark);
            this.label=new ElementLayout.TextElement(this.layoutContext,this.styleContext)
            {
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                Wrapping=ElementLayout.TextWrapping.Wrap
            };
            ElementLayout.GridPanel.SetColumn(this.label,1);
            ((ElementLayout.LayoutPanel)this.grid).Children.Add(this.label);
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return this.grid;
            }
        }
        /// <summary>
        /// Maps the bool? value: true gives Checked, false gives Unchecked and null gives Mix.
        /// </summary>
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.label.Text=this.control.Text;
            var value=this.control.Value;
            if(value.HasValue)
            {
                if(value.GetValueOrDefault())
                {
                    this.state=CheckBoxControl.CheckBoxState.Checked;
                }
                else
                {
                    this.state=CheckBoxControl.CheckBoxState.Unchecked;
                }
            }
            else
            {
                this.state=CheckBoxControl.CheckBoxState.Mix;
            }
        }
        /// <summary>
        /// Each handled state shows or collapses the two marks so that at most one is visible; the
        /// border is not touched.
        /// </summary>
        protected override void ApplyVisualState()
        {
            switch(this.state)
            {
                case CheckBoxControl.CheckBoxState.Unchecked:
                    this.mixedMark.VisibilityState=ElementLayout.Visibility.Collapsed;
                    this.checkMark.VisibilityState=ElementLayout.Visibility.Collapsed;
                    break;
                case CheckBoxControl.CheckBoxState.Checked:
                    this.mixedMark.VisibilityState=ElementLayout.Visibility.Collapsed;
                    this.checkMark.VisibilityState=ElementLayout.Visibility.Visible;
                    break;
                case CheckBoxControl.CheckBoxState.Mix:
                    this.mixedMark.VisibilityState=ElementLayout.Visibility.Visible;
                    this.checkMark.VisibilityState=ElementLayout.Visibility.Collapsed;
                    break;
                // Thrown for CheckedAndMix, which is also the case when this runs before
                // ReadControlState has set the field.
                default:
                    throw new System.InvalidOperationException("_visualState="+this.state);
            }
        }
    }
}
