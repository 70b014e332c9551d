/*
 * A dismissable error banner: a top strip shows the message, and an expandable bottom strip shows
 * the full exception text with copy and clear buttons. Height switches between the top panel alone
 * and top plus bottom panels. Both heights are measured from the designer layout after each font
 * change or the flat-style switch. Content comes either from ShowError, which fills the label and
 * details text directly, or from BindToModel, which ties visibility, message and details to a view
 * model. GetElements exposes the label and inner controls to the theming code for recoloring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    partial class ErrorPanel : UserControl, IColorableControl
    {
        /// <summary>
        /// Control heights with details expanded (large) and collapsed (small); set in
        /// ReInitializeAfterFontChanged and SetFlatDesignerStyle, and applied by UpdateUi.
        /// </summary>
        private int LargeHeight;
        private int SmallHeight;
        private readonly BaseApplicationContext _context;
        private readonly ViewerModel _viewerModel;
        private ErrorPaneViewModel _paneViewModel;
        /// <summary>
        /// Guards SetFlatDesignerStyle so its changes, notably the 4-pixel button shifts, are
        /// applied only once per instance.
        /// </summary>
        private bool _usedFlatStyle = false;

        static ErrorPanel()
        {
            // Runs once before the first instance is built, so it precedes every Resources lookup
            // in the constructor.
            EmbeddedResourceManager.InjectTo(typeof(Resources));
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context or model before any controls are built.
        /// </summary>
        public ErrorPanel(BaseApplicationContext context, ViewerModel viewerModel)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _viewerModel = viewerModel ?? throw new ArgumentNullException(nameof(viewerModel));
            InitializeComponent();
         

            _warningPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _warningPictureBox.Image = Resources.warning_64px;
            // Inside Visual Studio the close button is drawn flat and borderless.
            if (_viewerModel.IsRunningInsideVisualStudio())
            {
                _closeButton.FlatStyle = FlatStyle.Flat;
                _closeButton.FlatAppearance.BorderSize = 0;
            }

            _clearAllButton.Text = Resources.ClearAllText;
            _copyButton.Text = Resources.CopyText;
            Font = DefaultFontFactory.DefaultWinFormsFont;
            _errorLabel.AutoEllipsis = true;
            _errorLabel.AutoSize = true;
            // The Font assignment above happens before this handler exists, so it does not fire;
            // the direct call below covers that initial font.
            FontChanged += (sender, args) =>
            {
                ReInitializeAfterFontChanged();
            };
            ReInitializeAfterFontChanged();
        }
        /// <summary>
        /// Heights are read from the panels' current sizes, and UpdateUi then applies the one
        /// matching the details state. The close icon is scaled 4 pixels smaller than the button in
        /// each direction, e.g. a 24x24 button gets a 20x20 bitmap.
        /// </summary>
        private void ReInitializeAfterFontChanged()
        {
            LargeHeight = _topPanel.Height + _bottomPanel.Height;
            SmallHeight = _topPanel.Height;
            UpdateUi();
            _closeButton.Image = new Bitmap(Resources.x_button_64px, _closeButton.Width - 4, _closeButton.Height - 4);

        }

        /// <summary>
        /// Switches to the flat icon set and colors; later calls return at once. Font is reset
        /// before the close image is set, so if that fires FontChanged, CloseIcon still replaces
        /// the scaled bitmap set by the handler.
        /// </summary>
        internal void SetFlatDesignerStyle()
        {
            if (_usedFlatStyle)
            {
                return;
            }
            _usedFlatStyle = true;
            LargeHeight = _topPanel.Height + _bottomPanel.Height;
            SmallHeight = _topPanel.Height;
            Font = DefaultFontFactory.DefaultWinFormsFont;
            _errorLabel.Margin = new Padding(3, 9, 3, 9);
            _warningPictureBox.Image = Resources.WarningIcon;
            _warningPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            _closeButton.Image = Resources.CloseIcon;
            _closeButton.FlatStyle = FlatStyle.Flat;
            _closeButton.FlatAppearance.BorderSize = 0;
            _closeButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(224, 224, 224);
            _closeButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(224, 224, 224);
            _closeButton.BackColor = Color.FromArgb(241, 241, 241);

            _detailsTextBox.ReadOnly = true;
            // Copy and clear buttons move down 4 pixels; the guard above keeps this from
            // accumulating.
            _clearAllButton.Location = new Point(_clearAllButton.Location.X, _clearAllButton.Location.Y + 4);
            _copyButton.Location = new Point(_copyButton.Location.X, _copyButton.Location.Y + 4);
        }

        /// <summary>
        /// After binding, visibility, message and details follow the view model, though a later
        /// ShowError still writes the label and details text directly.
        /// </summary>
        public void BindToModel(ErrorPaneViewModel viewModel)
        {
            _paneViewModel = viewModel;
            _paneViewModel.Bind(m => m.IsPanelVisible, this, (t, b) => t.Visible = b);
            _paneViewModel.Bind(m => m.MessageText, this, (t, b) => t._errorLabel.Text = b);
            _paneViewModel.Bind(m => m.DetailText, this, (t, b) => t._detailsTextBox.Text = b);
        }

        /// <summary>
        /// Always opens collapsed: hiding the bottom panel first lets UpdateUi pick the small
        /// height and the show-details caption. The details embed the exception's full string form,
        /// starting on a new line, into the ErrorDetails format. A null ex throws at ex.Message.
        /// </summary>
        public void ShowError(Exception ex)
        {
            _bottomPanel.Visible = false;
            UpdateUi();

            string text = Resources.Error + " " + ex.Message;
            _errorLabel.Text = text;

            _detailsTextBox.Text = string.Format(Resources.ErrorDetails, Environment.NewLine + ex);
            Visible = true;
            BringToFront();
        }
        /// <summary>
        /// Caption and height both derive from _bottomPanel.Visible, so callers change that flag
        /// first and then call this.
        /// </summary>
        private void UpdateUi()
        {
            _detailsButton.Text = _bottomPanel.Visible ? Resources.HideDetailsText : Resources.ShowDetailsText;
            Height = _bottomPanel.Visible ? LargeHeight : SmallHeight;
        }

        /// <summary>
        /// Does nothing if no ICopySelectionService is registered; a SecurityException from the
        /// copy goes to the viewer model's error handler instead of propagating.
        /// </summary>
        private void CopyToClipBoard(string text)
        {
            try
            {
                var copyService = _context.ServiceContainer.GetService<ICopySelectionService>();
                copyService?.CopyToClipBoard(text);
            }
            catch (System.Security.SecurityException ex)
            {
                _viewerModel.HandleError(ex);
            }
        }

        private void DetailsButtonClick(object sender, EventArgs e)
        {
            _bottomPanel.Visible = !_bottomPanel.Visible;
            UpdateUi();
        }

        /// <summary>
        /// Like the close button, only hides the panel; message and details text stay in place.
        /// </summary>
        private void ClearAllButtonClick(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void CopyButtonClick(object sender, EventArgs e)
        {
            CopyToClipBoard(_detailsTextBox.Text);
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            Visible = false;
        }

        #region IColorableControl
        /// <summary>
        /// The label's text color is the only element built here; the rest come from each panel,
        /// button and text box through GetComponentElements.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.Label,
                    ElementType =  ElementType.Text,
                    ApplyColor = color => _errorLabel.ForeColor = color
                }
            }.Concat(_topPanel.GetComponentElements())
            .Concat(_bottomPanel.GetComponentElements())
            .Concat(_closeButton.GetComponentElements())
            .Concat(_detailsButton.GetComponentElements())
            .Concat(_detailsPanel.GetComponentElements())
            .Concat(_detailsTextBox.GetComponentElements())
            .Concat(_copyButton.GetComponentElements())
            .Concat(_clearAllButton.GetComponentElements());
        }

        /// <summary>
        /// Returns an empty set; the inner controls are reached only through GetElements.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls() => new IColorableControl[0];

        public Action<IColorableControl> ReApplyColors { get; set; }
        #endregion
    }
}
