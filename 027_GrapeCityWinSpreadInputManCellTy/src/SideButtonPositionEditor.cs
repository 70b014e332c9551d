namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using GrapeCity.Win.Spread.InputMan.CellType;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
	using System.Windows.Forms.VisualStyles;

	/// <summary>
	/// Describes the class that provides a type editor for editing ButtonPosition objects.
	/// </summary>
	internal class SideButtonPositionEditor : UITypeEditor {

		#region カスタムコントロール

		/// <summary>
		/// Represents the UI for the data editor.
		/// </summary>
		class SideButtonPositionEditorUI : UserControl {
			#region private fields.

			private const int WM_SETFOCUS = 0x0007;

			private IWindowsFormsEditorService _editorService = null;
			private object _buttonPosition = ButtonPosition.Right;

			private SideButtonPositionCheckBox ckbRightInside;
			private SideButtonPositionCheckBox ckbLeftInside;
			private SideButtonPositionCheckBox ckbLeftOutside;
			private SideButtonPositionCheckBox ckbRightOutside;
			private ToolTip toolTip1;
			private System.ComponentModel.IContainer components;
			#endregion

			#region constructor functions.

			/// <summary>
			/// Constructs a new instance of the SideButtonPositionEditorUI class.
			/// </summary>
			public SideButtonPositionEditorUI() {
				InitializeComponent();
			}
			#endregion


			#region override function

			/// <summary>
			/// Raises the Paint event.
			/// </summary>
			/// <param name="e">Provides data for the Paint event.</param>
			protected override void OnPaint(PaintEventArgs e) {
				base.OnPaint(e);
				this.DrawBorder(e.Graphics);
			}

			/// <summary>
			/// Override the WndProc function.
			/// </summary>
			/// <param name="m">The Windows Message to process.</param>
			protected override void WndProc(ref Message m) {
				// Moves focus to the checked button whenever this control itself gets focus, so
				// keyboard focus starts on the current position.
				if(m.Msg == WM_SETFOCUS) {
					this.InitCheckButtonFocus();
				}
				base.WndProc(ref m);
			}

			/// <summary>
			/// Processes a dialog key.
			/// </summary>
			/// <param name="keyData">One of the Keys values that represents the key to process.</param>
			/// <returns>True if the key was processed by the control; otherwise, false.</returns>
			protected override bool ProcessDialogKey(Keys keyData) {
				// Enter acts like a click on the focused position button, which picks that
				// position and closes the drop-down.
				if(keyData == Keys.Enter) {
					CheckBox checkButton = null;
					if(this.ckbLeftOutside.Focused) {
						checkButton = this.ckbLeftOutside;
					} else if(this.ckbLeftInside.Focused) {
						checkButton = this.ckbLeftInside;
					} else if(this.ckbRightInside.Focused) {
						checkButton = this.ckbRightInside;
					} else if(this.ckbRightOutside.Focused) {
						checkButton = this.ckbRightOutside;
					}

					if(checkButton != null) {
						this.InvokeOnClick(checkButton, EventArgs.Empty);
						return true;
					}
				}

				return base.ProcessDialogKey(keyData);
			}
			#endregion

			#region coding for designer

			private void InitializeComponent() {
				this.components = new System.ComponentModel.Container();
				this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
				this.ckbLeftInside = new SideButtonPositionCheckBox();
				this.ckbRightInside = new SideButtonPositionCheckBox();
				this.ckbLeftOutside = new SideButtonPositionCheckBox();
				this.ckbRightOutside = new SideButtonPositionCheckBox();
				this.SuspendLayout();
				// 
				// ckbLeftInside
				// 
				this.ckbLeftInside.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)));
				this.ckbLeftInside.Appearance = System.Windows.Forms.Appearance.Button;
				this.ckbLeftInside.Location = new System.Drawing.Point(24, 4);
				this.ckbLeftInside.Name = "ckbLeftInside";
				this.ckbLeftInside.RightToLeft = RightToLeft.Yes;
				this.ckbLeftInside.Size = new System.Drawing.Size(20, 32);
				this.ckbLeftInside.TabIndex = 1;
				this.toolTip1.SetToolTip(this.ckbLeftInside, "LeftInSide");
				this.ckbLeftInside.UseVisualStyleBackColor = true;
				this.ckbLeftInside.Click += new System.EventHandler(this.OnClick);
				// 
				// ckbRightInside
				// 
				this.ckbRightInside.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.ckbRightInside.Appearance = System.Windows.Forms.Appearance.Button;
				this.ckbRightInside.Location = new System.Drawing.Point(116, 4);
				this.ckbRightInside.Name = "ckbRightInside";
				this.ckbRightInside.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				this.ckbRightInside.Size = new System.Drawing.Size(20, 32);
				this.ckbRightInside.TabIndex = 2;
				this.toolTip1.SetToolTip(this.ckbRightInside, "RightInSide");
				this.ckbRightInside.UseVisualStyleBackColor = true;
				this.ckbRightInside.Click += new System.EventHandler(this.OnClick);
				// 
				// ckbLeftOutside
				// 
				this.ckbLeftOutside.Appearance = System.Windows.Forms.Appearance.Button;
				this.ckbLeftOutside.Dock = System.Windows.Forms.DockStyle.Left;
				this.ckbLeftOutside.Location = new System.Drawing.Point(2, 2);
				this.ckbLeftOutside.Name = "ckbLeftOutside";
				this.ckbLeftOutside.Padding = new System.Windows.Forms.Padding(5);
				this.ckbLeftOutside.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				this.ckbLeftOutside.Size = new System.Drawing.Size(20, 36);
				this.ckbLeftOutside.TabIndex = 0;
				this.toolTip1.SetToolTip(this.ckbLeftOutside, "LeftOutSide");
				this.ckbLeftOutside.UseVisualStyleBackColor = true;
				this.ckbLeftOutside.Click += new System.EventHandler(this.OnClick);
				// 
				// ckbRightOutside
				// 
				this.ckbRightOutside.Appearance = System.Windows.Forms.Appearance.Button;
				this.ckbRightOutside.Dock = System.Windows.Forms.DockStyle.Right;
				this.ckbRightOutside.Location = new System.Drawing.Point(138, 2);
				this.ckbRightOutside.Name = "ckbRightOutside";
				this.ckbRightOutside.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				this.ckbRightOutside.Size = new System.Drawing.Size(20, 36);
				this.ckbRightOutside.TabIndex = 3;
				this.toolTip1.SetToolTip(this.ckbRightOutside, "RightOutSide");
				this.ckbRightOutside.UseVisualStyleBackColor = true;
				this.ckbRightOutside.Click += new System.EventHandler(this.OnClick);
				// 
				// SideButtonPositionEditorUI
				// 
				this.BackColor = System.Drawing.SystemColors.Control;
				this.Controls.Add(this.ckbLeftInside);
				this.Controls.Add(this.ckbRightInside);
				this.Controls.Add(this.ckbLeftOutside);
				this.Controls.Add(this.ckbRightOutside);
				this.Name = "SideButtonPositionEditorUI";
				this.Padding = new System.Windows.Forms.Padding(2);
				this.Size = new System.Drawing.Size(160, 40);
				this.ResumeLayout(false);

			}
			#endregion

			#region method

			/// <summary>
			/// Initialize checkButton focus.
			/// </summary>
			private void InitCheckButtonFocus() {
				if(this.ckbLeftOutside.Checked) {
					this.ActiveControl = this.ckbLeftOutside;
				} else if(this.ckbLeftInside.Checked) {
					this.ActiveControl = this.ckbLeftInside;
				} else if(this.ckbRightInside.Checked) {
					this.ActiveControl = this.ckbRightInside;
				} else if(this.ckbRightOutside.Checked) {
					this.ActiveControl = this.ckbRightOutside;
				}
			}

			/// <summary>
			/// Initialize value.
			/// </summary>
			private void InitValue() {
				this.ckbLeftOutside.Checked = false;
				this.ckbLeftInside.Checked = false;
				this.ckbRightInside.Checked = false;
				this.ckbRightOutside.Checked = false;
				// A null value leaves all four buttons unchecked. A value outside the four cases
				// is treated the same way.
				if(this.Value != null) {
					switch((ButtonPosition)this.Value) {
						case ButtonPosition.Left:
							this.ckbLeftInside.Checked = true;
							break;
						case ButtonPosition.LeftOutside:
							this.ckbLeftOutside.Checked = true;
							break;
						case ButtonPosition.Right:
							this.ckbRightInside.Checked = true;
							break;
						case ButtonPosition.RightOutside:
							this.ckbRightOutside.Checked = true;
							break;
					}
				}
				this.InitCheckButtonFocus();
			}


			/// <summary>
			/// Draw the border.
			/// </summary>
			/// <param name="g">Graphics.</param>
			private void DrawBorder(Graphics g) {
				// The 22-pixel outer margin leaves room for the outside buttons, so the border
				// frames only the two inside buttons. For example, a width of 160 gives a
				// rectangle 116 wide starting at x = 22.
				int outterMargin = 22;
				int innerMargin = 2;
				int width = this.Width - 2 * outterMargin;
				int height = this.Height - 2 * innerMargin;
				Rectangle rect = new Rectangle(outterMargin, innerMargin, width, height);

				// draw the default part.
				if(VisualStyleRenderer.IsSupported) {
					// draw by the default visual style theme.
					BorderRender renderer = new BorderRender(new SystemTheme(),
						ComponentState.Focused);
					// The version flag passed to the renderer is true on Windows versions 6 and
					// later.
					renderer.Draw(g, rect, System.Environment.OSVersion.Version.Major >= 6);
				} else {
					 // draw by classic visual style theme.
					BorderRender renderer = new BorderRender(new ClassicTheme(),
						ComponentState.Normal);
					renderer.Draw(g, rect, false);
				}
			}

			/// <summary>
			/// 設定値取得
			/// </summary>
			/// <param name="btn">ボタン </param>
			/// <returns>設定値</returns>
			private ButtonPosition GetButtonPosition(CheckBox btn) {
				if(ckbLeftOutside == btn) return ButtonPosition.LeftOutside;
				if(ckbLeftInside == btn) return ButtonPosition.Left;
				if(ckbRightInside == btn) return ButtonPosition.Right;
				if(ckbRightOutside == btn) return ButtonPosition.RightOutside;
				// Any other sender falls back to Right, which is also the default position.
				return ButtonPosition.Right;
			}
			#endregion

			#region control events

			/// <summary>
			/// Events for buttons.
			/// </summary>
			/// <param name="sender">Sender.</param>
			/// <param name="e">Event args.</param>
			private void OnClick(object sender, EventArgs e) {
				Value = GetButtonPosition((CheckBox)sender);
				this.EndEdit();
			}
			#endregion

			#region private function

			/// <summary>
			/// End edit.
			/// </summary>
			private void EndEdit() {
				if(_editorService != null) {
					_editorService.CloseDropDown();
				}
			}
			#endregion

			#region public properties

			/// <summary>
			/// Gets or Sets the editor value in this dropdown editor.
			/// </summary>
			public object Value {
				get {
					return this._buttonPosition;
				}
				set {
					this._buttonPosition = value;
				}
			}
			#endregion

			#region start end function

			/// <summary>
			/// Start editing.
			/// </summary>
			/// <param name="context">The context of the editing control.</param>
			/// <param name="editorService">Provides editing services.</param>
			/// <param name="value">The object to edit.</param>
			public void Start(ITypeDescriptorContext context, IWindowsFormsEditorService editorService, object value) {
				this._editorService = editorService;
				this.Value = value;
				this.InitValue();
			}

			/// <summary>
			/// End editing.
			/// </summary>
			public void End() {
				// Drops the service reference once the drop-down closes, so a late click cannot
				// close a drop-down that is no longer open.
				_editorService = null;
			}
			#endregion
		}

		/// <summary>
		/// Represents the CheckBoox that show the focus cues.
		/// </summary>
		class SideButtonPositionCheckBox : CheckBox {
			/// <summary>
			/// Always draws the focus rectangle, even when Windows would hide focus cues after a
			/// mouse action.
			/// </summary>
			protected override bool ShowFocusCues {
				get { return true; }
			}
		}

		#endregion

		#region private fields
		SideButtonPositionEditorUI _sideButtonPositionUI;

		#endregion

		#region UITypeEditor

		/// <summary>
		/// Edits the specified object value using the editor style provided by the GetEditStyle method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if(provider != null) {
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if(editorService == null) {
					return value;
				}
				// One UI instance is kept and reused for every edit. Start resets its state each
				// time.
				if(_sideButtonPositionUI == null) {
					_sideButtonPositionUI = new SideButtonPositionEditorUI();
				}

				_sideButtonPositionUI.Start(context, editorService, value);
				// This call blocks until the drop-down closes, so Value read afterwards is either
				// the clicked position or the original value if nothing was clicked.
				editorService.DropDownControl(_sideButtonPositionUI);

				value = _sideButtonPositionUI.Value;
				_sideButtonPositionUI.End();
			}
			return value;
		}

		/// <summary>
		/// Gets the editor style used by the EditValue(IServiceProvider, Object) method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <returns>A <see cref="T:System.Drawing.Design.UITypeEditorEditStyle" /> value that indicates the style of editor used by EditValue(IServiceProvider, Object). If the UITypeEditor does not support this method, then GetEditStyle will return None.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.DropDown;
		}
		#endregion
	}
}
