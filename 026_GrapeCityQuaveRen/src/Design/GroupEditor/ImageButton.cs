using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.GroupEditor
{
	/// <summary>
	/// A PictureBox whose background switches between three colours on hover and press, with the
	/// image drawn over it.
	/// </summary>
	internal sealed class ImageButton : PictureBox
	{
		/// <summary>
		/// An unset colour is Color.Empty, which makes BackColor fall back to the parent's.
		/// </summary>
		public Color MainColor { get; set; }

		public Color MainHoverColor { get; set; }

		public Color MainClickColor { get; set; }

		public ImageButton()
		{
			InitializeComponent();
			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;
			MouseDown += OnMouseDown;
			MouseUp += OnMouseUp;
			DoubleBuffered = true;
		}

		void OnMouseDown(object sender, MouseEventArgs mouseEventArgs)
		{
			BackColor = MainClickColor;
		}

		void OnMouseUp(object sender, MouseEventArgs mouseEventArgs)
		{
			// Releasing returns to MainColor even while the pointer is still over the button; the
			// hover colour comes back only on the next MouseEnter.
			BackColor = MainColor;
		}

		void OnMouseEnter(object sender, System.EventArgs eventArgs)
		{
			BackColor = MainHoverColor;
		}

		void OnMouseLeave(object sender, System.EventArgs eventArgs)
		{
			BackColor = MainColor;
		}

		#region Designer

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
