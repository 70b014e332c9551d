/*
 * Handles a combo box element's keyboard, mouse-wheel, focus and text-setting behavior on top of
 * ComboBaseElement, working with a ComboPlusEditorView inner editor and an AutoCompleteAssistant
 * that is created on first use. While the assistant's suggestion dialog is open, keys, wheel turns
 * and focus loss go to the assistant. Otherwise Enter, leaving the editing state and confirmed
 * auto-complete input call TryMatchItemForAutoComplete, which finds a list item for the editor
 * text and selects it through SetSelectedIndexInternally. Text-shaping properties are forwarded to
 * the editor while editor text-changed processing is suppressed, and they clear the selection if
 * the text changes. Several overrides read their settings from a GcComboBox container.
 */
using System;
using static GrapeCity.Win.MultiTouch.User32;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    // this class intend for internal code, and also for ComboBox/GcComboBox subclasses in CellType namespace.
    internal class ComboPlusElement : ComboBaseElement
    {
        // place this field in logic layer object(ComboPlusElement), place property AutoCompleteAssistant in ui layer object ComboPlusEditorView.
        private AutoCompleteAssistant _autoCompleteAssistant;

        #region override

        /// <summary>
        /// An open suggestion dialog takes the key first. Otherwise a plain Enter (no Alt or Ctrl,
        /// not already handled) in an editable style tries to match an item, as long as
        /// auto-complete mode is not None.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            if (AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                // The assistant's own result decides context.Handled, so whether the key goes on
                // to other handlers depends on it.
                context.Handled = AutoCompleteAssistant.ProcessPreviewKey(e);
            }
            else if (!e.Handled && e.Alt == false && e.Control == false && e.KeyCode == Keys.Return)
            {
                if (AutoCompleteAssistant.AutoCompleteMode != AutoCompleteMode.None)
                {
                    // We will try match for autofilter when lost focus in some case, editor's TextChanged event whill be fired.
                    // We do this because this issue need a funally solution, and it is really difficult to do(active match would bring in other issue)
                    if (this.DropDownStyle == ComboBoxStyle.DropDown || this.DropDownStyle == ComboBoxStyle.Simple)
                    {
                        TryMatchItemForAutoComplete();
                    }
                }
            }
            // The base handler runs on every path, including after the suggestion dialog has
            // handled the key.
            base.OnPreviewKeyDown(e, context);
            return;
        }

        /// <summary>
        /// The editor type created here is what every `as ComboPlusEditorView` cast in this class
        /// relies on.
        /// </summary>
        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            ComboPlusEditorView result = new ComboPlusEditorView();
            return result;
        }

        /// <summary>
        /// Returning false lets Ctrl+wheel pass through unprocessed. An open suggestion dialog
        /// consumes the wheel and the method returns true. In every other case the base wheel
        /// handling decides.
        /// </summary>
        protected override bool ProcessMouseWheelWhenNotDropped(MouseEventArgs e)
        {
            bool result = true;
            // Ctrl is only tested when a container exists, so with no container the wheel is still
            // processed.
            if (Container != null && (Container.Keyboard.Modifiers & Keys.Control) != 0)
            {
                result = false;
            }
            else
            {
                if (this.IsSuggestionDialogDropped)
                {
                    // 由建议浮动框来处理鼠标滚轮滚动操作.
                    // because when IsSuggestionDialogDropped, IsDropped is also true.So we must dispatch to AutoCompleteAssistant first.
                    this.AutoCompleteAssistant.SuggestionDialogHolder.Notify(MouseDevice.MouseWheelMessage, e, true);
                }
                else
                {
                    result = base.ProcessMouseWheel(e);
                }
            }

            return result;
        }
        #endregion

        #region Collaborate with properties of ComboBox:AutoCompleteMode

        /// <summary>
        /// Auto-select on text change needs both that it is allowed and that the editor text was
        /// changed by a UI operation or a method call. A text change from any other source never
        /// auto-selects.
        /// </summary>
        protected override bool ShouldPerformAutoSelectWhenEditorTextChangedForDropDownStyle()
        {
            return this.CanPerformAutoSelect &&
                    (this.Editor as ComboPlusEditorView).ModifiedTextByUIOperationOrMethod;
        }

        #endregion        

        #region Asistant for AutoComplete("AutoData" mode) and AutoSuggest("AutoSuggest" mode(AutoCompleteMode.None))

        /// <summary>
        /// Only a GcComboBox container counts as known. Any other container, or none, returns
        /// false.
        /// </summary>
        protected override bool IsKnownContainer()
        {
            if (this.Container is GcComboBox)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Auto-matching is skipped while the editor text comes from a UI operation or method, or
        /// while the assistant is appending completion text. In those cases the typed or appended
        /// text is left alone instead of being matched against the list.
        /// </summary>
        protected override bool IsAutoMatchItem()
        {
            // This is a UI layer's(ComboPlusView)property.because every ElementClosing event need access this property.
            if ((this.Editor as ComboPlusEditorView).ModifiedTextByUIOperationOrMethod)
            {
                return false;
            }

            if (AutoCompleteAssistant.IsAppendingTextForEditor)
            {
                return false;
            }

            return true;
        }

        protected override bool IsEditorGetFocused()
        {
            return this.Editor.Focused;
        }

        /// <summary>
        /// The base focus-loss handling runs first. Then any auto-complete work in progress is
        /// aborted, and finally an open suggestion dialog is closed.
        /// </summary>
        protected override void ProcessLostFocus()
        {
            base.ProcessLostFocus();
            this.AutoCompleteAssistant.Abort();

            if (AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                AutoCompleteAssistant.HideSuggestionDialog();
            }
        }

        /// <summary>
        /// The editor keeps its own ShowOverflowTip, so it is copied across whenever the element's
        /// value changes.
        /// </summary>
        protected override void OnShowOverflowTipChanged()
        {
            base.OnShowOverflowTipChanged();
            ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
            editor.ShowOverflowTip = this.ShowOverflowTip;

        }

        private bool IsSuggestionDialogDropped
        {
            get { return this.AutoCompleteAssistant.IsSuggestionDialogDropped; }
        }

        /// <summary>
        /// The assistant is built on first access from the current Editor, so the editor must
        /// already exist. Later accesses reuse the same instance.
        /// </summary>
        public AutoCompleteAssistant AutoCompleteAssistant
        {
            get
            {
                if (_autoCompleteAssistant == null)
                {
                    _autoCompleteAssistant = new AutoCompleteAssistant(this.Editor as ComboPlusEditorView, ((IChaos)this.Editor).Query<IAutoCompleteEditor>());
                    // Each call builds a fresh list of item texts for auto-complete. With 3 items
                    // and TextSubItemIndex 1, it yields the 3 values of sub-item 1 as strings.
                    _autoCompleteAssistant.GetListItemsIEnumerator = () =>
                    {
                        ListItemCollection listItems = this.ListData.Items;
                        ArrayList list = new ArrayList();
                        int count = listItems.Count;

                        // With no TextFormat the raw text sub-item is used, otherwise each item's
                        // customized text.
                        if (string.IsNullOrEmpty(this.TextFormat))
                        {
                            int textSubItemIndex = this.ListData.TextSubItemIndex;
                            SubItem subItem = null;
                            string objText = String.Empty;
                            for (int i = 0; i < count; i++)
                            {
                                // Items whose sub-item collection has no valid entry at
                                // textSubItemIndex are left out, so list positions can differ from
                                // item indices.
                                if (ListHelper.CheckIfIndexValid(textSubItemIndex, listItems[i].SubItems))
                                {
                                    subItem = listItems[i].SubItems[textSubItemIndex];
                                    // When the sub-item or its value is null, objText keeps the
                                    // text of the previous added item, or the empty string for the
                                    // first one.
                                    if (subItem != null && subItem.Value != null)
                                    {
                                        objText = subItem.Value.ToString();
                                    }
                                    list.Add(objText);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                list.Add(this.GetCustomizedText(listItems[i]));
                            }
                        }
                        // The enumerator walks the snapshot in the ArrayList, not the live item
                        // collection.
                        return list.GetEnumerator();
                    };
                }

                return _autoCompleteAssistant;
            }
        }

		#endregion

		#region Properties about editing text in XP.
		/// <summary>
        /// Gets or sets the text allowed the spece character.
		/// </summary>
		public AllowSpace AllowSpace
		{
			// Read straight from the editor. The element stores no copy.
			get
			{
                return (this.Editor as ComboPlusEditorView).AllowSpace;
			}
			set
			{
                ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
                // Values that are not defined members of the enum are rejected with
                // InvalidEnumArgumentException before anything changes.
                if (!Enum.IsDefined(typeof(AllowSpace), value))
				{
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSpace));
				}

                // Setting the same value does nothing, so the selection is kept.
                if (editor.AllowSpace != value)
                {
                    string originalText = this.Editor.Text;
                    // The flag stops the element from reacting to the editor text that the new
                    // setting may rewrite. It must be cleared again right after the assignment.
                    this.SetFlagNoNeedProcessEditorTextChanged(true);
                    editor.AllowSpace = value;
                    this.SetFlagNoNeedProcessEditorTextChanged(false);
                    string afterText = this.Editor.Text;
                    // If the setting rewrote the text, the selected item no longer matches it. For
                    // example, a selected "a b" that turns into "ab" loses its selection.
                    if (afterText != originalText)
                    {
                        // DropDownList clears through the public SelectedIndex. The editable
                        // styles use SetSelectedIndexInternally.
                        if(this.DropDownStyle == ComboBoxStyle.DropDownList)
                            {
                                this.SelectedIndex = -1;
                            }
                        else
                        {
                            this.SetSelectedIndexInternally(-1);
                        }                        
                    }
                }
			}
		}

		/// <summary>
        /// Gets or sets the text format of controlr.
		/// </summary>
		public string Format
		{
			get
			{
                return (this.Editor as ComboPlusEditorView).Format;
			}
			// Same steps as AllowSpace, but the value is not checked and not compared with the
			// current one, and the comparison uses this.Text.
			set
			{
                ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
                string originalText = this.Text;
                this.SetFlagNoNeedProcessEditorTextChanged(true);
                editor.Format = value;
                this.SetFlagNoNeedProcessEditorTextChanged(false);
                string afterText = this.Text;
                if (originalText != afterText)
                {
                    if(this.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        this.SelectedIndex = -1;
                    }
                    else
                    {
                        this.SetSelectedIndexInternally(-1);
                    }                    
                }
			}
		}


		/// <summary>
        /// Gets or sets the measurement unit for the editing area of control.
        /// Bytes is the default value.
		/// </summary>
		public LengthUnit MaxLengthUnit
		{
			get
			{
                return (this.Editor as ComboPlusEditorView).LengthUnit;
			}
			// Changing the unit can change how much of the current text fits, so the text is
			// compared before and after.
			set
			{
                ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
                string originalText = this.Text;
                this.SetFlagNoNeedProcessEditorTextChanged(true);
                editor.LengthUnit = value;
                this.SetFlagNoNeedProcessEditorTextChanged(false);
                string afterText = this.Text;
                if (originalText != afterText)
                {
                    if(this.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        this.SelectedIndex = -1;
                    }
                    else
                    {
                        this.SetSelectedIndexInternally(-1);
                    }    
                }
			}
		}

		/// <summary>
        /// Gets or sets the encoding used when calculating the character length of texts.
		/// </summary>
		public System.Text.Encoding MaxLengthEncoding
		{
			get
			{
                return (this.Editor as ComboPlusEditorView).MaxLengthEncoding;
			}
			// The encoding determines byte lengths, so switching it can shorten the text under a
			// byte limit.
			set
			{
                ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
                string originalText = this.Text;
                this.SetFlagNoNeedProcessEditorTextChanged(true);
				editor.MaxLengthEncoding = value;
                this.SetFlagNoNeedProcessEditorTextChanged(false);
                string afterText = this.Text;
                if (originalText != afterText)
                {
                    if(this.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        this.SelectedIndex = -1;
                    }
                    else
                    {
                        this.SetSelectedIndexInternally(-1);
                    }    
                }
			}
		}

		/// <summary>
        /// Gets or sets the maximum number of characters or bytes that a user can enter in the editing area of control.
        /// "0"]: The number of characters or bytes is unlimited, and bytes is the default value..
		/// </summary>
		public int MaxLength
		{
			get
			{
                return (this.Editor as ComboPlusEditorView).MaxLength;
			}
			set
			{
                ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
				// Negative values throw, while 0 is allowed and means no limit.
				if(value < 0)
				{
					throw new ArgumentOutOfRangeException("MaxLength", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxLength", value, 0));
				}

                string originalText = this.Text;
                this.SetFlagNoNeedProcessEditorTextChanged(true);
				editor.MaxLength = value;
                this.SetFlagNoNeedProcessEditorTextChanged(false);
                string afterText = this.Text;
                if (originalText != afterText)
                {
                    if(this.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        this.SelectedIndex = -1;
                    }
                    else
                    {
                        this.SetSelectedIndexInternally(-1);
                    }    
                }
			}
		}

        #endregion

        #region Event about EmbedEditor
        /// <summary>
        /// Subscribes to the editor events that drive matching on leaving the editing state and on
        /// confirmed auto-complete input.
        /// </summary>
        protected override void WireEvents()
        {
            base.WireEvents();
            ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
            editor.LeaveEditingState += new EventHandler(this.Editor_LeaveEditingState);
            editor.AutoCompleteConfirmInput += new EventHandler(editor_AutoCompleteConfirmInput);
        }

        /// <summary>
        /// Detaches the same handlers. If the assistant exists, its item-source delegate is dropped
        /// as well, releasing the closure over this element.
        /// </summary>
        protected override void UnWireEvents()
        {
            base.UnWireEvents();
            ComboPlusEditorView editor = this.Editor as ComboPlusEditorView;
            editor.LeaveEditingState -= new EventHandler(this.Editor_LeaveEditingState);
            editor.AutoCompleteConfirmInput -= new EventHandler(editor_AutoCompleteConfirmInput);
            if(_autoCompleteAssistant != null)
            {
                _autoCompleteAssistant.GetListItemsIEnumerator = null;
            }
        }

        // We will try match for autofilter when lost focus in some case, editor's TextChanged event whill be fired.
        // We do this because this issue need a funally solution, and it is cannot do really(active match can fix this issue)
        private void Editor_LeaveEditingState(object sender, EventArgs e)
        {
            // Matching on leaving the editing state happens only in the editable styles, only with
            // auto-complete active, and only when nothing is selected yet.
            if (this.AutoCompleteAssistant.AutoCompleteMode != AutoCompleteMode.None)
            {
                if (this.DropDownStyle == ComboBoxStyle.DropDown || this.DropDownStyle == ComboBoxStyle.Simple)
                {
                    if (this.SelectedIndex == -1)
                    {
                        TryMatchItemForAutoComplete();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the Enter and leave paths, this checks AutoCompleteEnabled rather than the mode.
        /// </summary>
        private void editor_AutoCompleteConfirmInput(object sender, EventArgs e)
        {
            if (this.AutoCompleteAssistant.AutoCompleteEnabled)
            {
                if (this.DropDownStyle == ComboBoxStyle.DropDown || this.DropDownStyle == ComboBoxStyle.Simple)
                {
                    TryMatchItemForAutoComplete();
                }
            }
        }

        /// <summary>
        /// Looks up an item for the current editor text. A found item is scrolled to the top of the
        /// list, written back to the editor and selected internally.
        /// </summary>
        internal void TryMatchItemForAutoComplete()
        {
            // A second lookup with the extra argument true runs only when the first finds nothing.
            int index = this.FindFirstMatchedAndCanBeSelectedIndex(this.Editor.Text);
            if (index == -1)
            {
                index = this.FindFirstMatchedAndCanBeSelectedIndex(this.Editor.Text, true);
            }
            if (index != -1)
            {
                this.ListRender.ScrollToTop(index);
                bool tempResult;
                this.UpdateEditorText(index, out tempResult);
                this.SetSelectedIndexInternally(index);
            }
            // The outcome is recorded even when it is -1, so later text-changed handling knows
            // that no item matched.
            this.SetFlagMatchedIndexForTextChanged(index);
            // The list is redrawn whether or not an item matched.
            this.ListRender.Refresh();
        }

        #endregion

        #region Override of ComboBaseElement

        /// <summary>
        /// True only for a GcComboBox container whose drop-down was caused by touch.
        /// </summary>
        protected override bool IsContainerCauseDropDownByTouch()
        {
            GcComboBox combo = this.Container as GcComboBox;
            return combo != null && combo.DeviceTypeCauseDropDown == MessageDeviceType.Touch;
        }

        /// <summary>
        /// Mouse selection in the editor is suppressed only when the editor got focus from a
        /// left-button click.
        /// </summary>
        protected override void EditorPreventMouseSelection()
        {
            ComboPlusEditorView cpeditor = this.Editor as ComboPlusEditorView;
            if (cpeditor.__gotFocusByLeftButtonClick)
            {
                cpeditor.PreventMouseSelection();
            }
        }

        /// <summary>
        /// Both this method and IsDropDownAutoWidth require the container to be a GcComboBox.
        /// </summary>
        protected override int GetContainerValueSubItemIndex()
        {
            GcComboBox combo = this.Container as GcComboBox;
            return combo.ValueSubItemIndex;
        }

        protected override bool IsDropDownAutoWidth()
        {
            GcComboBox combo = this.Container as GcComboBox;
            return combo.DropDown.AutoWidth;
        }

        /// <summary>
        /// Auto-filter on longer text is turned off while the list is dropped and whenever
        /// auto-complete is enabled.
        /// </summary>
        protected override bool IsSupportAutoFilterWhenTextLonger()
        {
            if (this.IsDropped)
            {
                return false;
            }

            // If enable auto compelte, it's auto filter function should be disabled.
            if (this.AutoCompleteAssistant.AutoCompleteEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The combo is wrapped in BeginUpdate and EndUpdate only when the prefix actually changes
        /// and the container is a GcComboBox. Setting "ab" again when it is already "ab" assigns it
        /// without the update bracket.
        /// </summary>
        protected override void SetAutoFilterPrefix(string newPrefix)
        {
            GcComboBox combo = this.Container as GcComboBox;
            bool needBeginEndUpdate = this.AutoFilter.Prefix != newPrefix && combo != null;
            if (needBeginEndUpdate)
            {
                combo.BeginUpdate();
            }

            this.AutoFilter.Prefix = newPrefix;

            if (needBeginEndUpdate)
            {
                combo.EndUpdate();
            }
        }
        #endregion
    }
}
