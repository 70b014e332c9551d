/*
 * Zoom popup content with fit-to-page and fit-to-width buttons, plus one button per zoom
 * percentage that SetZoomValues adds. Each button is bound to the viewer's toolbar view model, so
 * its Active highlight follows the current zoom mode or value. A click sets the zoom or zoom mode
 * on the viewer and then invokes ClickAction. The panel's height grows with each percentage button
 * added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  [Obfuscation(Feature = "renaming", Exclude = true)]
  internal class PreviewZoomPopupPanel : PopUpPanel
  {
    /// <summary>
    /// Invoked after any button in the panel is clicked.
    /// </summary>
    internal Action ClickAction;

    private Viewer _viewer;

    private IContainer components;
    private Panel backgroundPanel;
    private ToolHoverButton fitToPageBtn;
    private ToolHoverButton fitToWidthBtn;

    internal PreviewZoomPopupPanel(Viewer viewer)
    {
      InitializeComponent();
      _viewer = viewer;
      // Keeps each fit button's highlight in step with the matching zoom mode in the toolbar
      // model.
      fitToWidthBtn.Bind(_viewer.ViewModel.Toolbar, m => m.IsFitWidth, (btn, b) => btn.Active = b);
      fitToPageBtn.Bind(_viewer.ViewModel.Toolbar, m => m.IsFitPage, (btn, b) => btn.Active = b);
    }

    public void SetZoomValues(List<int> zoomList)
    {
      // Values are added largest first; duplicates each get their own button.
      foreach (int zoom in zoomList.OrderByDescending(i => i))
      {
        var b = new ToolHoverButton();
        b.Active = false;
        b.ActiveColor = Color.FromArgb(175, 175, 175);
        b.HoverColor = Color.FromArgb(216, 216, 216);
        b.ActiveFontColor = Color.Empty;
        b.HorizontalTextOffset = 40;
        b.IsTextShown = true;

        b.Size = new Size(105, 30);
        b.Location = new Point(0, 0);
        b.Dock = DockStyle.Top;
        b.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
        b.FlatAppearance.BorderSize = 0;
        b.FlatStyle = FlatStyle.Flat;
        b.Text = zoom.ToString() + "%";
        b.blockClick = true;

        b.Click += (_, __) =>
        {
          if (_viewer != null)
            _viewer.Zoom = zoom / 100F;
          ClickAction?.Invoke();
        };

        backgroundPanel.Controls.Add(b);
        // Grows by each button's 30-pixel height; backgroundPanel is anchored on all sides, so it
        // stretches with the panel.
        Height += b.Height;
        // The button is active when the model's zoom text parses to the same integer as its label,
        // so "150 %" matches "150%".
        b.Bind(_viewer.ViewModel.Toolbar, m => m.ZoomValue, (button, value) => button.Active = GetZoom(value) == GetZoom(button.Text));
      }
    }

    private int GetZoom(string value)
    {
      int zoom;

      // Strips spaces and percent signs; text that doesn't parse counts as 100, so it matches the
      // 100% button.
      if (!int.TryParse(value.Trim(' ', '%'), out zoom))
      {
        return 100;
      }

      return zoom;
    }

    private void fitToPageBtn_Click(object sender, EventArgs e)
    {
      // Runs the toolbar's zoom-mode command with FitPage; fitToWidthBtn_Click below does the same
      // with FitWidth.
      if (_viewer != null)
        _viewer.ViewModel.Toolbar.SetZoomMode.Execute(ZoomMode.FitPage);

      ClickAction?.Invoke();
    }

    private void fitToWidthBtn_Click(object sender, EventArgs e)
    {
      if (_viewer != null)
        _viewer.ViewModel.Toolbar.SetZoomMode.Execute(ZoomMode.FitWidth);

      ClickAction?.Invoke();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PreviewZoomPopupPanel));
      backgroundPanel = new Panel();
      fitToWidthBtn = new ToolHoverButton();
      fitToPageBtn = new ToolHoverButton();
      backgroundPanel.SuspendLayout();
      SuspendLayout();
      //
      // backgroundPanel
      //
      backgroundPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      backgroundPanel.BackColor = Color.FromArgb(241, 241, 241);
      backgroundPanel.Controls.Add(fitToWidthBtn);
      backgroundPanel.Controls.Add(fitToPageBtn);
      backgroundPanel.Location = new Point(1, 1);
      backgroundPanel.Name = "backgroundPanel";
      backgroundPanel.Size = new Size(133, 60);
      backgroundPanel.TabIndex = 0;
      //
      // fitToWidthBtn
      //
      fitToWidthBtn.Active = false;
      fitToWidthBtn.blockClick = true;
      fitToWidthBtn.ActiveColor = Color.FromArgb(175, 175, 175);
      fitToWidthBtn.ActiveFontColor = Color.Empty;
      fitToWidthBtn.Dock = DockStyle.Top;
      fitToWidthBtn.FlatAppearance.BorderSize = 0;
      fitToWidthBtn.FlatStyle = FlatStyle.Flat;
      fitToWidthBtn.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      fitToWidthBtn.HorizontalTextOffset = 40;
      fitToWidthBtn.HoverColor = Color.FromArgb(216, 216, 216);
      fitToWidthBtn.Image = ((Image)(resources.GetObject("fitToWidthBtn.Image")));
      fitToWidthBtn.ImagePosition = new Point(10, 3);
      fitToWidthBtn.ImageSize = new Size(24, 24);
      fitToWidthBtn.IsTextShown = false;
      fitToWidthBtn.Location = new Point(0, 30);
      fitToWidthBtn.Name = "fitToWidthBtn";
      fitToWidthBtn.NonActiveColor = Color.Empty;
      fitToWidthBtn.NonActiveFontColor = Color.Empty;
      fitToWidthBtn.Size = new Size(133, 30);
      fitToWidthBtn.TabIndex = 4;
      fitToWidthBtn.Text = "Fit To Width";
      fitToWidthBtn.UseVisualStyleBackColor = true;
      fitToWidthBtn.Click += new EventHandler(fitToWidthBtn_Click);
      //
      // fitToPageBtn
      //
      fitToPageBtn.Active = false;
      fitToPageBtn.blockClick = true;
      fitToPageBtn.ActiveColor = Color.FromArgb(175, 175, 175);
      fitToPageBtn.ActiveFontColor = Color.Empty;
      fitToPageBtn.Dock = DockStyle.Top;
      fitToPageBtn.FlatAppearance.BorderSize = 0;
      fitToPageBtn.FlatStyle = FlatStyle.Flat;
      fitToPageBtn.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      fitToPageBtn.HorizontalTextOffset = 40;
      fitToPageBtn.HoverColor = Color.FromArgb(216, 216, 216);
      fitToPageBtn.Image = ((Image)(resources.GetObject("fitToPageBtn.Image")));
      fitToPageBtn.ImagePosition = new Point(10, 3);
      fitToPageBtn.ImageSize = new Size(24, 24);
      fitToPageBtn.IsTextShown = false;
      fitToPageBtn.Location = new Point(0, 0);
      fitToPageBtn.Name = "fitToPageBtn";
      fitToPageBtn.NonActiveColor = Color.Empty;
      fitToPageBtn.NonActiveFontColor = Color.Empty;
      fitToPageBtn.Size = new Size(133, 30);
      fitToPageBtn.TabIndex = 3;
      fitToPageBtn.Text = "Fit To Page";
      fitToPageBtn.UseVisualStyleBackColor = true;
      fitToPageBtn.Click += new EventHandler(fitToPageBtn_Click);
      //
      // PreviewZoomPopupPanel
      //
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.FromArgb(224, 224, 224);
      Controls.Add(backgroundPanel);
      MinimumSize = new Size(102, 0);
      Name = "PreviewZoomPopupPanel";
      Size = new Size(135, 62);
      backgroundPanel.ResumeLayout(false);
      ResumeLayout(false);
    }
  }
}
