using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Win.Views
{
    /// <summary>The masked combo's element (GcMaskedComboBox's top-level element): the combo element around a mask editor.</summary>
    internal class MaskedComboBoxElement : ComboBaseElement
    {
        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            return new MaskedComboBoxEditor();
        }

        /// <summary>Nothing is selected any more; the editor keeps the text the fields made.</summary>
        internal void InternalClearSelectedIndex()
        {
            this.SetSelectedIndexInternally(-1);
        }
    }

    /// <summary>
    /// The masked combo's editor: a mask editor with the combo editor's settings, as
    /// ComboPlusEditorView has them for the text combo. A drop-down list's editor takes no
    /// editing; the selected item's image (or UnSelectedImage while none is) stands in the
    /// ImageWidth area left of the text unless the style is text only.
    /// </summary>
    internal class MaskedComboBoxEditor : MaskEditor, ComboBaseElement.IComboBoxTextEditor
    {
        private TextBoxStyle _textBoxStyle;
        private ImageList _imageList;
        private int _imageWidth = 16;
        private HorizontalAlignment _imageAlign;
        private int _unselectedImage = -1;
        private bool _editable = true;
        private object _image;

        public TextBoxStyle TextBoxStyle
        {
            get { return _textBoxStyle; }
            set
            {
                if (_textBoxStyle != value)
                {
                    _textBoxStyle = value;
                    this.PerformLayout();
                    this.Invalidate();
                }
            }
        }

        public ImageList ImageList
        {
            get { return _imageList; }
            set
            {
                _imageList = value;
                this.Invalidate();
            }
        }

        public int ImageWidth
        {
            get { return _imageWidth; }
            set
            {
                if (_imageWidth != value)
                {
                    _imageWidth = value;
                    this.PerformLayout();
                    this.Invalidate();
                }
            }
        }

        public HorizontalAlignment ImageAlign
        {
            get { return _imageAlign; }
            set
            {
                _imageAlign = value;
                this.Invalidate();
            }
        }

        public int UnSelectedImage
        {
            get { return _unselectedImage; }
            set
            {
                _unselectedImage = value;
                this.Invalidate();
            }
        }

        /// <summary>The selected item's image (an Image or an index into ImageList).</summary>
        public object Image
        {
            get { return _image; }
            set
            {
                _image = value;
                this.Invalidate();
            }
        }

        public bool Editable
        {
            get { return _editable; }
            set
            {
                if (_editable != value)
                {
                    _editable = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>As ComboPlusEditorView: a box that takes no editing or shows only an image reports disabled.</summary>
        public override bool Enabled
        {
            get
            {
                if (!Editable || TextBoxStyle == TextBoxStyle.ImageOnly)
                {
                    return false;
                }
                return base.Enabled;
            }
            set { base.Enabled = value; }
        }

        void ComboBaseElement.IComboBoxTextEditor.OnComboSelectedIndexChanged()
        {
            // The image follows the selection.
            this.Invalidate();
        }

        #region Editing refused in a drop-down list

        protected override void ProcessCharKey(char c)
        {
            if (Editable)
            {
                base.ProcessCharKey(c);
            }
        }

        protected override void ProcessBackSpaceKey()
        {
            if (Editable)
            {
                base.ProcessBackSpaceKey();
            }
        }

        protected override void ProcessDeleteKey()
        {
            if (Editable)
            {
                base.ProcessDeleteKey();
            }
        }

        protected internal override void ProcessCut()
        {
            if (Editable)
            {
                base.ProcessCut();
            }
        }

        protected internal override void ProcessDelete()
        {
            if (Editable)
            {
                base.ProcessDelete();
            }
        }

        protected internal override void ProcessUndo()
        {
            if (Editable)
            {
                base.ProcessUndo();
            }
        }

        #endregion

        #region Image

        private bool ShowsImage
        {
            get { return TextBoxStyle != TextBoxStyle.TextOnly && ImageWidth > 0; }
        }

        /// <summary>The text stands right of the image area.</summary>
        public override Rectangle InnerRectangle
        {
            get
            {
                Rectangle inner = base.InnerRectangle;
                if (ShowsImage)
                {
                    int width = System.Math.Min(ImageWidth, inner.Width);
                    inner = new Rectangle(inner.X + width, inner.Y, inner.Width - width, inner.Height);
                }
                return inner;
            }
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            base.OnPaintControl(e);
            if (!ShowsImage)
            {
                return;
            }
            ComboBaseElement combo = this.FindCombo();
            Image image = (combo == null || combo.SelectedIndex == -1)
                ? this.GetUnSelectedImage()
                : ComboPlusEditorView.ConvertObjectToImage(this.Image, this.ImageList);
            if (image == null)
            {
                return;
            }
            if (!base.Enabled)
            {
                image = ImageRender.GrayImage(image);
            }
            Padding padding = this.Padding;
            Rectangle bounds = new Rectangle(padding.Left, padding.Top, this.ImageWidth, this.Height - padding.Vertical);
            if (bounds.Height < 0)
            {
                return;
            }
            ImageRender.Draw(e.Context.GdiplusGraphics, image, bounds, ComboPlusEditorView.ConvertImageAlign(this.ImageAlign), ImageSizeMode.Shrink | ImageSizeMode.Scale);
        }

        private Image GetUnSelectedImage()
        {
            if (ImageList == null || UnSelectedImage < 0 || UnSelectedImage >= ImageList.Images.Count)
            {
                return null;
            }
            return ImageList.Images[UnSelectedImage];
        }

        private ComboBaseElement FindCombo()
        {
            IElement parent = this.Parent;
            while (parent != null && !(parent is ComboBaseElement))
            {
                parent = parent.Parent;
            }
            return parent as ComboBaseElement;
        }

        #endregion
    }
}
