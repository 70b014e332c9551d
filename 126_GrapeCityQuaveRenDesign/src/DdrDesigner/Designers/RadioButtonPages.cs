/*
 * Builds a page that shows a row of radio buttons above a panel holding the control for the chosen
 * option, with a title label on top. Each key of the options dictionary gives one radio button
 * titled by its Option, and a ControlsSwitcher builds that option's control through its factory.
 * Choosing a button first raises ActivePageChagned, then switches the shown control. When T is
 * SchemaTypes, a round help button sits beside the title and opens a tooltip with a link. A
 * message filter watches left mouse-button presses while that tooltip is open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider.JsonConnectionBuilder;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal partial class RadioButtonPages<T> : ItemBasePage
    {
        private RadioButtonsGroup<T> _typeSelector;
        private ControlsSwitcher<T> _swither;
        private LabelEx _label;
        private readonly Dictionary<T, Option> _options = new Dictionary<T, Option>();

        /// <summary>
        /// The options argument replaces the empty dictionary from the field initializer and must
        /// not be null, since InitializeComponents enumerates it at once.
        /// </summary>
        public RadioButtonPages(IServiceProvider serviceProvider, Dictionary<T, Option> options)
            : base(serviceProvider, string.Empty)
        {
            _options = options;
            InitializeComponents();
        }

        public T ActivePage
        {
            // Write-only; it only selects the radio button for the key, and what follows from that
            // rests with RadioButtonsGroup.
            set { _typeSelector.SelectedRadioButton = value; }
        }

        public string Title
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        private void InitializeComponents()
        {
            using(new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();

                _typeSelector = new RadioButtonsGroup<T>(this.ServiceProvider, _options.ToDictionary(x => x.Key, x => x.Value.Title))
                {
                    Dock = DockStyle.Top,
                    AccessibleName = "typeSelector"
                };
                // Subscribers to ActivePageChagned are told before the switcher swaps in the new
                // control.
                _typeSelector.TypeChanged += (type) =>
                {
                    ActivePageChagned?.Invoke(type);
                    _swither.Select(type);
                };

                // Factory for the switcher: it calls the option's Func to get the control and
                // docks it to fill. A key that is not in the options throws instead of showing an
                // empty page.
                _swither = new ControlsSwitcher<T>(this.ServiceProvider, type =>
                {
                    if (_options.ContainsKey(type))
                    {
                        var control = _options[type].Control();
                        control.Dock = DockStyle.Fill;

                        return new Control[] { control };
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown option: {type}");
                    }
                });
                _swither.Dock = DockStyle.Top;

                Control control;
                // Only SchemaTypes pages get the help button; every other T gets a plain title
                // label docked to the top.
                if (typeof(T) == typeof(SchemaTypes))
                {
                    _label = new LabelEx(this.ServiceProvider)
                    {
                        Dock = DockStyle.Left,
                        AutoSize = true,
                        Margin = new Padding(0),
                    };
                    TableLayoutPanel helpPanel = GetHelpPanel();
                    Button btnHelp = GetHelpButton();
                    helpPanel.Controls.Add(_label, 0, 0);
                    helpPanel.Controls.Add(btnHelp, 1, 0);
                    control = helpPanel;
                }
                else
                {
                    _label = new LabelEx(this.ServiceProvider)
                    {
                        Dock = DockStyle.Top,
                        AutoSize = true
                    };
                    control = _label;
                }

                // WinForms docks controls from the end of the collection first, so the label or
                // help panel ends up topmost, the selector below it, and the switcher last.
                Controls.AddRange(new Control[]
                {
                    _swither,
                    _typeSelector,
                    control
                });

                AutoSize = true;
            }
        }

        /// <summary>
        /// get <see cref="Form"/> that contains current <see cref="Control"/>
        /// </summary>
        private Form GetOwnerForm()
        {
            // Walks up the parent chain to the first Form. It returns null if the page is not
            // hosted in a form yet.
            Control p = this;
            while (p != null && !(p is Form))
            {
                p = p.Parent;
            }

            return p as Form;
        }

        private Button GetHelpButton()
        {
            var btn = new Button
            {
                Font = new Font("Consolas", 16f, FontStyle.Bold, GraphicsUnit.Pixel, 0),
                Name = "buttonEx1",
                Size = new Size(16, 16),
                TabIndex = 0,
                Text = "?",
                UseVisualStyleBackColor = true,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
                Margin = new Padding(0)
            };

            // Custom painting draws a round "?" button. The background is cleared, then a gray
            // disc is filled while the cursor is over the button. The outline uses Width-1 and
            // Height-1 so the stroke fits inside 16x16. The text is centred from its measured
            // size: for a 10-pixel-wide glyph the x position is (16-10)/2 = 3.
            btn.Paint += (sender, args) =>
            {
                var button = (Button)sender;
                Graphics graph = args.Graphics;
                graph.Clear(button.BackColor);

                graph.SmoothingMode = SmoothingMode.AntiAlias;
                if (button.ClientRectangle.Contains(button.PointToClient(MousePosition)))
                {
                    graph.FillEllipse(Brushes.Gainsboro, 0, 0, button.Width - 1, button.Height - 1);
                }

                graph.DrawEllipse(Pens.Black, 0, 0, button.Width - 1, button.Height - 1);

                SizeF textSize = graph.MeasureString("?", button.Font);
                graph.DrawString("?", button.Font, Brushes.Black, (button.Width - textSize.Width) / 2, (button.Height - textSize.Height) / 2);
            };

            // Each click creates a new tooltip form and a new message filter. The tooltip is owned
            // by the page's form and is shown without taking focus from the editor.
            btn.Click += (sender, args) =>
            {
                var tooltip = new SchemaTypesTooltipForm(ServiceProvider, CommonResources.JsonSchemaHelpMessage, (Control)sender)
                {
                    Owner = GetOwnerForm()
                };
                Application.AddMessageFilter(new MouseDownFilter(tooltip));
                tooltip.ShowWithoutFocus();
            };

            return btn;
        }

        private TableLayoutPanel GetHelpPanel()
        {
            // Two auto-sized columns: column 0 gets the title label and column 1 the help button.
            return new TableLayoutPanel
            {
                AccessibleName = "tableLayoutPanel1",
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 2,
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.AutoSize),
                    new ColumnStyle(SizeType.AutoSize),
                },
                Dock = DockStyle.Top,
                RowCount = 1,
                RowStyles = { new RowStyle(SizeType.Percent, 50F) },
            };
        }

        public event Action<T> ActivePageChagned;

        /// <summary>
        /// Title becomes the radio button text. Control is a factory, so the switcher gets its
        /// control by calling it rather than from a stored instance.
        /// </summary>
        public class Option
        {
            public readonly string Title;
            public readonly Func<Control> Control;

            public Option(string title, Func<Control> control)
            {
                Title = title;
                Control = control;
            }
        }

        /// <summary>
        /// A variant of the error tooltip that shows an info image and a clickable link in place of
        /// plain text.
        /// </summary>
        private class SchemaTypesTooltipForm : ErrorTooltipForm
        {
            public SchemaTypesTooltipForm(IServiceProvider serviceProvider, string tooltipMessage, Control affectedControl) : base(serviceProvider, tooltipMessage, affectedControl)
            {
            }
            protected override Bitmap GetImage()
            {
                return Images.Info;
            }

            protected override Label GetTextControl(IServiceProvider serviceProvider)
            {
                return new LinkLabelEx(serviceProvider);
            }

            protected override void InitTextControl(Label control, string tooltipMessage)
            {
                base.InitTextControl(control, tooltipMessage);
                // The cast relies on the control passed in being the LinkLabel-derived control
                // made by GetTextControl.
                var linkLabel = (LinkLabel)control;
                // The resource holds comma-separated numbers, and the first two become the
                // LinkArea arguments, e.g. "5,10" gives LinkArea(5, 10). With fewer than two
                // parts, or if either part fails to parse, no link area is set.
                var parts = CommonResources.JsonSchemaHelpMessageLinkPart.Split(',');
                if (parts.Length > 1)
                    if (int.TryParse(parts[0], out int linkStart))
                        if (int.TryParse(parts[1], out int linkEnd))
                            linkLabel.LinkArea = new LinkArea(linkStart, linkEnd);
                linkLabel.LinkClicked += (sender, args) =>
                {
                    // Opens the schema web page through the shell, which UseShellExecute requires
                    // for a URL.
                    Process.Start(new ProcessStartInfo("http://json-schema.org/") { UseShellExecute = true });
                };
            }

            protected override void InitalizeLocation()
            {
                base.InitalizeLocation();
                // Subtracting the tail point P3 from the anchor corner puts the tail tip exactly
                // on a corner of the help button.
                Point tailPoint = Tail.P3;
                int xOffset = -tailPoint.X, yOffset = -tailPoint.Y;
                var affectedControlPointScreenCoordinate = _affectedControl.PointToScreen(new Point(0, 0));
                // BottomLeft and TopLeft anchor on the button's right edge, BottomRight and
                // TopRight on its left edge, and the bottom cases add its height. For example, a
                // 16x16 button at screen (100,200) with P3 at (10,0) and BottomLeft gives
                // (100+16-10, 200+16-0) = (106,216). Any other placement keeps the base location.
                switch (_tooltipPlacement)
                {
                    case TooltipPlacement.BottomLeft:
                        Location = new Point(affectedControlPointScreenCoordinate.X + _affectedControl.Width + xOffset,
                            affectedControlPointScreenCoordinate.Y + _affectedControl.Height + yOffset);
                        break;
                    case TooltipPlacement.BottomRight:
                        Location = new Point(affectedControlPointScreenCoordinate.X + xOffset,
                            affectedControlPointScreenCoordinate.Y + _affectedControl.Height + yOffset);
                        break;
                    case TooltipPlacement.TopLeft:
                        Location = new Point(affectedControlPointScreenCoordinate.X + _affectedControl.Width + xOffset,
                            affectedControlPointScreenCoordinate.Y + yOffset);
                        break;
                    case TooltipPlacement.TopRight:
                        Location = new Point(affectedControlPointScreenCoordinate.X + xOffset,
                            affectedControlPointScreenCoordinate.Y + yOffset);
                        break;
                }
            }
        }

        private partial class MouseDownFilter : IMessageFilter
        {
            private readonly Form _form;

            public MouseDownFilter(Form form)
            {
                _form = form;
            }

            /// <summary>
            /// Runs for every message the application dispatches while the filter is registered.
            /// Left-button presses in client or non-client areas pass their window handle to
            /// TryCloseFormAndRemove.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case (int)User32.WM.LBUTTONDOWN:
                    case (int)User32.WM.NCLBUTTONDOWN:
                        TryCloseFormAndRemove(m.HWnd);
                        break;
                    default:
                        break;
                }

                // Returning false lets the click still reach its target window, so closing the
                // tooltip never swallows the user's click.
                return false;
            }
        }
    }
}
