/*
 * Builds the smart panel wizard for a label or text box report control, with one page per group of
 * properties. CreateWizard tests whether the designer's control is a Label to pick each step
 * title, adds five steps in a fixed order and appends a summary step for any other control. Each
 * page is a ReportControlPageBase that fills itself with editors bound to the designer's control
 * inside a SuspendLayoutTransaction. Each page also reports a UserContext Guid chosen by the same
 * Label test. The static constructor calls EmbeddedResourceManager.InjectTo once, before the class
 * is first used.
 */
using System;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
    internal static class TextEditWizard
    {
        static TextEditWizard()
        {
            EmbeddedResourceManager.InjectTo(typeof(TextEditSmartPanel), typeof(CommonSmartPanel));
        }

        /// <summary>
        /// The service provider is taken from the control's site and shared by the wizard. Steps
        /// end up in list order: general, appearance, font, format, alignment, then summary.
        /// </summary>
        public static IWizardNavigator CreateWizard(TextEditDesigner designer)
        {
            IServiceProvider serviceProvider = ((System.ComponentModel.IComponent)designer.Control).Site;
            WizardGroup wizard = new WizardGroup(null, null, serviceProvider);

            // Any control other than a Label, not only a TextBox, gets the TextBox titles and the
            // summary step.
            bool isLabel = designer.Control is GrapeCity.QuaveRen.SectionReportModel.Label;
            var generalStep = isLabel ? TextEditSmartPanel.LabelSmartPanelGeneralPageTitle : TextEditSmartPanel.TextBoxSmartPanelGeneralPageTitle;
            var appearanceStep = isLabel ? TextEditSmartPanel.LabelSmartPanelAppearancePageTitle : TextEditSmartPanel.TextBoxSmartPanelAppearancePageTitle;
            var fontStep = isLabel ? TextEditSmartPanel.LabelSmartPanelFontPageTitle : TextEditSmartPanel.TextBoxSmartPanelFontPageTitle;
            var formatStep = isLabel ? TextEditSmartPanel.LabelSmartPanelFormatPageTitle : TextEditSmartPanel.TextBoxSmartPanelFormatPageTitle;
            var alignmentStep = isLabel ? TextEditSmartPanel.LabelSmartPanelAlignmentPageTitle : TextEditSmartPanel.TextBoxSmartPanelAlignmentPageTitle;

            // Each step pairs a page with the step title chosen above, a page title and an icon
            // resource.
            wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer), generalStep, TextEditSmartPanel.TextEditSmartPanelGeneralTitle, TextEditSmartPanel.General_16));
            wizard.Steps.Add(new WizardStep(wizard, new AppearancePage(designer), appearanceStep, TextEditSmartPanel.TextEditSmartPanelAppearanceTitle, TextEditSmartPanel.Appearance_16));
            wizard.Steps.Add(new WizardStep(wizard, new FontPage(designer), fontStep, TextEditSmartPanel.TextEditSmartPanelFontTitle, TextEditSmartPanel.Font_16));
            wizard.Steps.Add(new WizardStep(wizard, new FormatPage(designer), formatStep, TextEditSmartPanel.TextEditSmartPanelFormatTitle, TextEditSmartPanel.Format_16));
            wizard.Steps.Add(new WizardStep(wizard, new AlignmentPage(designer), alignmentStep, TextEditSmartPanel.TextEditSmartPanelAlignmentTitle, TextEditSmartPanel.Alignment_16));
            if (!isLabel)
                wizard.Steps.Add(new WizardStep(wizard, new SummaryPage(designer), TextEditSmartPanel.TextBoxSmartPanelSummaryPageTitle, TextEditSmartPanel.TextBoxSmartPanelSummaryTitle, TextEditSmartPanel.Summary_16));

            return wizard;
        }


        /// <summary>
        /// Holds a combined name, visibility, tag and data field editor, followed by editors for
        /// Text and HyperLink, each with its label above.
        /// </summary>
        private sealed class GeneralPage : ReportControlPageBase
        {
            public GeneralPage(TextEditDesigner designer) : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(new NameVisibilityTagDataFieldEditor(ServiceProvider, ARControl));
                    Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.TextLabel, ARControl, "Text"));
                    Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.HyperLinkLabel, ARControl, "HyperLink"));
                }
            }

            /// <summary>
            /// Every page repeats this Label test on the control, so its Guid matches the kind the
            /// step titles were chosen for.
            /// </summary>
            public override Guid UserContext => ARControl is GrapeCity.QuaveRen.SectionReportModel.Label ? SmartPanelHelpConstants.SRLabelSPGeneralContext : SmartPanelHelpConstants.SRTextboxSPGeneralContext;
        }

        /// <summary>
        /// BackColor is shown for every control, and an Angle track bar only for a Label.
        /// </summary>
        private sealed class AppearancePage : ReportControlPageBase
        {
            private bool _showAngle;
            private TrackBarEditor _trackBarAngle;

            public AppearancePage(TextEditDesigner designer) : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    _showAngle = ARControl is GrapeCity.QuaveRen.SectionReportModel.Label;

                    if (_showAngle)
                    {
                        _trackBarAngle = new TrackBarEditor(ServiceProvider, ARControl, 
                            TextEditSmartPanel.AngleLabel, ComponentProperty.Create(ARControl, "Angle"), 
                            GetTrackBarInfo(),
                            ConverTo, ConvertFrom);
                    }

                    // The track bar is built first but added after this editor, so it follows the
                    // color editor in Controls.
                    Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, ARControl, "BackColor"));

                    if (_showAngle)
                    {
                        Controls.Add(_trackBarAngle);
                    }
                }
            }

            public override Guid UserContext => ARControl is GrapeCity.QuaveRen.SectionReportModel.Label ? SmartPanelHelpConstants.SRLabelSPAppearanceContext : SmartPanelHelpConstants.SRTextboxSPAppearanceContext;

            /// <summary>
            /// Turns the stored Angle into whole degrees in -180..180. Integer division by 10
            /// truncates, % 360 keeps the input's sign, and values past ±180 are shifted by 360.
            /// For example, 2700 gives 270 and then -90, -2000 gives -200 and then 160, 1805 gives
            /// 180 and stays there, and -1800 stays -180.
            /// </summary>
            private int ConverTo(int angle)
            {
                angle /= 10;
                var tmp = angle % 360;

                if (tmp >= -360 && tmp < -180)
                {
                    tmp += 360;
                }
                else if (tmp > 180 && tmp <= 360)
                {
                    tmp -= 360;
                }

                return tmp;
            }

            /// <summary>
            /// Scales track bar values back by 10, so -90 is written as -900. A stored 2700 shown
            /// as -90 therefore comes back as -900, and the last digit dropped by ConverTo is not
            /// restored.
            /// </summary>
            private int ConvertFrom(int result)
            {
                return result * 10;
            }

            /// <summary>
            /// Reads Angle once to set the starting position; the -180 and 180 limits match the
            /// range ConverTo returns.
            /// </summary>
            private TrackBarInfo GetTrackBarInfo()
            {
                var angleProperty = ComponentProperty.Create(ARControl, "Angle");
                var angle = ConverTo((int)angleProperty.GetValue());
                return new TrackBarInfo(-180, 180, angle, 5, "{0}");
            }
        }

        /// <summary>
        /// The font editor is added only when Font holds a Font instance, so a null font leaves the
        /// page empty. The editor fills the page through DockStyle.Fill.
        /// </summary>
        private sealed class FontPage : ReportControlPageBase
        {
            public FontPage(TextEditDesigner designer) : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    var fontProperty = ComponentProperty.Create(ARControl, "Font");
                    if (fontProperty.GetValue() is System.Drawing.Font font)
                    {
                        var fontEditor = new FontEditor(ServiceProvider, ARControl, font);
                        fontEditor.Dock = System.Windows.Forms.DockStyle.Fill;
                        Controls.Add(fontEditor);
                    }
                }
            }

            public override Guid UserContext => ARControl is GrapeCity.QuaveRen.SectionReportModel.Label ? SmartPanelHelpConstants.SRLabelSPFontContext : SmartPanelHelpConstants.SRTextboxSPFontContext;
        }

        private sealed class FormatPage : ReportControlPageBase
        {
            public FormatPage(TextEditDesigner designer) : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(new FormatEditor(ServiceProvider, ARControl, showLineCharSpacing: true));
                    // Its fourth argument is true only when the control is a TextBox.
                    Controls.Add(new CanGrowShrinkEditor(ServiceProvider, ARControl, CommonSmartPanel.TextBoxHeight, ARControl is GrapeCity.QuaveRen.SectionReportModel.TextBox, true));
                    Controls.Add(new TextDirectionEditor(ServiceProvider, ARControl, showVerticalText: true));
                }
            }

            public override Guid UserContext => ARControl is GrapeCity.QuaveRen.SectionReportModel.Label ? SmartPanelHelpConstants.SRLabelSPFormatContext : SmartPanelHelpConstants.SRTextboxSPFormatContext;
        }

        private sealed class AlignmentPage : ReportControlPageBase
        {
            private AlignmentEditor _alignmentEditor;
            private PaddingEditor _paddingEditor;

            public AlignmentPage(TextEditDesigner designer) : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // Padding is read once, when the page is built, and passed to the padding
                    // editor. The alignment editor instead binds to the Alignment and
                    // VerticalAlignment property names.
                    var padding = (PaddingEx)ComponentProperty.Create(ARControl, propertyName: "Padding").GetValue();

                    var alignmentContainerHeader = new ControlGroupHeadingLabel(ServiceProvider);
                    alignmentContainerHeader.Text = CommonSmartPanel.AlignmentGroupHeadingLabel;

                    _alignmentEditor = new AlignmentEditor(ServiceProvider, ARControl, "Alignment", "VerticalAlignment", true, true);

                    var paddingContainerHeader = new ControlGroupHeadingLabel(ServiceProvider);
                    paddingContainerHeader.Text = CommonSmartPanel.PaddingGroupHeadingLabel;

                    _paddingEditor = new PaddingEditor(ServiceProvider, ARControl, padding);

                    // The add order puts each heading right before its editor: alignment heading,
                    // alignment editor, padding heading, padding editor.
                    Controls.Add(alignmentContainerHeader);
                    Controls.Add(_alignmentEditor);
                    Controls.Add(paddingContainerHeader);
                    Controls.Add(_paddingEditor);
                }
            }

            public override Guid UserContext => ARControl is GrapeCity.QuaveRen.SectionReportModel.Label ? SmartPanelHelpConstants.SRLabelSPAlignmentContext : SmartPanelHelpConstants.SRTextboxSPAlignmentContext;
        }

        /// <summary>
        /// CreateWizard creates this page only for controls that are not a Label, so UserContext
        /// has no Label case.
        /// </summary>
        private sealed class SummaryPage : ReportControlPageBase
        {
            public SummaryPage(TextEditDesigner designer) : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(new SummaryEditControl(ServiceProvider, ARControl));
                }
            }

            public override Guid UserContext => SmartPanelHelpConstants.SRTextboxSPSummaryContext;

            /// <summary>
            /// Six editors for the summary settings, placed in two columns by ArrangeItems when
            /// built and again on each resize.
            /// </summary>
            private sealed class SummaryEditControl : DesignerActionContainer
            {
                TypedValueEditor _summaryFunc;
                TypedValueEditor _summaryGroup;
                TypedValueEditor _summaryRunning;
                TypedValueEditor _summaryType;
                TypedValueEditor _distinctField;
                TypedValueEditor _countNullValues;

                public SummaryEditControl(IServiceProvider provider, System.ComponentModel.IComponent component)
                    : base(provider, false)
                {
                    _summaryFunc = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.SummaryFuncLabel, component, "SummaryFunc");
                    _summaryGroup = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.SummaryGroupLabel, component, "SummaryGroup");
                    _summaryRunning = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.SummaryRunningLabel, component, "SummaryRunning");
                    _summaryType = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.SummaryTypeLabel, component, "SummaryType");
                    _distinctField = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.DistinctFieldLabel, component, "DistinctField");
                    _countNullValues = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, TextEditSmartPanel.CountNullValues, component, "CountNullValues");

                    Controls.Add(_summaryFunc);
                    Controls.Add(_summaryGroup);
                    Controls.Add(_summaryRunning);
                    Controls.Add(_summaryType);
                    Controls.Add(_distinctField);
                    Controls.Add(_countNullValues);

                    ArrangeItems();
                }

                /// <summary>
                /// Splits the width into two equal columns around the gutter. With Width 300 and
                /// gutter 10, w = 150 - 5 = 145, so the left column spans 0..145 and the right
                /// spans 155..300. Integer division means a Width of 301 also gives 145, leaving
                /// the extra pixel unused.
                /// </summary>
                private void ArrangeItems()
                {
                    var g = LayoutUtils.GetGutter(ControlRendering, _summaryFunc, _summaryGroup);
                    var w = this.Width / 2 - g / 2;
                    _summaryFunc.Width = w;
                    _summaryGroup.Width = w;

                    _summaryGroup.Left = _summaryFunc.Right + g;

                    _summaryRunning.Width = w;
                    _summaryRunning.Left = 0;
                    // Each column stacks under its own previous editor, so a right-hand editor
                    // lines up with its left neighbour only when both editors above them have the
                    // same height.
                    _summaryRunning.Top = _summaryFunc.Bottom;
                    _summaryType.Width = w;
                    _summaryType.Left = _summaryRunning.Right + g;
                    _summaryType.Top = _summaryGroup.Bottom;

                    _distinctField.Width = w;
                    _distinctField.Left = 0;
                    _distinctField.Top = _summaryRunning.Bottom;

                    _countNullValues.Width = w;
                    _countNullValues.Left = _distinctField.Right + g;
                    // The top sits at the midpoint of the DistinctField row; a row spanning
                    // 80..120 puts it at 100.
                    _countNullValues.Top = (_distinctField.Top + _distinctField.Bottom) / 2;

                    // Height becomes the larger of the two last-row bottoms, so the container just
                    // fits its lowest editor.
                    this.Height = Math.Max(_distinctField.Bottom, _countNullValues.Bottom);
                }

                /// <summary>
                /// The columns are recomputed from the new Width after the base resize handling has
                /// run.
                /// </summary>
                protected override void OnResize(EventArgs e)
                {
                    base.OnResize(e);
                    ArrangeItems();
                }
            }
        }
    }
}
