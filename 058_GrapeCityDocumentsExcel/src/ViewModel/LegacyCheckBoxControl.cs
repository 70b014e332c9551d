/*
 * Builds three more control view models: a check box whose box is a CheckableFieldModel inside a
 * clipper next to a label, a drop-down drawn as a bordered panel with the selected text and an
 * arrow, and a combo box given as a PolygonShape field model inside a clipper. Each builds its
 * tree once. On every pass, ReadControlState copies values and control flags into the models and
 * labels; ApplyVisualState is empty in all three.
 */
using System;
using System.Linq;
namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Check box variant that hands the box to a form-field model instead of drawing the tick
    /// itself; the label layout matches CheckBoxControl.
    /// </summary>
    internal class LegacyCheckBoxControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.ICheckBox>
    {
        private ElementLayout.GridPanel grid;
        private ElementLayout.ContentClipper clipper;
        private ElementLayout.TextElement label;
        private CheckableFieldModel model;
        public LegacyCheckBoxControl(GrapeCity.Documents.Excel.Forms.ICheckBox control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.grid=new ElementLayout.GridPanel();
            this.grid.Children.Add(ElementLayout.GridLength.Auto2);
            this.grid.Children.Add(ElementLayout.GridLength.Star2);
            // The same 14 by 14 box, with 6 units before and 4 after, as the drawn check box; here
            // it holds the field model as its clip.
            this.clipper=new ElementLayout.ContentClipper()
            {
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                Width=14,Height=14,Margin=new ElementLayout.Thickness(6,0,4,0)
            };
            var checkModel=new CheckableFieldModel()
            {
                Type=FormControlKind.CheckBox,
                CheckStyle=CheckMarkStyle.Check
            };
            // Default colours and border are applied once; the model reference is kept so that
            // each read can update its value.
            ControlStyleHelper.ApplyDefaultStyle(checkModel);
            this.clipper.Clip=checkModel;
            this.model=checkModel;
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
            // GetValueOrDefault turns the indeterminate null into false, so a mixed check box is
            // written as unchecked; true stays true.
            this.model.AlternateContent=this.control.Value.GetValueOrDefault();
            this.model.Content=this.control.Value.GetValueOrDefault();
            // Copied after the value, so the control's name, enabled, print, lock and visible
            // flags land on the same model on each pass.
            ControlStyleHelper.CopyControlProperties(this.model,this.control);
            this.label.Text=this.control.Text;
        }
        protected override void ApplyVisualState()
        {
        }
    }
    /// <summary>
    /// Draws a drop-down as the selected item text in a background-filled grid, with an arrow area
    /// at its right end and a border stroke drawn over both.
    /// </summary>
    internal class DropDownControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IDropDown>
    {
        private ElementLayout.LayoutPanel root;
        private ElementLayout.GridPanel grid;
        private ElementLayout.SplitterElement splitter;
        private ElementLayout.GridPanel arrowGrid;
        private ElementLayout.TriangleElement arrow;
        private ElementLayout.TextElement label;
        private ElementLayout.FillStrokeElement border;
        private static readonly Color2 borderColor=Color2.c(8488591);
        private static readonly Color2 background=Color2.ey;
        public DropDownControl(GrapeCity.Documents.Excel.Forms.IDropDown control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.root=new ElementLayout.LayoutPanel();
            var contentGrid=new ElementLayout.GridPanel();
            ((ElementLayout.LayoutPanel)contentGrid).Background=background;
            // The 1 unit left and top margin shifts the filled grid inside the border.
            contentGrid.Margin=new ElementLayout.Thickness(1,1,0,0);
            this.grid=contentGrid;
            // A Star entry for the text and an Auto entry for the arrow area, so the arrow keeps
            // its own width and the text takes the rest.
            this.grid.Children.Add(ElementLayout.GridLength.Star2);
            this.grid.Children.Add(ElementLayout.GridLength.Auto2);
            this.root.Children.Add(this.grid);
            this.label=new ElementLayout.TextElement(this.layoutContext,this.styleContext)
            {
                Margin=new ElementLayout.Thickness(4,4,4,4),
                VerticalPlacement=ElementLayout.VerticalAlignment.Center
            };
            ((ElementLayout.LayoutPanel)this.grid).Children.Add(this.label);
            this.arrowGrid=new ElementLayout.GridPanel();
            this.arrowGrid.Children.Add(ElementLayout.GridLength.Star2);
            // The arrow sits in the middle of three entries; the middle one is built with a star
            // weight of 2.
            this.arrowGrid.Children.Add(new ElementLayout.GridLength(ElementLayout.GridUnitType.Star,2));
            this.arrowGrid.Children.Add(ElementLayout.GridLength.Star2);
            this.arrow=new ElementLayout.TriangleElement()
            {
                Fill=Color2.w,
                VerticalPlacement=ElementLayout.VerticalAlignment.Center,
                PointsDown=false
            };
            ElementLayout.GridPanel.SetColumn(this.arrow,1);
            ((ElementLayout.LayoutPanel)this.arrowGrid).Children.Add(this.arrow);
            // The arrow grid is wrapped in a SplitterElement, which occupies index 1 of the main
            // grid.
            var arrowHost=new ElementLayout.SplitterElement();
            ((ElementLayout.ContentWrapper<ElementLayout.LayoutElement>)arrowHost).Content=this.arrowGrid;
            this.splitter=arrowHost;
            ElementLayout.GridPanel.SetColumn(this.splitter,1);
            ((ElementLayout.LayoutPanel)this.grid).Children.Add(this.splitter);
            // Added after the grid, so the border draws on top of the fill.
            this.border=new ElementLayout.FillStrokeElement()
            {
                StrokeBrush=borderColor
            };
            this.root.Children.Add(this.border);
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return this.root;
            }
        }
        protected override void ReadControlState()
        {
            base.ReadControlState();
            var selectedItem=this.control.SelectedItem;
            // With no selection the label shows empty text rather than reading a null item.
            if(selectedItem==null)
            {
                this.label.Text=string.Empty;
            }
            else
            {
                this.label.Text=selectedItem.Value;
            }
        }
        protected override void ApplyVisualState()
        {
        }
    }
    /// <summary>
    /// Combo box variant that gives the list values and the selected index to a PolygonShape field
    /// model inside a clipper.
    /// </summary>
    internal class ComboBoxControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IDropDown>
    {
        private ElementLayout.ContentClipper clipper;
        private PolygonShape model;
        public ComboBoxControl(GrapeCity.Documents.Excel.Forms.IDropDown control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.model=new PolygonShape()
            {
                Type=FormControlKind.ComboBox
            };
            ControlStyleHelper.ApplyDefaultStyle(this.model);
            this.clipper=new ElementLayout.ContentClipper()
            {
                Clip=this.model
            };
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return this.clipper;
            }
        }
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.model.AlternateContent=this.control.Items.Select(item=>item.Value).ToArray();
            // The selected index is copied as the control reports it; the flags copied after it
            // also come from the control.
            this.model.Index=this.control.SelectedIndex;
            ControlStyleHelper.CopyControlProperties(this.model,this.control);
        }
        protected override void ApplyVisualState()
        {
        }
    }
}
