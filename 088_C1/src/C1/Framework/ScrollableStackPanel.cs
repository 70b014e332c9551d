/*
 * A stack panel holding a "prev" repeat button, a ScrollablePanel and a "next" repeat button as
 * children 0, 1 and 2. Button clicks shift the content along the stack's orientation by
 * ScrollStep. Layout reruns the base layout several times: with ForceScrollButtons off, the panel
 * shrinks for each button that becomes needed. A button is enabled only when scrolling in its
 * direction is possible. The scroll position is captured at the start of Layout and restored
 * afterwards, and the repeat-timing properties forward to both buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	internal class ScrollableStackPanel : StackPanel
	{
		/// <summary>
		/// One style shared by all instances, built once in the static constructor; its Pressed
		/// state has a darker background.
		/// </summary>
		private static Style _buttonStyle;
		private int _step = 5;
		/// <summary>
		/// Defaults to true: both buttons are always shown (disabled when unusable) and the panel
		/// is never shrunk for them.
		/// </summary>
		private bool _forceButtons = true;

		static ScrollableStackPanel()
		{
			var s = new Style();
			s.Border = new Thickness(1);
			s.Corners = new Corners(5);
			s.HorizontalAlignment = s.VerticalAlignment = Alignment.Center;
			s.BackColor = SystemColors.Control;
			s.Pressed = s.Clone();
			s.Pressed.BackColor = SystemColors.ControlDark;

			_buttonStyle = s;
		}
		public ScrollableStackPanel(Style style)
			: base(style)
		{
			var button1 = new RepeatButtonElement(_buttonStyle, "prev");
			var panel = new ScrollablePanel();
			var button2 = new RepeatButtonElement(_buttonStyle, "next");

			Children.Add(button1);
			Children.Add(panel);
			Children.Add(button2);

			// configure buttons
			foreach (var e in this.Children)
			{
				var button = e as RepeatButtonElement;
				if (button != null)
				{
					button.Focusable = true;
					button.ShowFocusRectangle = false;
					button.Click += OnButtonClick;
				}
			}
		}
		public ScrollableStackPanel()
			: this(null)
		{
		}
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				var sb1 = ButtonPrevious;
				var sb2 = ButtonNext;
				var sp = ScrollablePanel;
				var pos = sp.ScrollPosition;

				// clip to content to see at what point the buttons appear
				base.Layout(g);

				// Buttons start disabled, and visible only when forced; the checks below enable
				// the ones that are needed.
				sb1.Visible = sb2.Visible = ForceScrollButtons;	// in case they clear the space reserved
				sb1.Enabled = sb2.Enabled = false;
				if (Orientation == Orientation.Vertical)
				{
					// get content size
					sp.Height = ContentBounds.Height;
					// The panel first takes the full content height, so overflow is measured
					// before any button takes space.
					base.Layout(g);

					// show buttons if needed
					if (pos.Y != 0)
					{
						// A non-zero position means the content is scrolled away from its start,
						// so "prev" can scroll back.
						sb1.Enabled = sb1.Visible = true;
						if (!ForceScrollButtons)
						{
							sp.Height -= sb1.Height;
							base.Layout(g);
						}
					}
					// A button is enabled only when scrolling that way is possible. The check
					// is skipped when no ContentElement is set.
					if (ContentElement != null && pos.Y > sp.Height - ContentElement.Height)
					{
						// Content continues past the end when pos.Y exceeds panel height minus
						// content height; e.g. panel 100, content 250, pos -40 > -150.
						sb2.Enabled = sb2.Visible = true;
						if (!ForceScrollButtons)
						{
							sp.Height -= sb2.Height;
							base.Layout(g);
						}
					}
				}
				else
				{
					// get content size
					sp.Width = ContentBounds.Width;
					base.Layout(g);

					// show buttons if needed
					if (pos.X != 0)
					{
						sb1.Enabled = sb1.Visible = true;
						if (!ForceScrollButtons)
						{
							sp.Width -= sb1.Width;
							base.Layout(g);
						}
					}
					if (ContentElement != null && pos.X > sp.Width - ContentElement.Width)
					{
						sb2.Enabled = sb2.Visible = true;
						if (!ForceScrollButtons)
						{
							sp.Width -= sb2.Width;
							base.Layout(g);
						}
					}
				}

				// reset scroll position
				sp.ScrollPosition = pos;
				// Restoring the captured position re-clamps it against the final panel size before
				// the last layout.
				sp.Layout(g);

				SetDirty(false);
			}
		}

		/// <summary>Scrolls one step up or down.</summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			var p = ScrollPosition;
			// "prev" adds the step toward zero and "next" subtracts it; e.g. step 5 and pos -20
			// give -15 or -25, and ScrollablePanel clamps the result.
			int dir = sender == ButtonPrevious ? ScrollStep : -ScrollStep;
			if (Orientation == Orientation.Vertical)
			{
				p.Offset(0, dir);
			}
			else
			{
				p.Offset(dir, 0);
			}
			ScrollPosition = p;
		}

		#region Properties
		public Point ScrollPosition
		{
			get { return ScrollablePanel.ScrollPosition; }
			set
			{
				ScrollablePanel.ScrollPosition = value;
				// Marks this panel dirty as well, so the buttons' enabled state is recalculated
				// for the new position.
				SetDirty();
			}
		}
		public int ScrollStep
		{
			get { return _step; }
			set { _step = value; }
		}
		public int ScrollDelay
		{
			// Timing getters read from "prev" only; setters write both buttons.
			get { return ButtonPrevious.Delay; }
			set { ButtonPrevious.Delay = ButtonNext.Delay = value; }
		}
		public int ScrollDelayHover
		{
			get { return ButtonPrevious.HoverDelay; }
			set { ButtonPrevious.HoverDelay = ButtonNext.HoverDelay = value; }
		}
		public int ScrollInterval
		{
			get { return ButtonPrevious.Interval; }
			set { ButtonPrevious.Interval = ButtonNext.Interval = value; }
		}
		public bool ForceScrollButtons
		{
			get { return _forceButtons; }
			set
			{
				if (value != _forceButtons)
				{
					_forceButtons = value;
					SetDirty();
				}
			}
		}
		public RepeatButtonElement ButtonPrevious
		{
			get { return Children[0] as RepeatButtonElement; }
		}
		public RepeatButtonElement ButtonNext
		{
			get { return Children[2] as RepeatButtonElement; }
		}
		public ScrollablePanel ScrollablePanel
		{
			get { return Children[1] as ScrollablePanel; }
		}
		public Element ContentElement
		{
			get { return ScrollablePanel.ContentElement; }
			set { ScrollablePanel.ContentElement = value; }
		}
		public int ButtonSize
		{
			get
			{
				var button = ButtonPrevious;
				// The size is the button's extent along the stack direction: height when vertical,
				// width otherwise.
				return Orientation != Orientation.Vertical ? button.Width : button.Height;
			}
			set
			{
				if (Orientation == Orientation.Vertical)
				{
					ButtonPrevious.Height = ButtonNext.Height = value;
				}
				else
				{
					ButtonPrevious.Width = ButtonNext.Width = value;
				}
			}
		}
		#endregion
	}
}
