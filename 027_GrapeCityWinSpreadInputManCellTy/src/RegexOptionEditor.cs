/*
 * Provides a design-time drop-down editor for a RegexOptions value, shown as a checkbox list with
 * one row per option. EditValue builds a fresh RegexOptionUI and passes it the current value
 * through Start, which checks the matching rows. It then shows the list and blocks in
 * DropDownControl until the drop-down closes, reads the edited flags back, and calls End. Checking
 * a row ORs its flag into the held value, and unchecking clears it. Checking ECMAScript also
 * disables four other rows and removes their flags, while keeping their check marks so the flags
 * return when ECMAScript is unchecked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan.CellType;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// 正規表現オプションを入力、表示するためのエディター クラスです。
	/// </summary>
	internal class RegexOptionEditor : BaseUIDropEditor
	{
		/// <summary>
		/// エディター スタイルを取得します。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		/// <returns>UITypeEditorEditStyle value</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
			// Tells the property grid to show a drop-down arrow rather than a modal dialog button.
			return UITypeEditorEditStyle.DropDown; 
		}
        /// <summary>
        /// サービスを使用して、指定したオブジェクトの編集値を変更します。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="provider">プロバイダ</param>
        /// <param name="value">オブジェクト</param>
        /// <returns>Object</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			// Without a provider, or when it offers no IWindowsFormsEditorService, the incoming
			// value is returned unchanged.
			if( provider != null ) {
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc == null) {
					return value;
				}
				// 値がない場合
				if (value == null)
                {
                    // A null value is treated as no options, so the cast below cannot fail on
                    // null.
                    value = RegexOptions.None;
                }
                // A new UI is built on every edit, so no check state carries over between edits.
                RegexOptionUI ed = new RegexOptionUI();
                // The setter only refreshes the rows when the value differs from the held one,
                // which starts at None. For a None value, the rows stay as the constructor left
                // them.
                ed.RegexOptions = (RegexOptions)value;
                // Start assigns the same value again, which the setter then skips as unchanged.
                ed.Start(edSvc, (RegexOptions)value); 
				// Blocks until the user closes the drop-down. All edits reach _regexOptions
				// through the ItemCheck handler while it is open.
				edSvc.DropDownControl( ed );
				// The result must be read before End, because End resets the held options to None.
				value = ed.RegexOptions;
				ed.End();
			}
			return value;
		}		
		#region クラスの定義
		/// <summary>
		/// 正規表現オプションを入力、表示するための 
		/// UI、出力クラスを定義しています。
		/// </summary>
        protected class RegexOptionUI : BaseUIDropEditor.ControlUI
        {
			/// <summary>
			/// Rows are added in a fixed order that GetRegexOptionsFromIndex and SetCheckedItems
			/// address by index: 0 Compiled through 8 Singleline.
			/// </summary>
			private GcListBox checkedListBox1;
            /// <summary>
            /// The flags returned to the editor. While ECMAScript is set, this can hold fewer flags
            /// than the rows that show as checked.
            /// </summary>
            private RegexOptions _regexOptions;
            /// <summary>
            /// Held from Start until End clears it.
            /// </summary>
            private System.Windows.Forms.Design.IWindowsFormsEditorService _edSvc;
			#region フォームの作成
			/// <summary>
			/// インスタンスが作成されます。
			/// </summary>
			public RegexOptionUI()
			{
				InitializeComponent();
                // Row text comes from the enum names, and the order must stay in step with the
                // index switch below.
                checkedListBox1.Items.AddRange(new string[]{
                                                                    RegexOptions.Compiled.ToString(),
                                                                    RegexOptions.CultureInvariant.ToString(),
                                                                    RegexOptions.ECMAScript.ToString(),
                                                                    RegexOptions.ExplicitCapture.ToString(),
                                                                    RegexOptions.IgnoreCase.ToString(),
                                                                    RegexOptions.IgnorePatternWhitespace.ToString(),
                                                                    RegexOptions.Multiline.ToString(),
                                                                    RegexOptions.RightToLeft.ToString(),
                                                                    RegexOptions.Singleline.ToString()});
			}				
			/// <summary>
			/// The list fills the drop-down, and its header is hidden so that only checkbox rows
			/// show. Checkboxes are turned on so that ItemCheck drives the edits.
			/// </summary>
			private void InitializeComponent()
			{
                checkedListBox1 = new GcListBox();
                SuspendLayout();
				// 
				// checkedListBox1
				// 
				checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
				checkedListBox1.Location = new System.Drawing.Point(1, -3);
				checkedListBox1.Name = "checkedListBox1";
				checkedListBox1.Size = new System.Drawing.Size(136, 150);
                checkedListBox1.TabIndex = 0;
				checkedListBox1.ListHeaderPane.Visible = false;
                checkedListBox1.ShowCheckBox = true;
                checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(checkedListBox1_ItemCheck);
				// 
				// RegexOptionUI
				// 
				ClientSize = new System.Drawing.Size(136, 150);
                Controls.Add(checkedListBox1);
				Name = "RegexOptionForm";
				ResumeLayout(false);
			} 
			#endregion 

            /// <summary>
            /// e.NewValue is the state after the click, so the flag is added or removed to match
            /// the row's new check mark.
            /// </summary>
            private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
            {
                if (e.NewValue == CheckState.Checked)
                {
                    // オプションをセット
                    _regexOptions |= GetRegexOptionsFromIndex(e.Index);
                }
                else
                {
                    // オプションをクリア
                    _regexOptions &= ~(GetRegexOptionsFromIndex(e.Index));
                }

                // ECMAScriptが指定されたかどうか変更されたら
                if (e.Index == 2)
                {
                    // Row 2 is ECMAScript. Toggling it has to disable or re-enable the dependent
                    // rows and remove or restore their flags.
                    ProcessECMAScriptChecked(e.NewValue == CheckState.Checked);
                }
            }

            /// <summary>
            /// 正規表現オプションを取得、設定します。
            /// </summary>
			public RegexOptions RegexOptions
			{
				get { return _regexOptions; }
				set
				{
					// Skipping an equal value avoids rewriting every row when Start repeats an
					// assignment already made.
					if (_regexOptions != value)
					{
                        _regexOptions = value;

                        // Rewrites the check mark of every row from the new flags, including the
                        // ECMAScript-dependent enabling.
                        SetCheckedItems(value);
					}
				}
			}
			/// <summary>
			/// 開始時の処理
			/// </summary>
			/// <param name="edSvc">サービスプロバイダ</param>
			/// <param name="value">エディット値</param>
            public void Start(IWindowsFormsEditorService edSvc, RegexOptions value)
			{
				// Call before showing the drop-down. It loads the starting value into the rows.
				_edSvc = edSvc;
				RegexOptions = value;
			}
			/// <summary>
			/// 終了時の処理
			/// </summary>
			public override void End()
			{
				// Resets the held state after the edit, so the result must already have been
				// copied out.
				_edSvc = null;
                RegexOptions = RegexOptions.None;
			}

            /// <summary>
            /// RegexOptionsをIndexリストの値から取得します。
            /// </summary>
            /// <param name="index"></param>
            /// <returns>RegexOptions</returns>
            private static RegexOptions GetRegexOptionsFromIndex(int index)
            {
                // An index outside 0 to 8 yields None, which makes both the OR and the AND-NOT in
                // the ItemCheck handler do nothing.
                RegexOptions options = RegexOptions.None;
                switch (index)
                {
                    case 0:
                        options = RegexOptions.Compiled;
                        break;
                    case 1:
                        options = RegexOptions.CultureInvariant;
                        break;
                    case 2:
                        options = RegexOptions.ECMAScript;
                        break;
                    case 3:
                        options = RegexOptions.ExplicitCapture;
                        break;
                    case 4:
                        options = RegexOptions.IgnoreCase;
                        break;
                    case 5:
                        options = RegexOptions.IgnorePatternWhitespace;
                        break;
                    case 6:
                        options = RegexOptions.Multiline;
                        break;
                    case 7:
                        options = RegexOptions.RightToLeft;
                        break;
                    case 8:
                        options = RegexOptions.Singleline;
                        break;
                }
                // For example, index 4 returns IgnoreCase, matching the fifth row added in the
                // constructor.
                return options;
            }

            /// <summary>
            /// チェック状態をRegexOptionsから設定します。
            /// </summary>
            /// <param name="options"></param>
            private void SetCheckedItems(RegexOptions options)
            {
                // Compiled
                if ((options & RegexOptions.Compiled) == RegexOptions.Compiled)
                {
                    // Each row's check mark is set from whether its flag is present, so a row is
                    // unchecked when its flag is absent.
                    checkedListBox1.Items[0].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[0].Checked = false;
                }
                // CultureInvariant
                if ((options & RegexOptions.CultureInvariant) == RegexOptions.CultureInvariant)
                {
                    checkedListBox1.Items[1].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[1].Checked = false;
                }
                // ECMAScript
                if ((options & RegexOptions.ECMAScript) == RegexOptions.ECMAScript)
                {
                    checkedListBox1.Items[2].Checked = true;
                    // The ECMAScript row also drives the enabled state of rows 3, 5, 7 and 8, so
                    // it is handled before those rows are written.
                    ProcessECMAScriptChecked(true);
                }
                else
                {
                    checkedListBox1.Items[2].Checked = false;
                    ProcessECMAScriptChecked(false);
                }
                // ExplicitCapture
                if ((options & RegexOptions.ExplicitCapture) == RegexOptions.ExplicitCapture)
                {
                    checkedListBox1.Items[3].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[3].Checked = false;
                }
                // IgnoreCase
                if ((options & RegexOptions.IgnoreCase) == RegexOptions.IgnoreCase)
                {
                    checkedListBox1.Items[4].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[4].Checked = false;
                }
                // IgnorePatternWhitespace
                if ((options & RegexOptions.IgnorePatternWhitespace) == RegexOptions.IgnorePatternWhitespace)
                {
                    checkedListBox1.Items[5].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[5].Checked = false;
                }
                // Multiline
                if ((options & RegexOptions.Multiline) == RegexOptions.Multiline)
                {
                    checkedListBox1.Items[6].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[6].Checked = false;
                }
                // RightToLeft
                if ((options & RegexOptions.RightToLeft) == RegexOptions.RightToLeft)
                {
                    checkedListBox1.Items[7].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[7].Checked = false;
                }
                // Singleline
                if ((options & RegexOptions.Singleline) == RegexOptions.Singleline)
                {
                    checkedListBox1.Items[8].Checked = true;
                }
                else
                {
                    checkedListBox1.Items[8].Checked = false;
                }

            }

            /// <summary>
            /// When isCheck is true, rows 3, 5, 7 and 8 (ExplicitCapture, IgnorePatternWhitespace,
            /// RightToLeft, Singleline) are disabled. Each flag is removed if its row is checked
            /// and the flag is set, and the check mark itself is kept. When isCheck is false, the
            /// rows are re-enabled and a flag is put back for every row still checked. For example,
            /// with IgnoreCase and Singleline set, checking ECMAScript leaves IgnoreCase and
            /// ECMAScript. Unchecking it then adds Singleline back.
            /// </summary>
            private void ProcessECMAScriptChecked(bool isCheck)
            {
                if (isCheck)
                {
                    // ExplicitCapture
                    checkedListBox1.Items[3].Enabled = false;
                    // Regex rejects ECMAScript combined with these flags, so each one is removed
                    // while ECMAScript is on.
                    if (checkedListBox1.Items[3].Checked && ((_regexOptions & RegexOptions.ExplicitCapture) == RegexOptions.ExplicitCapture))
                    {
                        // ExplicitCaptureをクリア
                        _regexOptions &= ~(RegexOptions.ExplicitCapture);
                    }
                    // IgnorePatternWhitespace
                    checkedListBox1.Items[5].Enabled = false;
                    if (checkedListBox1.Items[5].Checked && ((_regexOptions & RegexOptions.IgnorePatternWhitespace) == RegexOptions.IgnorePatternWhitespace))
                    {
                        // IgnorePatternWhitespaceをクリア
                        _regexOptions &= ~(RegexOptions.IgnorePatternWhitespace);
                    }
                    // RightToLeft
                    checkedListBox1.Items[7].Enabled = false;
                    if (checkedListBox1.Items[7].Checked && ((_regexOptions & RegexOptions.RightToLeft) == RegexOptions.RightToLeft))
                    {
                        // RightToLeftをクリア
                        _regexOptions &= ~(RegexOptions.RightToLeft);
                    }
                    // Singleline
                    checkedListBox1.Items[8].Enabled = false;
                    if (checkedListBox1.Items[8].Checked && ((_regexOptions & RegexOptions.Singleline) == RegexOptions.Singleline))
                    {
                        // Singlelineをクリア
                        _regexOptions &= ~(RegexOptions.Singleline);
                    }
                }
                else
                {
                    // ExplicitCapture
                    checkedListBox1.Items[3].Enabled = true;
                    // Restores only the flags whose rows kept their check mark, so the user's
                    // earlier choice comes back.
                    if (checkedListBox1.Items[3].Checked && ((_regexOptions & RegexOptions.ExplicitCapture) != RegexOptions.ExplicitCapture))
                    {
                        // ExplicitCaptureをセット
                        _regexOptions |= RegexOptions.ExplicitCapture;
                    }
                    // IgnorePatternWhitespace
                    checkedListBox1.Items[5].Enabled = true;
                    if (checkedListBox1.Items[5].Checked && ((_regexOptions & RegexOptions.IgnorePatternWhitespace) != RegexOptions.IgnorePatternWhitespace))
                    {
                        // IgnorePatternWhitespaceをセット
                        _regexOptions |= RegexOptions.IgnorePatternWhitespace;
                    }
                    // RightToLeft
                    checkedListBox1.Items[7].Enabled = true;
                    if (checkedListBox1.Items[7].Checked && ((_regexOptions & RegexOptions.RightToLeft) != RegexOptions.RightToLeft))
                    {
                        // RightToLeftをセット
                        _regexOptions |= RegexOptions.RightToLeft;
                    }
                    // Singleline
                    checkedListBox1.Items[8].Enabled = true;
                    if (checkedListBox1.Items[8].Checked && ((_regexOptions & RegexOptions.Singleline) != RegexOptions.Singleline))
                    {
                        // Singlelineをセット
                        _regexOptions |= RegexOptions.Singleline;
                    }
                }
            }
        } 
		#endregion 
	}
}
