/*
 * Zoom control made of a track bar, minus and plus buttons and a percentage label. The track bar
 * works on a logarithmic scale, so equal steps multiply the zoom by the same factor. Public values
 * are percents: LinToLog turns them into track positions, and RoundedLogToLin turns positions back
 * into percents snapped to multiples of ten. TrackBarValueChanged updates the label, and it raises
 * ValueChanged only when the Value setter's flag is not set. GetElements lists the parts a theme
 * can recolor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class ZoomSlider : UserControl, IColorableControl
	{
		/// <summary>
		/// Track position is 10 * log10(percent): 100% maps to 20, 50% to about 16.99 and 400% to
		/// about 26.02, so a change of 1 in position scales the zoom by about 1.26.
		/// </summary>
		private const float LogBase = 10f;
		private const float LogScale = 10f;
		private const int LinGrain = 10;
		
		private System.ComponentModel.IContainer components;
		private CustomTrackBar trackBar;
		private FlatButton minusButton;
		private FlatButton plusButton;
		private PermanentlyEnabledLabel valueLabel;

		private bool _settingValue = false;
		private bool _firstPaint = true;

		public ZoomSlider()
		{
			InitializeComponent();
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			yield return new ColorableElement
			{
				ControlType = ControlType.TrackBar,
				ElementType = ElementType.Background,
				ApplyColor = color => trackBar.TrackerColor = trackBar.TrackerGradientColor = color
			};
			yield return new ColorableElement
			{
				ControlType = ControlType.TrackBar,
				ElementType = ElementType.Border,
				ApplyColor = color => trackBar.TrackerBorderColor = color
			};
			yield return new ColorableElement
			{
				ControlType = ControlType.TrackBarHover,
				ElementType = ElementType.Background,
				ApplyColor = color => trackBar.TrackerHotColor = trackBar.TrackerHotGradientColor = color
			};
			yield return new ColorableElement
			{
				ControlType = ControlType.TrackBarHover,
				ElementType = ElementType.Border,
				ApplyColor = color => trackBar.TrackerBorderHotColor = color
			};
			yield return new ColorableElement
			{
				ControlType = ControlType.TrackBarLine,
				ElementType = ElementType.Background,
				ApplyColor = color => trackBar.TrackLineColor = color
			};
			yield return new ColorableElement
			{
				ControlType = ControlType.Label,
				ElementType = ElementType.Text,
				ApplyColor = color => valueLabel.ForeColor = color
			};
		}
		public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();
		public Action<IColorableControl> ReApplyColors { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_firstPaint)
			{
				_firstPaint = false;
				minusButton.Image = GrapeCity.QuaveRen.Design.Resources.CommonResources.Minus;
				minusButton.ToolTipText = GrapeCity.QuaveRen.Design.Resources.CommonResources.ZoomOut;
				plusButton.Image = GrapeCity.QuaveRen.Design.Resources.CommonResources.Plus;
				plusButton.ToolTipText = GrapeCity.QuaveRen.Design.Resources.CommonResources.ZoomIn;
				trackBar.ToolTipText = GrapeCity.QuaveRen.Design.Resources.CommonResources.Zoom;
			}
			base.OnPaint(e);
		}

		public event EventHandler ValueChanged;

		public float Value
		{
			// Reads are rounded to the nearest 10%, so a value set as 123 reads back as 120.
			get { return RoundedLogToLin(trackBar.Value); }
			set
			{
				_settingValue = true;
				trackBar.Value = LinToLog(value);
				_settingValue = false;
			}
		}

		public float MinValue
		{
			get { return RoundedLogToLin(trackBar.Minimum); }
			// The percent must be positive: zero becomes negative infinity under the log, and a
			// negative value becomes NaN.
			set { trackBar.Minimum = LinToLog(value); }
		}

		public float MaxValue
		{
			get { return RoundedLogToLin(trackBar.Maximum); }
			set { trackBar.Maximum = LinToLog(value); }
		}

		public float DefaultValue
		{
			get { return RoundedLogToLin(trackBar.DefaultValue); }
			set { trackBar.DefaultValue = LinToLog(value); }
		}
		
		private void MinusButtonClick(object sender, EventArgs e)
		{
			// Steps one SmallChange in log units and clamps at the limit, so repeated clicks stop
			// at the minimum instead of passing it.
			trackBar.Value = Math.Max(trackBar.Value - trackBar.SmallChange, trackBar.Minimum);
		}

		private void PlusButtonClick(object sender, EventArgs e)
		{
			trackBar.Value = Math.Min(trackBar.Value + trackBar.SmallChange, trackBar.Maximum);
		}

		private void TrackBarValueChanged(object sender, float value)
		{
			// A programmatic set shows the exact percent rounded to a whole number, while any
			// other change shows the value snapped to 10%.
			valueLabel.Text = _settingValue ?
				Math.Round(LogToLin(value)) + "%" :
				Math.Round((decimal)RoundedLogToLin(value)) + "%";

			if (!_settingValue && (ValueChanged != null))
				ValueChanged(this, new EventArgs());
		}

		private static float LinToLog(float value)
		{
			return (float)(LogScale * Math.Log(value, LogBase));
		}

		private static float LogToLin(float value)
		{
			return (float)Math.Pow(LogBase, value / LogScale);
		}

		private static int RoundedLogToLin(float value)
		{
			// Position 21 gives 10^2.1, about 125.9; divided by 10 that is 12.59, which rounds to
			// 13 and multiplies back to 130. Math.Round rounds exact halves to the even number.
			return (int)Math.Round(Math.Pow(LogBase, value / LogScale) / LinGrain) * LinGrain;
		}

		[ToolboxItem(false)]
		private class PermanentlyEnabledLabel : Label
		{
			/// <summary>
			/// Draws the text in ForeColor even while the label is disabled, so the percentage does
			/// not look greyed out.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				if (Enabled)
					base.OnPaint(e);
				else
				{
					using (var enabledBrush = new SolidBrush(this.ForeColor))
						e.Graphics.DrawString(Text, Font, enabledBrush, ClientRectangle);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// Detaches the three handlers attached in InitializeComponent.
			if (disposing)
			{
				plusButton.Click -= PlusButtonClick;
				minusButton.Click -= MinusButtonClick;
				trackBar.ValueChanged -= TrackBarValueChanged;
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomSlider));
		    this.valueLabel = new GrapeCity.QuaveRen.Design.Controls.ZoomSlider.PermanentlyEnabledLabel();
		    this.plusButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
		    this.minusButton = new GrapeCity.QuaveRen.Design.Controls.FlatButton();
		    this.trackBar = new GrapeCity.QuaveRen.Design.Controls.CustomTrackBar();
		    this.SuspendLayout();
		    // 
		    // valueLabel
		    // 
		    resources.ApplyResources(this.valueLabel, "valueLabel");
		    this.valueLabel.Name = "valueLabel";
		    // 
		    // plusButton
		    // 
		    this.plusButton.BorderColor = System.Drawing.SystemColors.ControlDark;
		    this.plusButton.CheckBoxBehavior = false;
		    this.plusButton.Checked = false;
		    this.plusButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
		    this.plusButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(189)))), ((int)(((byte)(210)))));
		    this.plusButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(189)))), ((int)(((byte)(210)))));
		    resources.ApplyResources(this.plusButton, "plusButton");
		    this.plusButton.LongClickInterval = 100;
		    this.plusButton.Name = "plusButton";
		    this.plusButton.NormalEndColor = System.Drawing.Color.Silver;
		    this.plusButton.NormalStartColor = System.Drawing.SystemColors.Control;
		    this.plusButton.RoundStyle = true;
		    this.plusButton.Click += new System.EventHandler(this.PlusButtonClick);
		    // 
		    // minusButton
		    // 
		    this.minusButton.BorderColor = System.Drawing.SystemColors.ControlDark;
		    this.minusButton.CheckBoxBehavior = false;
		    this.minusButton.Checked = false;
		    this.minusButton.CheckedBorderColor = System.Drawing.SystemColors.Highlight;
		    this.minusButton.CheckedEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(189)))), ((int)(((byte)(210)))));
		    this.minusButton.CheckedStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(189)))), ((int)(((byte)(210)))));
		    resources.ApplyResources(this.minusButton, "minusButton");
		    this.minusButton.LongClickInterval = 100;
		    this.minusButton.Name = "minusButton";
		    this.minusButton.NormalEndColor = System.Drawing.Color.Silver;
		    this.minusButton.NormalStartColor = System.Drawing.SystemColors.Control;
		    this.minusButton.RoundStyle = true;
		    this.minusButton.Click += new System.EventHandler(this.MinusButtonClick);
		    // 
		    // trackBar
		    // 
		    this.trackBar.BackColor = System.Drawing.Color.Transparent;
		    this.trackBar.BorderColor = System.Drawing.SystemColors.ActiveBorder;
		    this.trackBar.DefaultValue = LinToLog(100f);
		    this.trackBar.FocusRectVisible = false;
		    resources.ApplyResources(this.trackBar, "trackBar");
		    this.trackBar.ForeColor = System.Drawing.Color.Transparent;
		    this.trackBar.IndentHeight = 0;
		    this.trackBar.IndentWidth = 0;
		    this.trackBar.LargeChange = 1;
		    this.trackBar.Maximum = LinToLog(400F);
		    this.trackBar.Minimum = LinToLog(50F);
		    this.trackBar.Name = "trackBar";
		    this.trackBar.TickColor = System.Drawing.SystemColors.ControlDark;
		    this.trackBar.TickHeight = 4;
		    this.trackBar.TickStyle = System.Windows.Forms.TickStyle.None;
		    this.trackBar.TrackerBorderColor = System.Drawing.SystemColors.ControlDark;
		    this.trackBar.TrackerBorderHotColor = System.Drawing.Color.SteelBlue;
		    this.trackBar.TrackerColor = System.Drawing.SystemColors.Control;
		    this.trackBar.TrackerGradientColor = System.Drawing.Color.Silver;
		    this.trackBar.TrackerHotColor = System.Drawing.SystemColors.Control;
		    this.trackBar.TrackerHotGradientColor = System.Drawing.SystemColors.GradientActiveCaption;
		    this.trackBar.TrackLineColor = System.Drawing.SystemColors.ControlDarkDark;
		    this.trackBar.TrackLineHeight = 3;
		    this.trackBar.Value = LinToLog(100F);
		    this.trackBar.ValueChanged += new ValueChangedHandler(this.TrackBarValueChanged);
		    // 
		    // ZoomSlider
		    // 
		    resources.ApplyResources(this, "$this");
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.plusButton);
		    this.Controls.Add(this.minusButton);
		    this.Controls.Add(this.valueLabel);
		    this.Controls.Add(this.trackBar);
		    this.Name = "ZoomSlider";
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}
	}
}
