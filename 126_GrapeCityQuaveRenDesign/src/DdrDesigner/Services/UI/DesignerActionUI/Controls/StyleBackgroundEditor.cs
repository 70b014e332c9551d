/*
 * Provides a smart-panel editor for a report item's background. A color editor is always shown,
 * and image value, source, MIME type and repeat editors appear when the back image is enabled.
 * Each image handler builds a new BackgroundImageDesigner that takes the edited field from its
 * editor and the other fields from the style designer's current background image. It stores the
 * result through BackgroundImageProperty and reports a change on the owner via
 * IComponentChangeService. _isInitialized blocks the handlers while the controls are being built.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class StyleBackgroundEditor : DesignerActionContainer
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
		:this(serviceProvider, styleDesigner, owner, true, true)
		{
		}

		public StyleBackgroundEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool showBackImage)
		:this(serviceProvider, styleDesigner, owner, true, showBackImage)
		{
		}

		/// <summary>
		/// handleComponentChanged only controls whether the image-value branch of
		/// OnExpressionEditorChangedCallback raises a change notification; both public constructors
		/// pass true.
		/// </summary>
		protected StyleBackgroundEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged, bool showBackImage)
		:base(serviceProvider, false)
		{
			_serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
			_styleDesigner = styleDesigner ?? throw new ArgumentNullException(nameof(styleDesigner));
			_owner = owner ?? throw new ArgumentNullException(nameof(owner));
			_showBackImage = showBackImage;
			_handleComponentChanged = handleComponentChanged;
			InitializeComponent();
		}

		/// <summary>
		/// Clears and recreates all child controls, binding source, MIME type and repeat to the
		/// current background image. Image handlers are attached only when showBackImage is set,
		/// and _isInitialized turns true at the end so that events raised during building are
		/// ignored.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			_backgroundSectionLabel = new ControlGroupHeadingLabel(_serviceProvider);
			Controls.Clear();

			var backgroundImageSourceProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.Source));
			var backgroundImageMimeTypeProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.MIMEType));

			var backgroundImageRepeatProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.BackgroundRepeat));
			_color = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundColorLabel, _styleDesigner, nameof(StyleDesigner.BackgroundColor));
			_image = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundImageLabel, _styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.Value), _styleDesigner, nameof(StyleDesigner.BackgroundImage));
			_imageSourceEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageSource, backgroundImageSourceProperty);
			_imageMimeTypeEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageMimeType, backgroundImageMimeTypeProperty);

			_backgroundRepeatEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundRepeatLabel, backgroundImageRepeatProperty);

			using (new SuspendLayoutTransaction(this, true))
			{
				_backgroundSectionLabel.Dock = DockStyle.Fill;
				_backgroundSectionLabel.Text = CommonSmartPanel.BackgroundLabel;
				_color.ValueChanged += OnExpressionEditorChangedCallback;
				if (_showBackImage)
				{
					_image.ValueChanged += OnExpressionEditorChangedCallback;
					_imageSourceEditor.ValueChanged += ImageSourceEditorValueChanged;
					_imageMimeTypeEditor.ValueChanged += ImageMimeTypeEditorValueChanged;
					_backgroundRepeatEditor.ValueChanged += BackgroundRepeatEditorValueChanged;
				}

				var stackList = new[] {_color}.ToList();
				if (_showBackImage)
					stackList.AddRange(new [] {_image, _imageSourceEditor, _imageMimeTypeEditor, _backgroundRepeatEditor});

				Controls.Add(Stack(
					_backgroundSectionLabel,
					Stack(1, true, stackList.ToArray())
				));

				AutoSize = true;
				_isInitialized = true;
			}
		}

		/// <summary>
		/// Combines the new source with the current value, MIME type and repeat, and replaces the
		/// whole background image.
		/// </summary>
		private void ImageSourceEditorValueChanged(object sender, EventArgs e)
		{
			if (!_isInitialized) return;
			var background = new BackgroundImageDesigner((ImageSource)_imageSourceEditor.Value, _styleDesigner.BackgroundImage.Value, _styleDesigner.BackgroundImage.MIMEType, _styleDesigner.BackgroundImage.BackgroundRepeat);
			_styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, background);
			RaiseComponentChanged(_styleDesigner.BackgroundImage);
		}

		private void ImageMimeTypeEditorValueChanged(object sender, EventArgs e)
		{
			if (!_isInitialized) return;
			var background = new BackgroundImageDesigner(_styleDesigner.BackgroundImage.Source, _styleDesigner.BackgroundImage.Value, _imageMimeTypeEditor.ValueAsExpression, _styleDesigner.BackgroundImage.BackgroundRepeat);
			_styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, background);
			RaiseComponentChanged(_styleDesigner.BackgroundImage);
		}

		private void BackgroundRepeatEditorValueChanged(object sender, EventArgs e)
		{
			if (!_isInitialized) return;
			var background = new BackgroundImageDesigner(_styleDesigner.BackgroundImage.Source, _styleDesigner.BackgroundImage.Value, _styleDesigner.BackgroundImage.MIMEType, _backgroundRepeatEditor.ValueAsExpression);
			_styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, background);
			RaiseComponentChanged(_styleDesigner.BackgroundImage);
		}

		/// <summary>
		/// Does nothing when the owner has no site or no change service; the old value is passed as
		/// null.
		/// </summary>
		private void RaiseComponentChanged(object newValue)
		{
			if (_owner == null) return;
			if (_owner.Site?.GetService(typeof(IComponentChangeService)) is IComponentChangeService changeService)
			{
				changeService.OnComponentChanged(_owner, null, null, newValue);
			}
		}

		/// <summary>
		/// Shared by the color and image editors. When the image editor's value differs from the
		/// stored one, a new background is built from the image and MIME type editors. Otherwise,
		/// as after a color edit, a change is raised. The three editors are then rebound to the
		/// current BackgroundImage, because the handlers above replace that object on each edit.
		/// </summary>
		private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
		{
			if (!_isInitialized) return;
			if (_styleDesigner.BackgroundImage.Value != _image.ValueAsExpression)
			{
				var backgroundImageDesigner = new BackgroundImageDesigner(_styleDesigner.BackgroundImage.Source, _image.ValueAsExpression, _imageMimeTypeEditor.ValueAsExpression, _styleDesigner.BackgroundImage.BackgroundRepeat);
				_styleDesigner.BackgroundImageProperty.SetValue(_styleDesigner, backgroundImageDesigner);
				if (_handleComponentChanged)
					RaiseComponentChanged(_styleDesigner.BackgroundImage);
				return;
			}

			RaiseComponentChanged(_styleDesigner.BackgroundImage);

			var backgroundImageSourceProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.Source));
			_imageSourceEditor.ComponentProperty = backgroundImageSourceProperty;
			var backgroundImageMimeTypeProperty = ComponentProperty.Create(_styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.MIMEType));
			_imageMimeTypeEditor.ComponentProperty = backgroundImageMimeTypeProperty;
			var backgroundImageRepeatEditor = ComponentProperty.Create(_styleDesigner.BackgroundImage, nameof(BackgroundImageDesigner.BackgroundRepeat));
			_backgroundRepeatEditor.ComponentProperty = backgroundImageRepeatEditor;
		}

		/// <summary>
		/// Rebuilds the panel against the new style designer; the previous controls are cleared and
		/// replaced.
		/// </summary>
		public void RebindStyle(StyleDesigner styleDesigner)
		{
			_styleDesigner = styleDesigner;
			InitializeComponent();
		}
	}
}
