/*
 * Builds view models for four more worksheet controls: a group box frame with its caption set into
 * the top rule, a plain wrapping label, a list box drawn as a scrollable panel of item texts, and
 * a list box given as one form-field model inside a clipper. Each builds its tree once and
 * refreshes it from the control in ReadControlState on every layout pass. None of them changes
 * visibility in ApplyVisualState. The drawn list box keeps a per-item element cache that is
 * cleared on each pass, so the selection is read again.
 */
using System;
using System.Linq;
namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Draws a group box from separate line rectangles: left, right and bottom edges on the root
    /// panel, and a four-part top edge in a header grid that leaves a gap for the caption.
    /// </summary>
    internal class GroupBoxControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IGroupBox>
    {
        private ElementLayout.LayoutPanel root;
        private ElementLayout.RectangleElement leftLine;
        private ElementLayout.RectangleElement rightLine;
        private ElementLayout.RectangleElement bottomLine;
        private ElementLayout.RectangleElement headerStartLine;
        private ElementLayout.RectangleElement headerFillLine;
        private ElementLayout.RectangleElement headerEndLine;
        private ElementLayout.TextElement caption;
        private ElementLayout.GridPanel header;
        private static readonly Color2 lineColor=Color2.w;
        public GroupBoxControl(GrapeCity.Documents.Excel.Forms.IGroupBox control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.root=new ElementLayout.LayoutPanel();
            // The side lines and every top-edge piece are pushed down by 2, so the side lines
            // start at the same height as the top rule.
            const int lineOffset=2;
            this.leftLine=new ElementLayout.RectangleElement()
            {
                Fill=lineColor,HorizontalPlacement=ElementLayout.HorizontalAlignment.Left,
                VerticalPlacement=ElementLayout.VerticalAlignment.Stretch,Margin=new ElementLayout.Thickness(0,lineOffset,0,0)
            };
            this.root.Children.Add(this.leftLine);
            this.rightLine=new ElementLayout.RectangleElement()
            {
                Fill=lineColor,HorizontalPlacement=ElementLayout.HorizontalAlignment.Right,
                VerticalPlacement=ElementLayout.VerticalAlignment.Stretch,Margin=new ElementLayout.Thickness(0,lineOffset,0,0)
            };
            this.root.Children.Add(this.rightLine);
            // The bottom line has no margin, so it sits on the bottom edge of the bounds.
            this.bottomLine=new ElementLayout.RectangleElement()
            {
                Fill=lineColor,HorizontalPlacement=ElementLayout.HorizontalAlignment.Stretch,
                VerticalPlacement=ElementLayout.VerticalAlignment.Bottom
            };
            this.root.Children.Add(this.bottomLine);
            this.header=new ElementLayout.GridPanel()
            {
                VerticalPlacement=ElementLayout.VerticalAlignment.Top
            };
            // Four entries: Auto for the start line, Auto for the caption, Star for the fill line
            // and Auto for the end line.
            this.header.Children.Add(ElementLayout.GridLength.Auto2);
            this.header.Children.Add(ElementLayout.GridLength.Auto2);
            this.header.Children.Add(ElementLayout.GridLength.Star2);
            this.header.Children.Add(ElementLayout.GridLength.Auto2);
            this.root.Children.Add(this.header);
            // A fixed 10 unit stub before the caption.
            this.headerStartLine=new ElementLayout.RectangleElement()
            {
                Fill=lineColor,VerticalPlacement=ElementLayout.VerticalAlignment.Top,
                Margin=new ElementLayout.Thickness(0,lineOffset,0,0),Width=10
            };
            ((ElementLayout.LayoutPanel)this.header).Children.Add(this.headerStartLine);
            // 4 units of margin on each side keep the rule from touching the caption text.
            this.caption=new ElementLayout.TextElement(this.layoutContext,this.styleContext)
            {
                Margin=new ElementLayout.Thickness(4,0,4,0)
            };
            ElementLayout.GridPanel.SetColumn(this.caption,1);
            ((ElementLayout.LayoutPanel)this.header).Children.Add(this.caption);
            // Fills whatever the other three entries leave. With a 100 unit box, a 30 unit caption
            // (38 with margins) and the 10 unit stub, the fill line and the end line share 52.
            this.headerFillLine=new ElementLayout.RectangleElement()
            {
                Fill=lineColor,VerticalPlacement=ElementLayout.VerticalAlignment.Top,
                Margin=new ElementLayout.Thickness(0,lineOffset,0,0)
            };
            ElementLayout.GridPanel.SetColumn(this.headerFillLine,2);
            ((ElementLayout.LayoutPanel)this.header).Children.Add(this.headerFillLine);
            // Capped at 10 units and allowed to shrink to 0, so it is never wider than the start
            // stub.
            this.headerEndLine=new ElementLayout.RectangleElement()
            {
                Fill=lineColor,VerticalPlacement=ElementLayout.VerticalAlignment.Top,
                Margin=new ElementLayout.Thickness(0,lineOffset,0,0),MaxWidth=10,MinWidth=0
            };
            ElementLayout.GridPanel.SetColumn(this.headerEndLine,3);
            ((ElementLayout.LayoutPanel)this.header).Children.Add(this.headerEndLine);
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return this.root;
            }
        }
        /// <summary>
        /// The base call sets visibility; the caption then picks up the control text.
        /// </summary>
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.caption.Text=this.control.Text;
        }
        protected override void ApplyVisualState()
        {
        }
    }
    /// <summary>
    /// Draws a label as one wrapping text element with no frame.
    /// </summary>
    internal class LabelControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.ILabel>
    {
        private ElementLayout.TextElement text;
        public LabelControl(GrapeCity.Documents.Excel.Forms.ILabel control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.text=new ElementLayout.TextElement(this.layoutContext,this.styleContext)
            {
                Wrapping=ElementLayout.TextWrapping.Wrap
            };
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return this.text;
            }
        }
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.text.Text=this.control.Text;
        }
        protected override void ApplyVisualState()
        {
        }
    }
    /// <summary>
    /// Shows the list box items as a panel of text elements inside a scroll area, marking selected
    /// items through each wrapper's IsExpanded flag.
    /// </summary>
    internal class ListBoxControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IListBox>
    {
        private ElementLayout.ItemsPanel<GrapeCity.Documents.Excel.Forms.ListBoxItem,ElementLayout.CollapsibleTextWrapper> itemsPanel;
        /// <summary>
        /// Creates one CollapsibleTextWrapper per item on demand and returns the same wrapper for
        /// repeated requests until ResetSelection clears the cache.
        /// </summary>
        private class ListBoxItemCache:ElementLayout.IItemFactory<GrapeCity.Documents.Excel.Forms.ListBoxItem,ElementLayout.CollapsibleTextWrapper>
        {
            private readonly IValueFactory layoutContext;
            private readonly FontStyle2 styleContext;
            private readonly GrapeCity.Documents.Excel.Forms.IListBox listBox;
            /// <summary>
            /// Reference to the list box's SelectedItems, taken at construction and again on each
            /// reset. IsExpanded is decided from it only when a wrapper is first created.
            /// </summary>
            private System.Collections.Generic.ICollection<GrapeCity.Documents.Excel.Forms.ListBoxItem> selectedItems;
            /// <summary>
            /// Keyed by the item itself, so items that compare equal share one wrapper.
            /// </summary>
            private readonly System.Collections.Generic.Dictionary<GrapeCity.Documents.Excel.Forms.ListBoxItem,ElementLayout.CollapsibleTextWrapper> cache=new System.Collections.Generic.Dictionary<GrapeCity.Documents.Excel.Forms.ListBoxItem,ElementLayout.CollapsibleTextWrapper>();
            public ListBoxItemCache(IValueFactory layoutContext,FontStyle2 styleContext,GrapeCity.Documents.Excel.Forms.IListBox listBox)
            {
                this.layoutContext=layoutContext;
                this.styleContext=styleContext;
                this.listBox=listBox;
                this.selectedItems=this.listBox.SelectedItems;
            }
            /// <summary>
            /// On a cache miss, builds a text element with the item value and marks it expanded
            /// when the item is in the selection. On a hit, returns the stored wrapper unchanged,
            /// even if the selection has changed since.
            /// </summary>
            public ElementLayout.CollapsibleTextWrapper CreateElement(GrapeCity.Documents.Excel.Forms.ListBoxItem item)
            {
                ElementLayout.CollapsibleTextWrapper element;
                if(!cache.TryGetValue(item,out element))
                {
                    element=new ElementLayout.CollapsibleTextWrapper()
                    {
                        Content=new ElementLayout.TextElement(this.layoutContext,this.styleContext)
                        {
                            Text=item.Value
                        },IsExpanded=this.selectedItems.Contains(item)
                    };
                    cache.Add(item,element);
                }
                return element;
            }
            /// <summary>
            /// Rereads the selection and drops every cached wrapper, so the next CreateElement
            /// calls rebuild them with current selection flags.
            /// </summary>
            public void ResetSelection()
            {
                this.selectedItems=this.listBox.SelectedItems;
                this.cache.Clear();
            }
        }
        private ElementLayout.ScrollArea scrollArea;
        private ListBoxControl.ListBoxItemCache itemFactory;
        public ListBoxControl(GrapeCity.Documents.Excel.Forms.IListBox control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.scrollArea=new ElementLayout.ScrollArea();
            this.itemFactory=new ListBoxControl.ListBoxItemCache(this.layoutContext,this.styleContext,this.control);
            var panel=new ElementLayout.ItemsPanel<GrapeCity.Documents.Excel.Forms.ListBoxItem,ElementLayout.CollapsibleTextWrapper>();
            ((ElementLayout.StackPanel)panel).Background=true;
            // ReadOnlyCollection wraps control.Items without copying it, so items added or removed
            // later show up in the panel.
            panel.Children=new System.Collections.ObjectModel.ReadOnlyCollection<GrapeCity.Documents.Excel.Forms.ListBoxItem>(this.control.Items);
            panel.Background=this.itemFactory;
            this.itemsPanel=panel;
            this.scrollArea.Content=this.itemsPanel;
        }
        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return this.scrollArea;
            }
        }
        /// <summary>
        /// Runs on every layout pass, so each pass rebuilds the item elements against the selection
        /// as it then stands.
        /// </summary>
        protected override void ReadControlState()
        {
            base.ReadControlState();
            this.itemFactory.ResetSelection();
        }
        protected override void ApplyVisualState()
        {
        }
    }
    /// <summary>
    /// Renders a list box as a PolygonShape field model inside a ContentClipper and does not draw
    /// the items itself.
    /// </summary>
    internal class LegacyListBoxControl:TypedFormControl<GrapeCity.Documents.Excel.Forms.IListBox>
    {
        private ElementLayout.ContentClipper clipper;
        private PolygonShape model;
        public LegacyListBoxControl(GrapeCity.Documents.Excel.Forms.IListBox control,DoubleRect bounds,IValueFactory layoutContext,PageSettings pageSettings,FontStyle2 styleContext):base(control,bounds,layoutContext,pageSettings,styleContext)
        {
            this.Initialize();
        }
        private void Initialize()
        {
            this.model=new PolygonShape()
            {
                Type=FormControlKind.ListBox
            };
            // Default colours, font size and border are set once here; each read afterwards
            // updates only content, selection and control flags.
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
            // Item values, in list order, become the model's alternate content; an empty list
            // gives an empty array.
            this.model.AlternateContent=this.control.Items.Select(item=>item.Value).ToArray();
            // Single selection stores one index and clears Visible. Any other mode stores each
            // selected item's position in Indices and sets Visible. For example, items A, B and C
            // with B and C selected in a multi mode give Indices {1, 2}.
            if(this.control.SelectionMode==GrapeCity.Documents.Excel.Forms.SelectionMode.Single)
            {
                this.model.Index=this.control.SelectedIndex;
                this.model.Visible=false;
            }
            else
            {
                this.model.Indices=this.control.SelectedItems.Select(this.IndexOfItem).ToArray();
                this.model.Visible=true;
            }
            // Runs last, so name, disabled, printable, locked and hidden all come from the
            // control.
            ControlStyleHelper.CopyControlProperties(this.model,this.control);
        }
        protected override void ApplyVisualState()
        {
        }
        /// <summary>
        /// Position of the item in control.Items, used to turn the selected items into indices.
        /// </summary>
        private int IndexOfItem(GrapeCity.Documents.Excel.Forms.ListBoxItem item)
        {
            return this.control.Items.IndexOf(item);
        }
    }
}
