/*
 * Builds a two-step smart-dialog wizard for a picture control. The General page holds a
 * name/visibility/tag/enabled editor, a combined data field and image picker, and hyperlink, title
 * and description editors. The Appearance page holds line settings with a back color editor inside
 * them, then picture alignment and size mode side by side. Both side-by-side containers split
 * their two children into equal halves and redo that on every resize. Picking a file with the
 * image button loads it fully into memory and sets the control's Image property.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
    internal static class PictureWizard
    {
        static PictureWizard()
        {
            EmbeddedResourceManager.InjectTo(typeof(PictureSmartPanel), typeof(CommonSmartPanel));
        }

        /// <summary>
        /// The provider is the site of the control the designer wraps, and the wizard has General
        /// then Appearance steps.
        /// </summary>
        public static IWizardNavigator CreateWizard(ReportControlDesigner designer)
        {
            var provider = ((IComponent)designer.Control).Site;
            var wizard = new WizardGroup(null, null, provider);

            wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer),
                PictureSmartPanel.PictureGeneralPageTitle, PictureSmartPanel.PictureGeneralTitle,
                PictureSmartPanel.General_16));
            wizard.Steps.Add(new WizardStep(wizard, new AppearancePage(designer),
                PictureSmartPanel.PictureAppearancePageTitle, PictureSmartPanel.PictureAppearanceTitle,
                PictureSmartPanel.Appearance_16));

            return wizard;
        }

        private sealed class GeneralPage : ReportControlPageBase
        {
            public GeneralPage(ReportControlDesigner designer)
                : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    this.Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, false));
                    this.Controls.Add(new DataFieldImageEditor(ServiceProvider, ARControl));
                    this.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, PictureSmartPanel.HyperLinkLabel, ARControl,
                        "HyperLink"));
                    this.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, PictureSmartPanel.TitleLabel, ARControl,
                        "Title"));
                    this.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, PictureSmartPanel.DescriptionLabel, ARControl,
                        "Description"));
                }
            }

            public override Guid UserContext
            {
                get { return SmartPanelHelpConstants.SRPictureSPGeneralContext; }
            }

            /// <summary>
            /// Puts the DataField editor and an image-file button on one row, each taking half the
            /// width.
            /// </summary>
            private sealed class DataFieldImageEditor : DesignerActionContainer
            {
                private readonly TypedValueEditor _dataFieldEditor;
                private readonly ButtonEx _imageBtn;
                private readonly ARControl _arControl;
                /// <summary>
                /// Wraps the control's Image property; it is created once in the constructor and
                /// written by the button's click handler.
                /// </summary>
                private readonly ComponentProperty _imageComponentProperty;

                public DataFieldImageEditor(IServiceProvider provider, ARControl arControl)
                    : base(provider, false)
                {
                    _arControl = arControl;
                    _imageComponentProperty = ComponentProperty.Create(_arControl, "Image");
                    _dataFieldEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.DataFieldLabel, arControl,
                        "DataField");
                    // Padding addition works per side, so this only grows the bottom padding by
                    // one pixel.
                    _dataFieldEditor.Padding += new Padding(0, 0, 0, 1);
                    _imageBtn = new ButtonEx(ServiceProvider, null);
                    _imageBtn.Text = PictureSmartPanel.ImageButtonText;
                    _imageBtn.Click += ImageButtonClick;
                    _imageBtn.Height += 2;
                    Controls.Add(_dataFieldEditor);
                    Controls.Add(_imageBtn);
                    // Arranging here gives a correct layout before the first resize, and OnResize
                    // repeats it whenever the size changes.
                    ArrangeItems();
                }

                private void ImageButtonClick(object sender, EventArgs e)
                {
                    var sb = new StringBuilder();
                    sb.Append(PictureSmartPanel.AllImageFilesFilter);
                    sb.Append(PictureSmartPanel.BitmapFilesFilter);
                    sb.Append(PictureSmartPanel.MetafilesFilter);

                    var openFile = new OpenFileDialog {Filter = sb.ToString(), Multiselect = false};
                    // Cancelling the dialog leaves the Image property unchanged.
                    if (openFile.ShowDialog() != DialogResult.OK) return;

                    // The file is opened read-only with FileShare.Read and is closed right after
                    // the image is built.
                    using (var stream = new FileStream(openFile.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        _imageComponentProperty.SetValue(LoadFromStream(stream));
                    }
                }

                /// <summary>
                /// Image.FromStream needs its stream to stay open for the image's life, so the file
                /// bytes are copied into a MemoryStream that stays with the image, which lets the
                /// caller close the file.
                /// </summary>
                private static Image LoadFromStream(Stream stream)
                {
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, (int)stream.Length);
                    return Image.FromStream(new MemoryStream(bytes));
                }

                /// <summary>
                /// Splits the width into two equal halves around a gutter. With Width 300 and
                /// gutter 8, halfWith is 150 - 4 = 146; the editor spans 0..146 if it starts at the
                /// left, and the button starts at 154. The button's top is the editor's vertical
                /// midpoint, so with Top 0 and Bottom 40 it starts at 20, and the container's
                /// height is set to whichever child reaches lower.
                /// </summary>
                private void ArrangeItems()
                {
                    int gutter = LayoutUtils.GetGutter(ControlRendering, _dataFieldEditor, _imageBtn);
                    int halfWith = this.Width / 2 - gutter / 2;
                    _dataFieldEditor.Width = halfWith;
                    _imageBtn.Width = halfWith;
                    _imageBtn.Left = _dataFieldEditor.Right + gutter;
                    _imageBtn.Top = (_dataFieldEditor.Top + _dataFieldEditor.Bottom) / 2;
                    this.Height = Math.Max(_dataFieldEditor.Bottom, _imageBtn.Bottom);
                }

                /// <summary>
                /// Base handling runs first, so Width already holds the new size when the halves
                /// are recomputed.
                /// </summary>
                protected override void OnResize(EventArgs eventargs)
                {
                    base.OnResize(eventargs);
                    ArrangeItems();
                }
            }
        }

        private sealed class AppearancePage : ReportControlPageBase
        {
            public AppearancePage(ReportControlDesigner designer)
                : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // The BackColor editor goes inside the line settings editor rather than onto
                    // the page, so it appears within that group.
                    LineSettingEditor lineEditor = new LineSettingEditor(ServiceProvider, ARControl);
                    lineEditor.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, ARControl,
                        "BackColor"));
                    this.Controls.Add(lineEditor);
                    this.Controls.Add(new PictureAlignmentSizeModeEditor(ServiceProvider, ARControl));
                }
            }

            public override Guid UserContext
            {
                get { return SmartPanelHelpConstants.SRPictureSPAppearanceContext; }
            }

            /// <summary>
            /// Lays the PictureAlignment and SizeMode editors out side by side in equal halves,
            /// using the same split as DataFieldImageEditor.
            /// </summary>
            private sealed class PictureAlignmentSizeModeEditor : DesignerActionContainer
            {
                private readonly TypedValueEditor _pictureAlignmentEditor;
                private readonly TypedValueEditor _sizeModeEditor;

                public PictureAlignmentSizeModeEditor(IServiceProvider provider, ARControl arControl)
                    : base(provider, false)
                {
                    _pictureAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, PictureSmartPanel.PictureAlignmentLabel, arControl, "PictureAlignment");
                    _sizeModeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, PictureSmartPanel.SizeModeLabel, arControl, "SizeMode");
                    Controls.Add(_pictureAlignmentEditor);
                    Controls.Add(_sizeModeEditor);
                    ArrangeItems();
                }

                private void ArrangeItems()
                {
                    int gutter = LayoutUtils.GetGutter(ControlRendering, _pictureAlignmentEditor, _sizeModeEditor);
                    int halfWith = this.Width / 2 - gutter / 2;
                    _pictureAlignmentEditor.Width = halfWith;
                    _sizeModeEditor.Width = halfWith;
                    _sizeModeEditor.Left = _pictureAlignmentEditor.Right + gutter;
                    // Height follows only the alignment editor, so both editors are expected to be
                    // the same height.
                    this.Height = _pictureAlignmentEditor.Bottom;
                }

                protected override void OnResize(EventArgs eventargs)
                {
                    base.OnResize(eventargs);
                    ArrangeItems();
                }
            }
        }
    }
}
