/*
 * Builds a designer page with a title label, a radio-button group holding one button per option
 * key, and a switcher that fills the remaining space with the control built for the selected key.
 * Choosing a radio button raises ActivePageChagned and then tells the switcher to show that key's
 * control, which the option's factory creates on request. When T is SchemaTypes, the title sits in
 * a two-column panel beside a round "?" button. Clicking it opens an info tooltip form, and a
 * message filter closes that form on the next left mouse press outside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider.JsonConnectionBuilder;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Provides different controls regarding to passed type value.
	/// </summary>
	internal class RadioButtonPages<T> : ItemBasePage
	{
		private RadioButtonsGroup<T> _typeSelector;
		private ControlsSwitcher<T> _swither;

		/// <summary>
		/// The constructor replaces this initializer with its argument. The dictionary's keys
		/// define the radio buttons, and its values supply the titles and control factories.
		/// </summary>
		private readonly Dictionary<T, Option> _options = new Dictionary<T, Option>();
		private LabelEx _label;
		private Services.UI.DesignerActionUI.Controls.DesignerActionContainer _currentEditor;

		/// <summary>
		/// The options dictionary is stored by reference, not copied. The switcher factory checks
		/// it on every request, while the radio buttons are built from its contents only once,
		/// here.
		/// </summary>
		public RadioButtonPages(IServiceProvider serviceProvider, Dictionary<T, Option> options) : base(serviceProvider, "")
		{
			_options = options;

			InitializeComponents();
		}

		/// <summary>
		/// Determines current opened page.
		/// </summary>
		public T ActivePage
		{
			// Write-only: setting it selects the matching radio button. There is no getter, so
			// callers follow the current page through ActivePageChagned.
			set
			{
				_typeSelector.SelectedRadioButton = value;
			}
		}

		public string Title
		{
			get { return _label.Text; }
			set
			{
				_label.Text = value;
			}
		}

		public event Action<T> ActivePageChagned;

		private void InitializeComponents()
		{
			ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider) { Direction = StackLayoutDirection.Vertical });

			using (var t = new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				// The radio group receives only the key-to-title map. The Option control factories
				// stay with this page and are used by the switcher.
				_typeSelector = new RadioButtonsGroup<T>(ServiceProvider, _options.ToDictionary(x => x.Key, x => x.Value.Title))
				{
					Dock = DockStyle.Top,
				};

				// Subscribers are notified before the switcher changes the visible control.
				_typeSelector.TypeChanged += type =>
				{
					if (ActivePageChagned != null)
					{
						ActivePageChagned(type);
					}
					_swither.Select(type);
				};

				// Each time the switcher calls this factory with a key, the option's factory
				// builds a new control, docked to fill, and returns it in a one-element array. A
				// key missing from _options throws InvalidOperationException.
				_swither = new ControlsSwitcher<T>(ServiceProvider, type =>
				{
					if (_options.ContainsKey(type))
					{
						var c = _options[type].Control();
						c.Dock = DockStyle.Fill;
						return new Control[] { c };
					}
					else
					{
						throw new InvalidOperationException("Unkown option: " + type);
					}
				})
				{
					Dock = DockStyle.Fill
				};

				Control label;

				// Only SchemaTypes pages get the help button. For any other T, the label alone is
				// docked at the top.
				if (typeof(T) == typeof(SchemaTypes))
				{
					_label = new LabelEx(ServiceProvider, null)
					{
						Dock = DockStyle.Left,
						AutoSize = true,
						Margin = new Padding(0)
					};
					var panel = GetHelpPanel();
					var button = GetHelpButton();

					// The label goes in column 0 and the help button in column 1 of the panel's
					// single row.
					panel.Controls.Add(_label, 0, 0);
					panel.Controls.Add(button, 1, 0);

					label = panel;
				}
				else
				{
					_label = new LabelEx(ServiceProvider, null)
					{
						Dock = DockStyle.Top,
						AutoSize = true
					};

					label = _label;
				}
				// Docked controls are laid out in reverse z-order. SendToBack makes the top-docked
				// label container dock first, so it sits above the radio group, and BringToFront
				// makes the Fill switcher dock last, taking the space that remains.
				Controls.Add(_swither);
				Controls.Add(_typeSelector);
				Controls.Add(label);

				_swither.BringToFront();
				label.SendToBack();
			}

		}

		/// <summary>
		/// Walks up the Parent chain from this page's parent and returns the first Form found, or
		/// null when no ancestor is a Form. The result becomes the tooltip's Owner.
		/// </summary>
		private Form GetOwnerForm()
		{
			Control result = this;
			do
			{
				result = result.Parent;
			} while (!(result is Form) && result != null);

			return result as Form;
		}

		/// <summary>
		/// Tooltip for the schema help: it shows the info image instead of the base image, uses a
		/// link label for its text, and places itself against a corner of the help button.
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
				var linkLabel = (LinkLabel)control;
				// The resource is read as "start,length"; for example, "10,5" gives LinkArea(10,
				// 5). With fewer than two parts, or a part that fails to parse, no LinkArea is set
				// and the label keeps its default link area.
				var linkParts = CommonResources.JsonSchemaHelpMessageLinkPart.Split(',');
				int start, length;

				if (linkParts.Length > 1 && int.TryParse(linkParts[0], out start) && int.TryParse(linkParts[1], out length))
				{
					linkLabel.LinkArea = new LinkArea(start, length);
				}

				// Clicking the link opens the JSON Schema website through the shell.
				linkLabel.LinkClicked += (sender, args) =>
				{
					Process.Start("http://json-schema.org/");
				};
			}

			protected override void InitalizeLocation()
			{
				base.InitalizeLocation();

				// points of labels location are wrong, need to use its P3
				var scrollOffset = Tail.P3;
				var offsetX = -(scrollOffset.X);
				var offsetY = -(scrollOffset.Y);

				Point schemaButtonLocation = _affectedControl.PointToScreen(new Point(0, 0));

				// Each placement anchors the form to a corner of the button in screen coordinates,
				// minus the P3 offset. Left variants use the button's right edge and Right
				// variants its left edge; Bottom variants use its bottom edge and Top variants its
				// top. For example, a 16×16 button at (100,200) with P3 (4,0) and BottomLeft gives
				// (112,216).
				switch (_tooltipPlacement)
				{
					case TooltipPlacement.BottomLeft:
						Location = new Point(schemaButtonLocation.X + _affectedControl.Width + offsetX, schemaButtonLocation.Y + _affectedControl.Height + offsetY);
						break;
					case TooltipPlacement.BottomRight:
						Location = new Point(schemaButtonLocation.X + offsetX, schemaButtonLocation.Y + _affectedControl.Height + offsetY);
						break;
					case TooltipPlacement.TopLeft:
						Location = new Point(schemaButtonLocation.X + _affectedControl.Width + offsetX, schemaButtonLocation.Y + offsetY);
						break;
					case TooltipPlacement.TopRight:
						Location = new Point(schemaButtonLocation.X + offsetX, schemaButtonLocation.Y + offsetY);
						break;
				}
			}
		}

		private Button GetHelpButton()
		{
			var result = new Button
			{
				Font = new Font("Consolas", 16F, FontStyle.Bold, GraphicsUnit.Pixel, 0),
				Name = "buttonEx1",
				Size = new Size(16, 16),
				TabIndex = 0,
				Text = "?",
				UseVisualStyleBackColor = true,
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
				Margin = new Padding(0)
			};

			// Replaces the standard button look. It clears to the back color, fills a gray circle
			// only while the cursor is over the client area, outlines the circle, and centres "?"
			// using its measured size.
			result.Paint += (sender, args) =>
			{
				var thisButton = (Button)sender;
				var g = args.Graphics;
				g.Clear(thisButton.BackColor);
				g.SmoothingMode = SmoothingMode.AntiAlias;

				if (thisButton.ClientRectangle.Contains(thisButton.PointToClient(Cursor.Position)))
				{
					g.FillEllipse(Brushes.Gainsboro, 0, 0, thisButton.Width - 1, thisButton.Height - 1);
				}
				g.DrawEllipse(Pens.Black, 0, 0, thisButton.Width - 1, thisButton.Height - 1);

				var textSize = g.MeasureString("?", thisButton.Font);

				g.DrawString("?", thisButton.Font, Brushes.Black, (thisButton.Width - textSize.Width) / 2, (thisButton.Height - textSize.Height) / 2);
			};

			result.Click += (sender, args) =>
			{
				// A new tooltip form is created on every click, and the filter registered next
				// dismisses it.
				var tooltip = new SchemaTypesTooltipForm(ServiceProvider, CommonResources.JsonSchemaHelpMessage, (Control)sender)
				{
					Owner = GetOwnerForm()
				};
				Application.AddMessageFilter(new MouseDownFilter(tooltip));

				tooltip.ShowWithoutFocus();
			};

			return result;
		}

		private TableLayoutPanel GetHelpPanel()
		{
			return new TableLayoutPanel
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				ColumnCount = 2,
				ColumnStyles =
				{
					new ColumnStyle(),
					new ColumnStyle(),
				},
				Dock = DockStyle.Top,
				RowCount = 1,
				RowStyles =
				{
					new RowStyle(SizeType.Percent, 50F),
				},
			};
		}

		/// <summary>
		/// Application-wide filter that never consumes messages, because it returns false. It only
		/// watches left-button presses in client and non-client areas, and it unregisters itself
		/// once it closes the form or finds it disposed.
		/// </summary>
		private class MouseDownFilter : IMessageFilter
		{
			private readonly Form _form;
			// ReSharper disable InconsistentNaming
			private int WM_LBUTTONDOWN = 513;
			private int WM_NCLBUTTONDOWN = 161;
			// ReSharper restore InconsistentNaming

			public MouseDownFilter(Form form)
			{
				_form = form;
			}

			public bool PreFilterMessage(ref Message m)
			{
				if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_NCLBUTTONDOWN)
				{
					TryCloseFormAndRemove(m.HWnd);
				}

				return false;
			}

			private void TryCloseFormAndRemove(IntPtr hwnd)
			{
				if (_form.IsDisposed)
				{
					Application.RemoveMessageFilter(this);
					return;
				}

				// The press target is compared with the form's handle and with the handles of its
				// direct child controls. A match leaves the form open; any other target removes
				// the filter and closes the form.
				if (_form.Handle != hwnd && _form.Controls.OfType<Control>().All(c => c.Handle != hwnd))
				{
					Application.RemoveMessageFilter(this);
					_form.Close();
				}
			}
		}

		/// <summary>
		/// Combines the type and controls.
		/// </summary>
		public class Option
		{
			public readonly string Title;
			/// <summary>
			/// The switcher factory invokes this each time it needs this option's control, so every
			/// call should return a new control.
			/// </summary>
			public readonly Func<Control> Control;

			public Option(string title, Func<Control> control)
			{
				Title = title;
				Control = control;
			}
		}
	}
}
