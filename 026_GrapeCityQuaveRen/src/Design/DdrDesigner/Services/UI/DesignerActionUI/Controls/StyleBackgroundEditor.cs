/*
 * Edits a report item style's background: a color editor and, when back images are shown, editors
 * for the background image value, source, MIME type and repeat. Each image sub-editor change
 * builds a new BackgroundImageDesigner from the edited field plus the current other three fields.
 * It sets that designer through the style's BackgroundImageProperty and notifies
 * IComponentChangeService for the owner. _isInitialized keeps handlers silent while
 * InitializeComponent rebuilds the editors, which RebindStyle does after swapping the style.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    class StyleBackgroundEditor : DesignerActionContainer
    {
        private ControlGroupHeadingLabel _backgroundSectionLabel;
        private TypedValueEditor _color;
        private TypedValueEditor _image;
        private TypedValueEditor _imageSourceEditor;
        private TypedValueEditor _imageMimeTypeEditor;
        private TypedValueEditor _backgroundRepeatEditor;
        private readonly IServiceProvider _serviceProvider;
        private StyleDesigner _styleDesigner;
        private readonly ReportItem _owner;
        private bool _isInitialized;
        private readonly bool _handleComponentChanged;
        private readonly bool _showBackImage;

        public StyleBackgroundEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner)
            : this(serviceProvider, styleDesigner, owner, true, true)
        {
        }

        public StyleBackgroundEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool showBackImage)
            : this(serviceProvider, styleDesigner, owner, true, showBackImage)
        {
        }

        /// <summary>
        /// The public constructors pass true for handleComponentChanged; the flag only affects the
        /// image-value path in OnExpressionEditorChangedCallback.
        /// </summary>
        protected StyleBackgroundEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged, bool showBackImage)
            : base(serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            if (styleDesigner == null)
            {
                throw new ArgumentNullException("style");
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            _serviceProvider = serviceProvider;
            _styleDesigner = styleDesigner;
            _owner = owner;
            _showBackImage = showBackImage;
            _handleComponentChanged = handleComponentChanged;
            InitializeComponent();
        }

        /// <summary>
        /// Recreates every editor on each call, so RebindStyle discards the old ones; the source,
        /// MIME type and repeat editors are bound to the BackgroundImage object current at build
        /// time. When _showBackImage is false, the image editors are still created but are neither
        /// hooked nor added.
        /// </summary>
        private void InitializeComponent()
        {
            _isInitialized = false;
            _backgroundSectionLabel = new ControlGroupHeadingLabel(_serviceProvider);
            Controls.Clear();
            var backgroundImageSourceProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, "Source");
            var backgroundImageMimeTypeProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, "MIMEType");
            var backgroundImageBackgroundRepeatProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, "BackgroundRepeat");
            _color = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundColorLabel,
                                          _styleDesigner, "BackgroundColor");
            _image = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundImageLabel,
                                          _styleDesigner.BackgroundImage, "Value", _styleDesigner, "BackgroundImage");
            _imageSourceEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageSource,
                                              backgroundImageSourceProperty);
            _imageMimeTypeEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageMimeType,
                                              backgroundImageMimeTypeProperty);
            _backgroundRepeatEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundRepeatLabel,
                              backgroundImageBackgroundRepeatProperty);
            using (new SuspendLayoutTransaction(this, true))
            {
                _backgroundSectionLabel.Dock = DockStyle.Top;
                _backgroundSectionLabel.Text = CommonSmartPanel.BackgroundLabel;
                _color.ValueChanged += OnExpressionEditorChangedCallback;
                _color.Indentions = 1;
                if (_showBackImage)
                {
                    _image.ValueChanged += OnExpressionEditorChangedCallback;
                    _image.Indentions = 1;
                    _imageSourceEditor.ValueChanged += ImageSourceEditorValueChanged;
                    _imageSourceEditor.Indentions = 1;
                    _imageMimeTypeEditor.ValueChanged += ImageMimeTypeEditorValueChanged;
                    _imageMimeTypeEditor.Indentions = 1;
                    _backgroundRepeatEditor.ValueChanged += BackgroundRepeatEditorValueChanged;
                    _backgroundRepeatEditor.Indentions = 1;
                }
                Controls.Add(_backgroundSectionLabel);
                Controls.Add(_color);
                if (_showBackImage)
                {
                    Controls.Add(_image);
                    Controls.Add(_imageSourceEditor);
                    Controls.Add(_imageMimeTypeEditor);
                    Controls.Add(_backgroundRepeatEditor);
                }
                _isInitialized = true;
            }
        }

        private void ImageSourceEditorValueChanged(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // Only Source comes from the editor, cast to ImageSource; value, MIME type and repeat
            // are carried over from the current background image.
            var imageDesigner = new BackgroundImageDesigner((ImageSource)_imageSourceEditor.Value, _styleDesigner.BackgroundImage.Value, _styleDesigner.BackgroundImage.MIMEType, _styleDesigner.BackgroundImage.BackgroundRepeat);
            _styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, imageDesigner);
            RaiseComponentChanged(_styleDesigner.BackgroundImage);
        }

        private void ImageMimeTypeEditorValueChanged(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // Same rebuild as for Source, but the MIME type is taken from its editor's expression.
            var imageDesigner = new BackgroundImageDesigner(_styleDesigner.BackgroundImage.Source, _styleDesigner.BackgroundImage.Value, _imageMimeTypeEditor.ValueAsExpression, _styleDesigner.BackgroundImage.BackgroundRepeat);
            _styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, imageDesigner);
            RaiseComponentChanged(_styleDesigner.BackgroundImage);
        }

        private void BackgroundRepeatEditorValueChanged(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // Same rebuild, with the repeat setting taken from its editor's expression.
            var imageDesigner = new BackgroundImageDesigner(_styleDesigner.BackgroundImage.Source, _styleDesigner.BackgroundImage.Value, _styleDesigner.BackgroundImage.MIMEType, _backgroundRepeatEditor.ValueAsExpression);
            _styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, imageDesigner);
            RaiseComponentChanged(_styleDesigner.BackgroundImage);
        }

        /// <summary>
        /// Does nothing when the owner is not sited or no change service is available; it reports
        /// the owner as changed with no member and no old value.
        /// </summary>
        private void RaiseComponentChanged(object newValue)
        {
            if (_owner != null && _owner.Site != null)
            {
                var service = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (service == null)
                {
                    return;
                }
                service.OnComponentChanged(_owner, null, null, newValue);
            }
        }

        private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // When the image expression still equals the current value, as after a color edit,
            // only a notification is sent. The three sub-editors are rebound to the current
            // BackgroundImage, which an earlier SetValue may have replaced. This path notifies
            // even when _handleComponentChanged is false.
            if (_styleDesigner.BackgroundImage.Value == _image.ValueAsExpression)
            {
                RaiseComponentChanged(_styleDesigner.BackgroundImage);
                _imageSourceEditor.ComponentProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, "Source");
                _imageMimeTypeEditor.ComponentProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, "MIMEType");
                _backgroundRepeatEditor.ComponentProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, "BackgroundRepeat");
                return;
            }

            // Otherwise a new designer takes the image editor's value and the MIME type editor's
            // expression, keeping the current source and repeat.
            var imageDesigner = new BackgroundImageDesigner(_styleDesigner.BackgroundImage.Source, _image.ValueAsExpression, _imageMimeTypeEditor.ValueAsExpression, _styleDesigner.BackgroundImage.BackgroundRepeat);
            _styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, imageDesigner);
            if (!_handleComponentChanged)
            {
                return;
            }
            RaiseComponentChanged(_styleDesigner.BackgroundImage);
        }

        /// <summary>
        /// Swaps the style and rebuilds all editors against it.
        /// </summary>
        public void RebindStyle(StyleDesigner styleDesigner)
        {
            _styleDesigner = styleDesigner;
            InitializeComponent();
        }
    }
}
