/*
 * Holds the smart-panel pages for the map item itself, plus a generic Appearance page. PageBase
 * stores the MapDesigner given at construction. The General, Visibility and DataOutput pages use
 * it to reach the map's ReportItem and property descriptors, even though InitializeControls
 * receives only an ItemDesignerBase. AppearancePage<T> is not tied to the map, takes any
 * ItemDesignerBase, and builds border and background groups from Styles name constants.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Helpers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tools.StyleElements;
using GrapeCity.QuaveRen.PageReportModel.Map;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal static class MapPages
    {
        /// <summary>
        /// Pages derive from this to be typed on ItemDesignerBase while keeping a strongly typed
        /// map designer alongside.
        /// </summary>
        internal abstract class PageBase : ItemBasePage<ItemDesignerBase>
        {
            protected PageBase(IServiceProvider serviceProvider, MapDesigner designer, string panelName) : base(serviceProvider, panelName)
            {
                // A null designer throws at construction. Because the setter is private and only
                // this constructor assigns it, MapDesigner stays non-null afterwards.
                MapDesigner = designer ?? throw new ArgumentNullException(nameof(designer));
            }

            protected MapDesigner MapDesigner { get; private set; }
        }



        internal class GeneralPage : PageBase
        {
            public GeneralPage(IServiceProvider serviceProvider, MapDesigner designer) : base(serviceProvider, designer, "General_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
            {
                // Name and tooltip are edited on the map's ReportItem, not on the designer passed
                // in.
                controls.Add(new ReportItemNameAndToolTipEditor(ServiceProvider, MapDesigner.ReportItem));

                // The editors target the passed designer but take their property names from
                // MapDesigner's descriptors. One row pairs antialiasing with text antialiasing
                // quality.
                AddTable(
                    new[,]
                    {
                        {
                            CreateEditor(MapSmartPanel.Antialiasing, designer, MapDesigner.AntiAliasingProperty.Name),
                            CreateEditor(MapSmartPanel.AntialiasingQuality, designer, MapDesigner.TextAntiAliasingQualityProperty.Name)
                        }
                    });
            }
        }


        internal class VisibilityPage : PageBase
        {
            public VisibilityPage(IServiceProvider serviceProvider, MapDesigner designer) : base(serviceProvider, designer, "Visibility_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
            {
                // The visibility editor works on a wrapper that bundles the report item's
                // Visibility with the report item itself.
                controls.Add(new VisibilityEditor(ServiceProvider, new VisibilityWrapper(MapDesigner.ReportItem.Visibility, MapDesigner.ReportItem)));
            }
        }

        
        internal class AppearancePage<T> : ItemBasePage<T> where T : ItemDesignerBase
        {
            private readonly Options _options;

            /// <summary>
            /// Without options, the page uses Options.Default, which is 0 and so sets no flag.
            /// </summary>
            public AppearancePage(IServiceProvider serviceProvider) : this(serviceProvider, Options.Default)
            {
            }

            public AppearancePage(IServiceProvider serviceProvider, Options options) : base(serviceProvider, "Appearance_Panel")
            {
                _options = options;
            }

            protected override void InitializeControls(Control.ControlCollection controls, T designer)
            {
                // Border group: a style and width table, then a colour editor, all indented under
                // the heading.
                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Border });

                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(CommonSmartPanel.BorderStyleLabel, designer, Styles.BorderStyle),
                                    CreateEditor(CommonSmartPanel.BorderWidthLabel, designer, Styles.BorderWidth)
                                }
                            })
                        .Indent());

                controls.Add(CreateEditor(CommonSmartPanel.BorderColorLabel, designer, Styles.BorderColor).Indent());

                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.BackgroundLabel });

                AddEditor(CommonSmartPanel.BackgroundColorLabel, designer, Styles.BackgroundColor).Indent();
                AddEditor(CommonSmartPanel.BackgroundFillGradientLabel, designer, Styles.BackgroundGradientType).Indent();
                AddEditor(CommonSmartPanel.BackgroundFillGradientEndColorLabel, designer, Styles.BackgroundGradientEndColor).Indent();
            }

            /// <summary>
            /// Flags enum whose values combine bitwise, so ShadowOffset (1) OR Default (0) is still
            /// 1.
            /// </summary>
            [Flags]
            public enum Options
            {
                Default = 0,
                ShadowOffset = 1
            }
        }

        
        internal class DataOutputPage : PageBase
        {
            public DataOutputPage(IServiceProvider serviceProvider, MapDesigner designer) : base(serviceProvider, designer, "DataOutput_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
            {
                // The page adds one editor for the report item's element name and output; the two
                // false arguments are passed straight to its constructor.
                controls.Add(new ElementNameAndOutputEditor(ServiceProvider, MapDesigner.ReportItem, false, false));
            }
        }
    }
}
