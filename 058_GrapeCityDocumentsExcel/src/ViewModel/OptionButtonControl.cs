/*
 * Builds view models for an option button. One draws the round button itself; the other hands it
 * to a HyperlinkShape field model inside a clipper. Both put a 16 or 14 unit box before a wrapping
 * label in a two-entry grid and refresh text and value on every layout pass. The drawn version
 * shows or hides its inner dot from the state it has just read; the model version takes the
 * selected index of the control's option group.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Draws the option button as an outer shape with an inner dot in a 16 by 16 box, followed by a
    /// wrapping label.
    /// </summary>
    internal class OptionButtonControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IOptionButton>
    {
        private ElementLayout.GridPanel grid;
        private ElementLayout.LayoutPanel box;
        private ElementLayout.StrokeCapElement outerCircle;
        private ElementLayout.StrokeCapElement innerDot;
        private ElementLayout.TextElement label;
        private enum OptionButtonState
        {
            Unchecked=0,Checked=1
        }
        private readonly Color2 foreground=Color2.w;
        private readonly Color2 background=Color2.ey;
        private OptionButtonControl.OptionButtonState state;
        public OptionButtonControl(GrapeCity.Documents.Excel.Forms.IOptionButton control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.grid=new ElementLayout.GridPanel();
            this.grid.Children.Add(ElementLayout.GridLength.Auto2);
            this.grid.Children.Add(ElementLayout.GridLength.Star2);
            this.box=new ElementLayout.LayoutPanel()
            {
                Height=16,Width=16,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                Margin=new ElementLayout.Thickness(6,0,4,0)
            };
            ((ElementLayout.LayoutPanel)this.grid).Children.Add(this.box);
            // A 14 by 14 outer shape with foreground and background brushes, placed in the 16 unit
            // box.
            this.outerCircle=new ElementLayout.StrokeCapElement()
            {
                EndCapBrush=foreground,StartCapBrush=this.background,Width=14,Height=14
            };
            this.box.Children.Add(this.outerCircle);
            // An 8 by 8 dot, centred in the box and using the foreground colour; it is the only
            // part ApplyVisualState changes.
            this.innerDot=new ElementLayout.StrokeCapElement()
            {
                StartCapBrush=foreground,Width=8,Height=8,
                HorizontalPlacement=ElementLayout.HorizontalAlignment.Center,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center
            };
            this.box.Children.Add(this.innerDot);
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
        /// A true Value gives Checked and false gives Unchecked; unlike the check box, there is no
        /// third state.
        /// </summary>
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.label.Text=this.control.Text;
            if(this.control.Value)
            {
                this.state=OptionButtonControl.OptionButtonState.Checked;
            }
            else
            {
                this.state=OptionButtonControl.OptionButtonState.Unchecked;
            }
        }
        /// <summary>
        /// Shows the dot only for Checked and collapses it otherwise. A pass that has not read
        /// state leaves the dot hidden, since Unchecked is the zero value.
        /// </summary>
        protected override void ApplyVisualState()
        {
            this.innerDot.VisibilityState=this.state==OptionButtonControl.OptionButtonState.Checked?ElementLayout.Visibility.Visible:ElementLayout.Visibility.Collapsed;
        }
    }
    /// <summary>
    /// Option button variant that writes the group's selection into a HyperlinkShape field model
    /// instead of drawing the dot.
    /// </summary>
    internal class OptionButtonItemControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IOptionButton>
    {
        private ElementLayout.GridPanel grid;
        private ElementLayout.ContentClipper clipper;
        private ElementLayout.TextElement label;
        private HyperlinkShape model;
        public OptionButtonItemControl(GrapeCity.Documents.Excel.Forms.IOptionButton control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.grid=new ElementLayout.GridPanel();
            this.grid.Children.Add(ElementLayout.GridLength.Auto2);
            this.grid.Children.Add(ElementLayout.GridLength.Star2);
            this.clipper=new ElementLayout.ContentClipper()
            {
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                Width=14,Height=14,Margin=new ElementLayout.Thickness(6,0,4,0)
            };
            var optionModel=new HyperlinkShape()
            {
                Type=FormControlKind.RadioButtonItem,
                Image=CheckMarkStyle.Circle
            };
            ControlStyleHelper.ApplyDefaultStyle(optionModel);
            this.clipper.Clip=optionModel;
            this.model=optionModel;
            ((ElementLayout.LayoutPanel)this.grid).Children.Add(this.clipper);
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
        protected override void ReadControlState()
        {
            base.ReadControlState();
            // The control is reached as a BaseFormControl through an object cast to get its owning
            // collection; a control of any other class throws InvalidCastException here.
            var collection=((GrapeCity.Documents.Excel.Forms.BaseFormControl)(object)this.control).Collection;
            // The model receives the selected index of the group that the collection's layout
            // returns for this control, not this button's own Value.
            var group=collection.Layout.GetOrCreateGroup(this.control);
            this.model.AlternateContent=group.SelectedIndex;
            this.model.Content=group.SelectedIndex;
            // Joins the worksheet name and the group box name with an underscore. With no group
            // box the null-conditional gives null, which concatenates as empty, so a sheet named
            // Sheet1 yields Sheet1_.
            this.model.AltText=collection.Worksheet.Name+"_"+this.control.GroupBox?.Name;
            // Copied after the group data, so the control's own flags also end up on the model.
            ControlStyleHelper.CopyControlProperties(this.model,this.control);
            this.label.Text=this.control.Text;
        }
        protected override void ApplyVisualState()
        {
        }
    }
}
