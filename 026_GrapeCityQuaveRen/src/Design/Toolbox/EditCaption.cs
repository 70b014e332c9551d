/*
 * A multiline text box, hidden until needed, that edits the caption of either a group or a tool in
 * place. The caller picks the target with Group or Tool, each of which clears the other, and then
 * calls ShowEdit. ShowEdit lays the box over the target, copies its text and font, focuses it and
 * captures the mouse. The edit is written back and the box hides when Return is pressed, focus is
 * lost, or the mouse is pressed outside the box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal class EditCaption : TextBox
	{
		#region Fields
		private Group m_group;
		private Tool m_tool;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Methods
		public EditCaption(Control controlParent)
		{
			InitializeComponent();
			Visible = false;
			Parent = controlParent;
		}

		/// <summary>
		/// Setting a tool clears any group, so only one target is edited at a time.
		/// </summary>
		internal void Tool( Tool tool )
		{
			m_tool = tool;
			m_group = null;
		}
		internal void Group( Group group )
		{
			m_group = group;
			m_tool = null;
		}
		#endregion

		#region Dispose/ Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoSize = false;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Multiline = true;
		}
		#endregion

		#endregion

		#region Events
		protected override void OnLostFocus(EventArgs e)
		{
			// Capture is released and the box hidden before the text is written back; the target
			// is updated only when the text differs, so an unchanged caption never reaches its
			// setter.
			Capture = false;
			Hide();
			Parent.Focus();
			if (m_group!=null )
			{
				if (Text != m_group.Text)
					m_group.Text = Text;
			}
			else if (m_tool!=null && Text != m_tool.Text)
				m_tool.Text = Text;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				Capture = false;
				Hide();
				Parent.Focus();
				if (m_group!=null )
				{
					if (Text != m_group.Text)
						m_group.Text = Text;
				}
				else if (m_tool!=null && Text != m_tool.Text)
					m_tool.Text = Text;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// The mouse is captured again when the pointer leaves, so a click elsewhere still
			// arrives here and ends the edit.
			if (Visible && !Capture)
				Capture=true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Under capture, a press outside the client area commits the text just as Return does.
			if (!ClientRectangle.Contains(e.X, e.Y))
			{
				Capture = false;
				Hide();
				Parent.Focus();
				if (m_group!=null )
				{
					if (Text != m_group.Text)
						m_group.Text = Text;
				}
				else if (m_tool!=null && Text != m_tool.Text)
					m_tool.Text = Text;
			}
		}
		#endregion

		#region public methods
		internal void ShowEdit()
		{
			if( m_group!=null )
			{
				Bounds = Rectangle.Round(m_group.Bounds);
				Text = m_group.Text;
				Font = m_group.Font;
			}
			else if ( m_tool!=null )
			{
				// A tool is edited over its text area only, while a group is edited over its whole
				// bounds.
				Bounds = Rectangle.Round(m_tool.TextBounds);
				Text = m_tool.Text;
				Font = m_tool.Font;
			}
			Show();
			Focus();
			// Capture is taken after Show and Focus so that outside clicks are routed to this box.
			Capture=true;
		}
		#endregion
	}
}
