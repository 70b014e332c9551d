using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	/// <summary>
	/// A modal wait box: once shown it runs its work off the UI thread (the work marshals its own
	/// control updates) and closes when the work ends. A failure of the work is raised on the UI
	/// thread after the box has closed.
	/// </summary>
	internal sealed class WaitForm : Form
	{
		private readonly Action _work;
		private readonly PictureBox _icon;

		public WaitForm(Action work)
		{
			_work = work ?? throw new ArgumentNullException(nameof(work));
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(260, 56);
			_icon = new PictureBox { Image = SystemIcons.Information.ToBitmap(), SizeMode = PictureBoxSizeMode.CenterImage, Location = new Point(8, 12), Size = new Size(32, 32) };
			var progress = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(48, 18), Size = new Size(200, 20) };
			Controls.Add(_icon);
			Controls.Add(progress);
		}

		public void SetVisibleIcon(bool visible)
		{
			_icon.Visible = visible;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			Task.Run(_work).ContinueWith(task => BeginInvoke((MethodInvoker)(() =>
			{
				Close();
				if (task.Exception != null)
					throw task.Exception.GetBaseException();
			})));
		}
	}
}
