/*
 * Shows an exception as a one-line warning strip with a collapsible details area that holds the
 * full exception text and can copy it to the clipboard. The control's height switches between the
 * top strip alone and both panels together. Both heights are taken from the designer layout in the
 * constructor and worked out again when the flat style is applied. ShowError fills the label and
 * details, collapses the details and shows the control; the details button toggles them, and close
 * or clear all only hide the control. After BindToModel, the pane view model can also drive
 * visibility and the label text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;


namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  // The engine's own GrapeCity.QuaveRen.Resources would be found first.
  using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
  using Color = System.Drawing.Color;
  using Point = System.Drawing.Point;
  [Obfuscation(Feature = "renaming", Exclude = true)]
  internal class ErrorPanel : UserControl, IColorableControl
  {
    /// <summary>
    /// Runs once before the first instance is built, so the injection into the Resources type comes
    /// before every resource read in this class.
    /// </summary>
    static ErrorPanel()
    {
      EmbeddedResourceManager.InjectTo(typeof(Resources));
    }

    private int LargeHeight;
    private int SmallHeight;
    private readonly BaseApplicationContext _context;
    private readonly ViewerModel _viewerModel;
    private ErrorPaneViewModel _paneViewModel;
    private bool _usedFlatStyle;
    /// <summary>
    /// Serves two purposes: it caps the label at this many characters in the default style, and it
    /// is the pixel gap left before the details button in the flat style.
    /// </summary>
    private const int LENGTHLIMIT = 20;

    private IContainer components;
    private Panel _topPanel;
    private Panel _bottomPanel;
    private Button _closeButton;
    private Button _detailsButton;
    private Label _errorLabel;
    private PictureBox _warningPictureBox;
    private Panel _detailsPanel;
    private TextBox _detailsTextBox;
    private Button _copyButton;
    private Button _clearAllButton;

    public ErrorPanel(BaseApplicationContext context, ViewerModel viewerModel)
    {
      if (context == null) 
        throw new ArgumentNullException(nameof(context));
      if (viewerModel == null) 
        throw new ArgumentNullException(nameof(viewerModel));

      _context = context;
      _viewerModel = viewerModel;
      InitializeComponent();
      _warningPictureBox.Image =
        new Bitmap(SystemIcons.Warning.ToBitmap(), 24, 24);
      _closeButton.Image = SystemIcons.Error.ToBitmap();
      // Read after InitializeComponent because the panel sizes come from the designer resources;
      // UpdateUi then applies the height that matches the bottom panel's current visibility.
      LargeHeight = _topPanel.Height + _bottomPanel.Height;
      SmallHeight = _topPanel.Height;
      UpdateUi();

      _clearAllButton.Text = Resources.ClearAllText;
      _copyButton.Text = Resources.CopyText;
    }

    internal void SetFlatDesignerStyle()
    {
      // The guard stops repeated calls from moving the copy and clear all buttons down another 4
      // pixels each time. Height itself is not changed here; the new heights take effect at the
      // next UpdateUi call.
      if (_usedFlatStyle) return;
      _usedFlatStyle = true;
      _topPanel.Height = 40;
      LargeHeight = _topPanel.Height + _bottomPanel.Height;
      SmallHeight = _topPanel.Height;
      Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
      _errorLabel.AutoSize = false;
      // With AutoSize off and AutoEllipsis on, the label is clipped to the space left of the
      // details button, which is why ShowError skips its own truncation in this style.
      _errorLabel.Width = _detailsButton.Left - _errorLabel.Left - LENGTHLIMIT;
      _errorLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      _errorLabel.AutoEllipsis = true;
      _warningPictureBox.Image = Resources.WarningIcon;
      _warningPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
      _closeButton.Image = Resources.CloseIcon;
      _closeButton.FlatStyle = FlatStyle.Flat;
      _closeButton.FlatAppearance.BorderSize = 0;
      _closeButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(224, 224, 224);
      _closeButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(224, 224, 224);
      _closeButton.BackColor = Color.FromArgb(241, 241, 241);
      _detailsTextBox.ReadOnly = true;
      _clearAllButton.Location = new Point(_clearAllButton.Location.X, _clearAllButton.Location.Y + 4);
      _copyButton.Location = new Point(_copyButton.Location.X, _copyButton.Location.Y + 4);
    }

    public void BindToModel(ErrorPaneViewModel viewModel)
    {
      _paneViewModel = viewModel;
      // viewModel must not be null. Both bindings write to the control later, so a MessageText
      // change replaces text set by ShowError.
      _paneViewModel.Bind(m => m.IsPanelVisible, this, (t, b) => { t.Visible = b; });
      _paneViewModel.Bind(m => m.MessageText, this, (t, b) => { t._errorLabel.Text = b; });
    }

    public void ShowError(Exception ex)
    {
      // Collapses the details first, so each new error opens at the small height.
      _bottomPanel.Visible = false;
      UpdateUi();
      string message = $"{Resources.Error} {ex.Message}";
      int index = message.IndexOf(Environment.NewLine);
      var lengthOverflow = false;
      if (index > 0)
      {
        message = message.Substring(0,
          index);
        lengthOverflow = true;
      }

      if (!_usedFlatStyle)
      {
        if (message.Length > LENGTHLIMIT)
        {
          message = message.Substring(0, LENGTHLIMIT);
          lengthOverflow = true;
        }

        message = lengthOverflow ? message + "..." : message;
      }

      _errorLabel.Text = message;

      // The whole exception from ToString, with its type and stack trace, is placed on a new line
      // inside the ErrorDetails format.
      _detailsTextBox.Text = string.Format(Resources.ErrorDetails, $"{Environment.NewLine}{ex}");
      Visible = true;
      BringToFront();
    }

    private void UpdateUi()
    {
      _detailsButton.Text = _bottomPanel.Visible ? Resources.HideDetailsText : Resources.ShowDetailsText;
      Height = _bottomPanel.Visible ? LargeHeight : SmallHeight;
    }

    private void CopyToClipBoard(string text)
    {
      try
      {
        // When no copy service is registered, nothing is copied. Only a SecurityException is
        // caught and handed to the viewer model; any other exception propagates.
        var copySelectionService = _context.ServiceContainer.GetService<ICopySelectionService>();
        copySelectionService?.CopyToClipBoard(text);
      }
      catch (System.Security.SecurityException exc)
      {
        _viewerModel.HandleError(exc);
      }
    }

    private void DetailsButtonClick(object sender, EventArgs e)
    {
      _bottomPanel.Visible = !_bottomPanel.Visible;
      UpdateUi();
    }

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

    #region IColorable

    /// <summary>
    /// The error label's text color comes first, followed by the elements of each child panel, text
    /// box and button; the picture box contributes none.
    /// </summary>
    public IEnumerable<ColorableElement> GetElements()
    {
      return new[]
        {
          new ColorableElement
          {
            ControlType = ControlType.Label,
            ElementType = ElementType.Text,
            ApplyColor=c=>_errorLabel.ForeColor = c
          }
        }
        .Concat(_topPanel.GetComponentElements())
        .Concat(_bottomPanel.GetComponentElements())
        .Concat(_closeButton.GetComponentElements())
        .Concat(_detailsButton.GetComponentElements())
        .Concat(_detailsPanel.GetComponentElements())
        .Concat(_detailsTextBox.GetComponentElements())
        .Concat(_copyButton.GetComponentElements())
        .Concat(_clearAllButton.GetComponentElements());
    }

    public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();
    public Action<IColorableControl> ReApplyColors { get; set; }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Sizes, positions and texts for each child come from the ErrorPanel resources through
    /// ApplyResources, so the layout cannot be read from this method alone.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(ErrorPanel));
      _topPanel = new Panel();
      _closeButton = new Button();
      _detailsButton = new Button();
      _errorLabel = new Label();
      _warningPictureBox = new PictureBox();
      _bottomPanel = new Panel();
      _detailsPanel = new Panel();
      _copyButton = new Button();
      _clearAllButton = new Button();
      _detailsTextBox = new TextBox();
      _topPanel.SuspendLayout();
      ((ISupportInitialize)_warningPictureBox).BeginInit();
      _bottomPanel.SuspendLayout();
      _detailsPanel.SuspendLayout();
      SuspendLayout();
      // 
      // _topPanel
      // 
      _topPanel.Controls.Add(_closeButton);
      _topPanel.Controls.Add(_detailsButton);
      _topPanel.Controls.Add(_errorLabel);
      _topPanel.Controls.Add(_warningPictureBox);
      resources.ApplyResources(_topPanel, "_topPanel");
      _topPanel.Name = "_topPanel";
      // 
      // _closeButton
      // 
      resources.ApplyResources(_closeButton, "_closeButton");
      _closeButton.Name = "_closeButton";
      _closeButton.UseVisualStyleBackColor = true;
      _closeButton.Click += CloseButtonClick;
      // 
      // _detailsButton
      // 
      resources.ApplyResources(_detailsButton, "_detailsButton");
      _detailsButton.Name = "_detailsButton";
      _detailsButton.UseVisualStyleBackColor = true;
      _detailsButton.Click += DetailsButtonClick;
      // 
      // _errorLabel
      // 
      resources.ApplyResources(_errorLabel, "_errorLabel");
      _errorLabel.Name = "_errorLabel";
      // 
      // _warningPictureBox
      // 
      resources.ApplyResources(_warningPictureBox, "_warningPictureBox");
      _warningPictureBox.Name = "_warningPictureBox";
      _warningPictureBox.TabStop = false;
      // 
      // _bottomPanel
      // 
      _bottomPanel.Controls.Add(_detailsPanel);
      resources.ApplyResources(_bottomPanel, "_bottomPanel");
      _bottomPanel.Name = "_bottomPanel";
      // 
      // _detailsPanel
      // 
      resources.ApplyResources(_detailsPanel, "_detailsPanel");
      _detailsPanel.Controls.Add(_copyButton);
      _detailsPanel.Controls.Add(_clearAllButton);
      _detailsPanel.Controls.Add(_detailsTextBox);
      _detailsPanel.Name = "_detailsPanel";
      // 
      // _copyButton
      // 
      resources.ApplyResources(_copyButton, "_copyButton");
      _copyButton.Name = "_copyButton";
      _copyButton.UseVisualStyleBackColor = true;
      _copyButton.Click += CopyButtonClick;
      // 
      // _clearAllButton
      // 
      resources.ApplyResources(_clearAllButton, "_clearAllButton");
      _clearAllButton.Name = "_clearAllButton";
      _clearAllButton.UseVisualStyleBackColor = true;
      _clearAllButton.Click += ClearAllButtonClick;
      // 
      // _detailsTextBox
      // 
      resources.ApplyResources(_detailsTextBox, "_detailsTextBox");
      _detailsTextBox.Name = "_detailsTextBox";
      // 
      // ErrorPanel
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(_bottomPanel);
      Controls.Add(_topPanel);
      Name = "ErrorPanel";
      _topPanel.ResumeLayout(false);
      _topPanel.PerformLayout();
      ((ISupportInitialize)_warningPictureBox).EndInit();
      _bottomPanel.ResumeLayout(false);
      _detailsPanel.ResumeLayout(false);
      _detailsPanel.PerformLayout();
      ResumeLayout(false);
    }
  }
}
