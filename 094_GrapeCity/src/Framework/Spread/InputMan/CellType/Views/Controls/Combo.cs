using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

#if !GC_ONLY
using FarPoint.Win;
#endif

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal partial class Combo : ComboContainer
    {
        private NormalBorder _borderElement;
        private DropDownListBox _innerListBox;
        private SingleLineTextEditor _innerEditor;
        private DropDownButton _innerButton;
        private IElement _dropDownElement;
        private int _dropDownWidth = 0;
        private int _dropDownHeight = 0;

        /// <summary>
        /// flags store
        /// </summary>
        private FlagSet _flags;

        private const FlagSet.Flags InitializingComboProperty = FlagSet.Flags.Flag1;
        private const FlagSet.Flags DropDownWidthChangedProperty = FlagSet.Flags.Flag2;
        private const FlagSet.Flags DropDownHeightChangedProperty = FlagSet.Flags.Flag3;

        #region ctor
        public Combo()
        {
            InitalizingCombo = true;

            //element
            InitializeInternalControls();
            //list
            _innerListBox = new DropDownListBox(this);
            _innerListBox.SizeChanged += new EventHandler(InnerListBox_SizeChanged);
            _innerListBox.SelectedIndexChanged += new EventHandler(OnInnerListBoxSelectedIndexChanged);
            //event
            this.SizeChanged += new EventHandler(OnComboSizeChanged);

            //trigger event
            OnComboSizeChanged(this, EventArgs.Empty);

            InitalizingCombo = false;
        }

        private void OnInnerListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (Holder.DroppedDown)
            {
                _innerEditor.Text = _innerListBox.SelectedItem.ToString();
            }
        }

        private void InitializeInternalControls()
        {
            //create border
            _borderElement = new NormalBorder();
            this.Children.Add(_borderElement);
            //create panel
            Panel panel = new Panel();
            _borderElement.Children.Add(panel);
            //register property changed event
            panel.SizeChanged += new EventHandler(OnInternalContextSizeChanged);
            //add internal control to panel
            //text editor
            _innerEditor = new SingleLineTextEditor();
            panel.Children.Add(_innerEditor);
            //drop down button
            _innerButton = new DropDownButton();
            panel.Children.Add(_innerButton);

            //register click event
            _innerButton.Click += new EventHandler(OnInnerButtonClick);
        }
        #endregion

        #region feature
        #region property
        /// <summary>
        /// indicates whether initialize combo editor
        /// </summary>
        private bool InitalizingCombo
        {
            get { return _flags[InitializingComboProperty]; }
            set { _flags[InitializingComboProperty] = value; }
        }

        /// <summary>
        /// indicates whether DropDownWidth has been given a value
        /// </summary>
        private bool DropDownWidthChanged
        {
            get { return _flags[DropDownWidthChangedProperty]; }
            set { _flags[DropDownWidthChangedProperty] = value; }
        }

        /// <summary>
        /// indicates whether DropDownHeight has been given a value
        /// </summary>
        private bool DropDownHeightChanged
        {
            get {  return _flags[DropDownHeightChangedProperty]; }
            set { _flags[DropDownHeightChangedProperty] = value; }
        }
        #endregion
        #endregion

        #region event

        #endregion

        #region method
        #region property
        /// <summary>
        /// Gets or sets width of the drop-down part of the combo editor.
        /// </summary>
        public int DropDownWidth
        {
            get
            {
                if (!DropDownWidthChanged)
                {
                    return this.Width; //return combo editor width as default
                }

                return _dropDownWidth;
            }
            set
            {
                if (_dropDownWidth != value)
                {
                    _dropDownWidth = value;
                    DropDownWidthChanged = true;

                    AdjustHolderSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets height of the drop-down part of the combo editor.
        /// </summary>
        public int DropDownHeight
        {
            get 
            {
                if (!DropDownHeightChanged)
                {
                    return _innerListBox.ItemHeight;//return inner list box item height as default
                }

                return _dropDownHeight;
            }
            set 
            {
                if (_dropDownHeight != value)
                {
                    _dropDownHeight = value;
                    DropDownHeightChanged = true;

                    AdjustHolderSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of an item in the combo editor.
        /// </summary>
        public int ItemHeight
        {
            get { return _innerListBox.ItemHeight; }
            set { _innerListBox.ItemHeight = value; }
        }

        /// <summary>
        /// Gets an object representing the collection of the items contained in this <see cref="Combo"/>.
        /// </summary>
        [EditorAttribute("System.Windows.Forms.Design.ListControlStringCollectionEditor, " +
                         "System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListBox.ObjectCollection Items
        {
            get { return _innerListBox.Items; }
        }
        #endregion

        protected override Size DefaultSize
        {
            get
            {
                return new Size(120, 23);
            }
        }
        #endregion

        #region event handler
        private void OnInnerButtonClick(object sender, EventArgs e)
        {
            //trigger event
            if (!Holder.DroppedDown)
            {
                PerformDropDown();
                return;
            }

            PerformCloseUp(true);
        }

        private void OnComboSizeChanged(object sender, EventArgs e)
        {
            Rectangle bounds = Alignmentor.InflateRectangle(new Rectangle(Point.Empty, this.Size), _borderElement.Padding);
            _borderElement.Size = bounds.Size;
        }

        private void OnInternalContextSizeChanged(object sender, EventArgs e)
        {
            Rectangle rect = _borderElement.ClientRectangle;
            _innerEditor.Size = new Size(rect.Width - _innerButton.Width, rect.Height);
            _innerButton.Location = new Point(_innerEditor.Width, 0);
            _innerButton.Height = rect.Height;
        }

        private void InnerListBox_SizeChanged(object sender, EventArgs e)
        {
            AdjustHolderSize();
        }

        private void AdjustHolderSize()
        {
            int width = this.DropDownWidth;
            if (!DropDownWidthChanged)
            {
                width = this.Width;
            }

            int height = this.DropDownHeight;
            if (!DropDownHeightChanged)
            {
                height = Math.Max(_innerListBox.ItemHeight, _innerListBox.Height);
            }

            AdjustHolderSize(width, height);
        }

        private void AdjustHolderSize(int width, int height)
        {
            //The size of dropped down items can be adjusted greater only and can not be less then the size of host combo editor
            if (width != Holder.Size.Width)
            {
                if (width <= this.Width)
                {
                    width = this.Width;
                }
            }
            Holder.Size = new Size(width, height);
        }
        #endregion

        #region override
        protected override IElement CreateDropDownElement()
        {
            if (_dropDownElement == null)
            {
                NormalBorder border = new NormalBorder();
                ScrollableContainer container = new ScrollableContainer();
                container.HorizontalScrollBarMode = ScrollBarMode.Hidden;
                container.VerticalScrollBarMode = ScrollBarMode.Hidden;
                border.Children.Add(container);

                ScrollableContainer.ScrollableContent content = new ScrollableContainer.ScrollableContent();
                content.Children.Add(_innerListBox);
                container.AssignContent(content);

                _dropDownElement = border;         
                InnerListBox_SizeChanged(this._innerListBox, EventArgs.Empty);
            }

            return _dropDownElement;
        }

        protected override void OnHolderCreated(EventArgs e)
        {
            base.OnHolderCreated(e);

            Holder.Size = new Size(Width, Font.Height);
        }
        #endregion
    }
}
