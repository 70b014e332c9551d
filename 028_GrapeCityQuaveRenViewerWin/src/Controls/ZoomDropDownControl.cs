/*
 * Builds a white drop-down panel with one flat, left-aligned button per label, stacked top to
 * bottom. Button sizes and row spacing are scaled to the current DPI. A click on any button is
 * passed to ButtonClicked with the button itself as sender. The event's add and remove accessors
 * update the handler field with a compare-exchange retry loop, so concurrent subscriptions do not
 * overwrite each other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Views;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class ZoomDropDownControl : UserControl
	{
		private System.EventHandler _buttonClicked;
		public event EventHandler ButtonClicked
		{
			add
			{
				System.EventHandler eventHandler = _buttonClicked;
				System.EventHandler eventHandler2;
				// Combines the new handler with a snapshot of the field and stores the result only
				// if the field still equals that snapshot; otherwise it retries with the newer
				// value.
				do
				{
					eventHandler2 = eventHandler;
					System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<System.EventHandler>(ref _buttonClicked, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				System.EventHandler eventHandler = _buttonClicked;
				System.EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<System.EventHandler>(ref _buttonClicked, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}
		public ZoomDropDownControl(string[] buttonLabels)
		{
			InitializeComponent();
			// Row pitch is 23 times the height scaling factor, rounded; for example, a factor of
			// 1.25 gives 28.75, which rounds to 29.
			var lineWidth = (int)System.Math.Round(23 * u.ScalingFactor.Height);

			// Top coordinate
			int top = 0;

			foreach (var label in buttonLabels)
			{
				Button button = new Button { Text = label };
				button.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				button.FlatAppearance.BorderColor = Color.White;
				button.FlatAppearance.BorderSize = 0;
				button.FlatStyle = FlatStyle.Flat;
				// Each button sits at the running offset, which advances by the row pitch after it
				// is added.
				button.Location = new System.Drawing.Point(0, top);
				button.Name = label;
				button.Size = u.ScaleToCurrentDpi(new System.Drawing.Size(137, 23));
				button.TabIndex = 0;
				button.FlatAppearance.MouseOverBackColor = ModernColors.Secondary;
				button.UseVisualStyleBackColor = true;
				button.TextAlign = ContentAlignment.MiddleLeft;
				Controls.Add(button);
				//сlick handler
				button.Click += (x, y) => _buttonClicked(x, y);
				top += lineWidth;
			}

			
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in this class, so this branch runs only if something
			// else fills it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			base.Margin = new System.Windows.Forms.Padding(0);
			base.Name = "ZoomDropDownControl";
			base.Size = new System.Drawing.Size(137, 230);
			base.ResumeLayout(false);
		}
	}
}
