/*
 * Provides the shared item-list logic for list-based form controls, where items come either from a
 * stored string array or from a worksheet range bound through a formula. The binding keeps a
 * formula variable and a resolved reference. The range view is built lazily as a single-column
 * RangeDataList and cached until the binding changes. Items returns that range view when bound,
 * otherwise the control itself, which serves as a read-only IList over the stored strings.
 * Selection is the 1-based Value, with 0 meaning none; the IListControl members expose it 0-based.
 * Editing items through the API drops any range binding, while VML and control-property export
 * write either the range formula or the literal items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.FormControls
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ListControl : ScrollableControl, IListControl, IList<string>
	{
		/// <summary>
		/// Formula variable for the list-fill range. When non-null the items come from the
		/// worksheet, not from listItems.
		/// </summary>
		private ControlExternalVariable listFillVariable;

		/// <summary>
		/// Resolved range of the list-fill formula. It is Empty when there is no binding or when
		/// the formula does not resolve to a worksheet.
		/// </summary>
		private WorksheetReference listFillReference;

		/// <summary>
		/// Lazily built view of the bound range. It is reset to null whenever the binding or its
		/// value changes, so the next read rebuilds it.
		/// </summary>
		private RangeDataList cachedRangeItems;

		private DynamicArray<string> listItems;

		public ListControl()
		{
			this.listFillReference = WorksheetReference.Empty;
			this.listItems = new DynamicArray<string>(0);
		}

		/// <summary>
		/// Counts only the stored strings, even when a range binding supplies the items.
		/// </summary>
		private protected int ItemCount
		{
			get
			{
				return this.listItems._size;
			}
		}

		private protected override string ThreeDElementName
		{
			get
			{
				return "NoThreeD2";
			}
		}

		/// <summary>
		/// Unbound controls count their stored strings. Bound controls count the rows of the
		/// resolved reference, or 0 when the formula has not resolved.
		/// </summary>
		internal override int ListCount
		{
			get
			{
				if (this.listFillVariable == null)
				{
					return this.listItems._size;
				}
				if (!this.listFillReference.IsEmpty)
				{
					return this.listFillReference._range.RowCount;
				}
				return 0;
			}
		}

		internal override int Min
		{
			get
			{
				return 1;
			}
			set
			{
			}
		}

		/// <summary>
		/// Max tracks Items.Count, so it reflects the range rows when bound and the stored strings
		/// otherwise.
		/// </summary>
		internal override int Max
		{
			get
			{
				return this.Items.Count;
			}
			set
			{
			}
		}

		/// <summary>
		/// ListIndex is the 1-based Value, where 0 means no selection.
		/// </summary>
		internal override int ListIndex
		{
			get
			{
				return this.Value;
			}
			set
			{
				this.SetValue(value, false, true, true);
			}
		}

		/// <summary>
		/// Clamps the selection down to the current item count. For example, a selection of 7 with
		/// 5 items becomes 5, and a count of 0 clears it. This goes through SetListIndex, so a
		/// linked cell is updated too.
		/// </summary>
		internal virtual void UpdateSelectedIndexs()
		{
			int itemCount = this.Items.Count;
			if (this.ListIndex > itemCount)
			{
				this.SetListIndex(itemCount);
			}
		}

		/// <summary>
		/// The getter renders the formula in A1 or R1C1 style according to the calc engine setting.
		/// The setter records whether the range was empty before rebinding, so RefreshItems can
		/// spot a switch from no range to a range.
		/// </summary>
		internal override string ListFillRange
		{
			get
			{
				return this.GetListFillFormula(this.WorksheetDrawing.Worksheet._workbookSet._calcEngine.IsA1Reference);
			}
			set
			{
				bool emptyRange = this.listFillReference.IsEmpty;
				this.TrySetFormulaText(value, "lnkList", ref this.listFillVariable, ref this.listFillReference);
				this.RefreshItems(emptyRange);
			}
		}

		/// <summary>
		/// Three cases follow. When a cached range view existed, it is dropped and the selection
		/// clamped. When the control has just gained a range, the stored strings are cleared and
		/// the selection is taken from the linked cell. Otherwise the selection is only clamped.
		/// </summary>
		private protected virtual void RefreshItems(bool wasEmpty)
		{
			WorksheetDrawing sheetDrawing = this.WorksheetDrawing;
			if (sheetDrawing != null)
			{
				if (this.cachedRangeItems != null)
				{
					this.cachedRangeItems = null;
					this.UpdateSelectedIndexs();
					return;
				}
				if (wasEmpty && !this.listFillReference.IsEmpty)
				{
					this.listItems.Clear();
					if (!this._linkedValueRef.IsEmpty)
					{
						// Reads the linked cell as a number. For example, 3.7 with 5 items gives
						// ListIndex 3, because the cast truncates. A value of 9 gives 5, and 0, a
						// negative value or NaN leaves the selection as it is.
						double linkedValue = ((IReadonlyPrimitiveValue)this._linkedValueExtVariable.Value).GetNumber(sheetDrawing.Worksheet._workbookSet._calcEngine._evaluationContext, false);
						if (!double.IsNaN(linkedValue) && linkedValue != this.ListIndex)
						{
							int itemCount = this.Items.Count;
							if (linkedValue > itemCount)
							{
								this.ListIndex = itemCount;
								return;
							}
							if (linkedValue > 0.0)
							{
								this.ListIndex = (int)linkedValue;
								return;
							}
						}
					}
				}
				else
				{
					this.UpdateSelectedIndexs();
				}
			}
		}

		private string ListFillFormula
		{
			get
			{
				return this.GetListFillFormula(true);
			}
		}

		/// <summary>
		/// Uses the parsed expression first, unparsed relative to row 0 and column 0 of the owning
		/// sheet. If there is none, it uses the stored formula text, and finally the resolved
		/// reference. EnterContext and ExitContext must stay paired around Unparse.
		/// </summary>
		private string GetListFillFormula(bool a1Style)
		{
			if (this.listFillVariable != null)
			{
				if (this.listFillVariable._expression != null)
				{
					Worksheet worksheet = this.WorksheetDrawing.Worksheet;
					FormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
					formulaEngine.EnterContext(worksheet, 0, 0, a1Style);
					string formula = formulaEngine.Unparse(this.listFillVariable._expression);
					formulaEngine.ExitContext();
					return formula;
				}
				if (!string.IsNullOrEmpty(this.listFillVariable._refersTo))
				{
					return this.listFillVariable._refersTo;
				}
			}
			return this.listFillReference.ToFormula(a1Style);
		}

		private protected override void OnExternalVariableDirty(IEvaluationContext context, ControlExternalVariable externalVariable)
		{
			if (externalVariable == this.listFillVariable)
			{
				IValue value = externalVariable.Value;
				// The unsigned subtraction admits only ValueType 18 or 19. For any other value the
				// binding is left untouched.
				if ((uint)(value.ValueType - 18) <= 1u)
				{
					IReferenceSource referenceSource = value.GetReferenceSource(context);
					ExternalWorksheet externalWorksheet = referenceSource as ExternalWorksheet;
					Worksheet grcSheet;
					// A reference into an external workbook is mapped to its associated worksheet.
					// Anything that is not a worksheet clears the reference.
					if (externalWorksheet != null)
					{
						grcSheet = externalWorksheet._associatedWorksheet;
					}
					else
					{
						grcSheet = referenceSource as Worksheet;
					}
					if (grcSheet != null)
					{
						this.listFillReference = new WorksheetReference(grcSheet, (Reference)value.GetAccessibleReference(context, 0));
					}
					else
					{
						this.listFillReference = WorksheetReference.Empty;
					}
					// Dropping the cache makes the next Items read rebuild the view over the new
					// range.
					this.cachedRangeItems = null;
					this.NotifyUI(true, true, true);
				}
			}
			else
			{
				base.OnExternalVariableDirty(context, externalVariable);
			}
		}

		/// <summary>
		/// After a variable is adjusted, the reference is re-derived from the expression. The
		/// emptiness it had before is passed on so RefreshItems can treat a newly gained range as a
		/// switch.
		/// </summary>
		internal override void OnControlExternalVariableAdjusted(ControlExternalVariable externalVariable)
		{
			if (externalVariable == this.listFillVariable)
			{
				this.NotifyUI(false, true, true);
				bool emptyRange = this.listFillReference.IsEmpty;
				WorksheetReference.TryGetSourceReference(this.listFillVariable._expression, ref this.listFillReference, this.WorksheetDrawing.Worksheet, false);
				this.RefreshItems(emptyRange);
			}
			else
			{
				base.OnControlExternalVariableAdjusted(externalVariable);
			}
		}

		/// <summary>
		/// The view is built only when a binding exists. The range is narrowed to its first column,
		/// so only that column's cells become items. A reference with no sheet falls back to this
		/// control's worksheet.
		/// </summary>
		private RangeDataList RangeItems
		{
			get
			{
				if (this.cachedRangeItems == null && this.listFillVariable != null)
				{
					WorksheetReference cellRange = this.listFillReference;
					cellRange._range.Column2 = cellRange._range.Column;
					if (cellRange.WorksheetInternal == null)
					{
						cellRange._worksheet = this.WorksheetDrawing.Worksheet;
					}
					this.cachedRangeItems = new RangeDataList(cellRange);
				}
				return this.cachedRangeItems;
			}
		}

		/// <summary>
		/// Returns the range view when bound, otherwise this control's own read-only IList view of
		/// the stored strings.
		/// </summary>
		public IList<string> Items
		{
			get
			{
				RangeDataList items = this.RangeItems;
				if (items == null)
				{
					return this;
				}
				return items;
			}
		}

		internal override void LoadFormulaBindings()
		{
			// A binding loaded only as text, with no parsed expression, is re-applied through the
			// ListFillRange setter. A parsed one is just evaluated.
			if (this.listFillVariable != null)
			{
				if (this.listFillVariable.Expression == null)
				{
					this.ListFillRange = this.listFillVariable._refersTo;
				}
				else
				{
					this.listFillVariable.EnsureEvaluated();
				}
			}
			base.LoadFormulaBindings();
		}

		string IListControl.LinkedCell
		{
			get
			{
				return this.LinkedCell;
			}
			// After the link changes, the current value is written into the newly linked cell.
			set
			{
				this.LinkedCell = value;
				this.SetValueToCellInternal(((IControlFormat)this).Value, true);
				this.NotifyUI(true, true, true);
			}
		}

		int IListControl.ListCount
		{
			get
			{
				return this.ListCount;
			}
		}

		string IListControl.ListFillRange
		{
			get
			{
				return this.ListFillRange;
			}
			set
			{
				this.ListFillRange = value;
				this.NotifyUI(true, true, true);
			}
		}

		/// <summary>
		/// Exposes the selection 0-based, so no selection reads -1. Value below stays 1-based.
		/// </summary>
		int IListControl.ListIndex
		{
			get
			{
				return this.ListIndex - 1;
			}
			set
			{
				this.SetListIndex(value + 1);
			}
		}

		int IListControl.Value
		{
			get
			{
				return this.ListIndex;
			}
			set
			{
				this.SetListIndex(value);
			}
		}

		/// <summary>
		/// Values outside 0..Items.Count are ignored silently; 0 clears the selection. For example,
		/// with 4 items, 5 is ignored and 4 selects the last item. A change from the UI is also
		/// dropped when the sheet does not allow editing the linked cell. Otherwise the value is
		/// written to the linked cell and the UI is notified.
		/// </summary>
		public void SetListIndex(int value, bool fromUI = false)
		{
			if (value < 0 || value > this.Items.Count)
			{
				return;
			}
			if (fromUI && !this._linkedValueRef.IsEmpty)
			{
				Worksheet sheet = this._linkedValueRef.WorksheetInternal ?? this.WorksheetDrawing.Worksheet;
				if (sheet != null && !sheet.AllowsChangeCells(this._linkedValueRef.Row, this._linkedValueRef.Column, this._linkedValueRef.Row, this._linkedValueRef.Column))
				{
					return;
				}
			}
			this.ListIndex = value;
			if (!this._linkedValueRef.IsEmpty)
			{
				this.SetValueToCellInternal(value, true);
			}
			this.NotifyUI(true, true, true);
		}

		internal override void ImportVmlData(string name, string text)
		{
			switch (name)
			{
			case "FmlaRange":
				this.ListFillRange = text;
				break;
			// A Sel value that is not an integer leaves the selection unchanged.
			case "Sel":
			{
				int selectedIndex;
				if (int.TryParse(text, out selectedIndex))
				{
					this.ListIndex = selectedIndex;
				}
				break;
			}
			case "ListItem":
				this.listItems.Add(text);
				break;
			// Val is consumed here without effect, so it never reaches the base import.
			case "Val":
				break;
			default:
				base.ImportVmlData(name, text);
				break;
			}
		}

		/// <summary>
		/// A list-fill formula takes precedence. Literal ListItem elements are written only when
		/// there is no formula.
		/// </summary>
		internal override void ExportVmlData(XmlWriter writer, ExportContext context)
		{
			base.ExportVmlData(writer, context);
			string formula = this.ListFillFormula;
			if (!string.IsNullOrEmpty(formula))
			{
				writer.WriteElementString("x", "FmlaRange", null, formula);
				return;
			}
			int itemCount = this.listItems._size;
			if (itemCount > 0)
			{
				string[] array = this.listItems._innerArray;
				for (int i = 0; i < itemCount; i++)
				{
					writer.WriteElementString("x", "ListItem", null, array[i]);
				}
			}
		}

		/// <summary>
		/// An overridable hook for the value exported as sel. By default it is the 1-based
		/// ListIndex.
		/// </summary>
		private protected virtual int SelectionIndex
		{
			get
			{
				return this.ListIndex;
			}
		}

		internal override void ExportCtrlProp(XmlWriter writer, ExportContext context)
		{
			base.ExportCtrlProp(writer, context);
			int selection = this.SelectionIndex;
			string sel = selection.ToString(SpreadsheetHelper.InvariantCultureInfo);
			writer.WriteAttributeString("sel", sel);
			// The dx value is the UI scroll bar width, or 17 when there is no UI manager, scaled
			// by screen DPI over 96. For example, 17 at 144 DPI gives 25.5, rounded to 26.
			int hw = base.AssociatedWorkbook.WorkbookSet._uiManager == null ? 17 : base.AssociatedWorkbook.WorkbookSet._uiManager.ScrollBarWidth;
			hw = (int)Math.Round(hw * WindowsGraphics.GetScreenDpi() / 96.0, MidpointRounding.AwayFromZero);
			writer.WriteAttributeString("dx", hw.ToString(SpreadsheetHelper.InvariantCultureInfo));
			// As in the VML export, a formula suppresses the literal itemLst element.
			string formula = this.ListFillFormula;
			if (!string.IsNullOrEmpty(formula))
			{
				writer.WriteAttributeString("fmlaRange", this.ListFillFormula);
				return;
			}
			int itemCount = this.listItems._size;
			if (itemCount > 0)
			{
				writer.WriteStartElement("itemLst");
				string[] array = this.listItems._innerArray;
				for (int i = 0; i < itemCount; i++)
				{
					writer.WriteStartElement("item");
					writer.WriteAttributeString("val", array[i]);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// The range formula is assigned before the index, so the refresh triggered by the range
		/// runs before the selection is copied. Stored strings are cloned only when there are any.
		/// </summary>
		private protected override void CopyTo(DrawingObject target)
		{
			base.CopyTo(target);
			ListControl control = (ListControl)target;
			control.ListFillRange = this.ListFillFormula;
			control.MultiSelect = this.MultiSelect;
			control.ListIndex = this.ListIndex;
			if (this.listItems._size > 0)
			{
				control.listItems = this.listItems.Clone();
			}
		}

		private protected override DrawingObject CloneCore(WorksheetDrawing destWS, bool externalSource, bool updateName)
		{
			// When cloning into a destination, the binding is detached from this control while
			// base.CloneCore runs, then restored. The clone is bound separately below. With no
			// destination, link is nulled and nothing is detached.
			ControlExternalVariable link = this.listFillVariable;
			if (destWS != null && link != null)
			{
				this.listFillVariable = null;
			}
			else
			{
				link = null;
			}
			ListControl result = (ListControl)base.CloneCore(destWS, externalSource, updateName);
			if (link != null)
			{
				this.listFillVariable = link;
				if (link._expression != null)
				{
					// A clone into a different workbook set gets its own new variable with the
					// same name before the formula binding is copied onto it.
					if (destWS != null && destWS.Worksheet != null && destWS.Worksheet._workbookSet != this.WorksheetDrawing.Worksheet._workbookSet)
					{
						result.listFillVariable = new ControlExternalVariable(result);
						result.listFillVariable.Name = link.Name;
					}
					this.CopyFormulaBinding(destWS, this.WorksheetDrawing, link._expression, ref result.listFillVariable, ref result.listFillReference, result, "lnkList");
				}
				else
				{
					result.ListFillRange = link._refersTo;
				}
			}
			return result;
		}

		/// <summary>
		/// An index past the end is ignored, and a negative index appends.
		/// </summary>
		void IListControl.AddItem(string text, int index)
		{
			if (index > this.listItems._size)
			{
				return;
			}
			if (index < 0)
			{
				index = this.listItems._size;
			}
			this.AddItem(text, index, true);
		}

		/// <summary>
		/// A non-empty array replaces the stored strings and drops any range binding. Null or empty
		/// input instead returns a snapshot of the current items from the range or the stored
		/// strings.
		/// </summary>
		internal override string[] List(string[] entries)
		{
			if (entries != null && entries.Length != 0)
			{
				if (this.listFillVariable != null)
				{
					this.ListFillRange = null;
				}
				this.listItems.Clear();
				this.listItems.Add(entries, 0, entries.Length);
				return entries;
			}
			RangeDataList items = this.RangeItems;
			if (items != null)
			{
				return Enumerable.ToArray<string>(this.RangeItems);
			}
			return this.listItems.ToArray();
		}

		string[] IListControl.List(string[] entries)
		{
			return this.List(entries);
		}

		string IListControl.List(int index, string entry)
		{
			return this.List(index, entry);
		}

		/// <summary>
		/// A null entry reads the item at the index, returning null when out of range. A non-null
		/// entry drops the binding and writes the item. An index at or past the end appends
		/// instead, so with 3 items, index 10 becomes the 4th item. A negative index always returns
		/// null.
		/// </summary>
		internal override string List(int index, string entry)
		{
			if (index >= 0)
			{
				if (entry == null)
				{
					RangeDataList items = this.RangeItems;
					if (items != null)
					{
						if (index >= this.ListCount)
						{
							return null;
						}
						return ((IList<string>)items)[index];
					}
					if (index < this.listItems._size)
					{
						return this.listItems._innerArray[index];
					}
					return null;
				}
				if (this.listFillVariable != null)
				{
					this.ListFillRange = string.Empty;
				}
				if (index >= this.listItems._size)
				{
					this.listItems.Add(entry);
				}
				else
				{
					this.listItems._innerArray[index] = entry;
				}
				return entry;
			}
			return null;
		}

		void IListControl.RemoveAllItems()
		{
			this.RemoveAllItems();
		}

		/// <summary>
		/// The count is clamped to the tail. For example, with 5 items, index 3 and count 10, only
		/// 2 items are removed.
		/// </summary>
		void IListControl.RemoveItem(int index, int count)
		{
			if (index < 0 || index >= this.listItems._size)
			{
				return;
			}
			if (index + count > this.listItems._size)
			{
				count = this.listItems._size - index;
			}
			this.RemoveItem(index, count);
		}

		/// <summary>
		/// Null text is ignored. Any range binding is cleared first. Through the public API,
		/// inserting before the selected item moves the selection up so the same item stays
		/// selected. For example, with Value 3, an insert at index 1 makes ListIndex 4.
		/// </summary>
		internal override void AddItem(string text, int index, bool publicAPI)
		{
			if (text != null)
			{
				this.ListFillRange = string.Empty;
				if (index < 0)
				{
					index = this.listItems._size;
				}
				else if (publicAPI && index < this.Value - 1)
				{
					this.ListIndex++;
				}
				this.listItems.Insert(index, text);
				if (publicAPI)
				{
					this.NotifyUI(true, true, true);
				}
			}
		}

		/// <summary>
		/// Bound controls ignore removal. When the removed block covers the selection, the
		/// selection is cleared. When the block lies entirely before it, the selection shifts down
		/// by count. For example, with Value 5, removing index 1 with count 2 gives 3, and index 3
		/// with count 2 gives 0. With no selection, listIndex is -1 and nothing changes.
		/// </summary>
		internal override void RemoveItem(int index, int count)
		{
			if (this.listFillVariable != null)
			{
				return;
			}
			int listIndex = this.Value - 1;
			if (index <= listIndex)
			{
				if (listIndex < index + count)
				{
					this.ListIndex = 0;
				}
				else
				{
					this.ListIndex -= count;
				}
			}
			this.listItems.RemoveRange(index, count);
			this.NotifyUI(true, true, true);
		}

		/// <summary>
		/// For a bound control, clearing the range is the whole effect. Otherwise, with the
		/// reference still empty, RefreshItems takes its clamp path and clears the selection,
		/// because the count is now 0.
		/// </summary>
		internal override void RemoveAllItems()
		{
			if (this.listFillVariable != null)
			{
				this.ListFillRange = null;
				return;
			}
			this.listItems.Clear();
			this.RefreshItems(true);
			this.NotifyUI(true, true, true);
		}

		/// <summary>
		/// With keepFormula, the formula text is read before the variable is deleted, because the
		/// getter needs the expression. The text is then kept in _refersTo, which
		/// GetListFillFormula and LoadFormulaBindings fall back to. The resolved reference is
		/// always cleared.
		/// </summary>
		internal override void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
		{
			base.DeleteExternalVariables(keepFormula, removeComplete);
			if (removeComplete)
			{
				if (this.listFillVariable != null && this.listFillVariable._expression != null)
				{
					if (keepFormula)
					{
						string formula = this.ListFillRange;
						this.listFillVariable.DeleteInternal(false);
						this.listFillVariable._refersTo = formula;
					}
					else
					{
						this.listFillVariable.DeleteInternal(false);
						this.listFillVariable = null;
					}
				}
				this.listFillReference = WorksheetReference.Empty;
			}
		}

		/// <summary>
		/// Enumerates the same source Items uses: range cells when bound, otherwise the stored
		/// strings up to their count.
		/// </summary>
		private IEnumerator<string> EnumerateItems()
		{
			RangeDataList items = this.RangeItems;
			if (items != null)
			{
				foreach (string item in items)
				{
					yield return item;
				}
			}
			else
			{
				string[] array = this.listItems._innerArray;
				int count = this.listItems._size;
				for (int i = 0; i < count; i++)
				{
					yield return array[i];
				}
			}
		}

		IEnumerator<string> IEnumerable<string>.GetEnumerator()
		{
			return this.EnumerateItems();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.EnumerateItems();
		}

		/// <summary>
		/// The ICollection and IList mutators are no-ops, matching IsReadOnly. The read members
		/// below see only the stored strings, even while a range binding is active.
		/// </summary>
		void ICollection<string>.Add(string item)
		{
		}

		void ICollection<string>.Clear()
		{
		}

		bool ICollection<string>.Contains(string item)
		{
			return this.listItems.Contains(item);
		}

		void ICollection<string>.CopyTo(string[] array, int arrayIndex)
		{
			int i = 0;
			int num = this.listItems._size;
			while (i < num)
			{
				array[arrayIndex + i] = this.listItems._innerArray[i];
				i++;
			}
		}

		bool ICollection<string>.Remove(string item)
		{
			return false;
		}

		int ICollection<string>.Count
		{
			get
			{
				return this.listItems._size;
			}
		}

		bool ICollection<string>.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		string IList<string>.this[int index]
		{
			get
			{
				return this.listItems._innerArray[index];
			}
			set
			{
			}
		}

		int IList<string>.IndexOf(string item)
		{
			return this.listItems.IndexOf(item);
		}

		void IList<string>.Insert(int index, string item)
		{
		}

		void IList<string>.RemoveAt(int index)
		{
		}

		/// <summary>
		/// The index is 0-based and is checked as a 1-based position against Min..Max. Where Min is
		/// 1 and Max is 4, index 4 gives position 5 and returns Empty. DropDown's Min of 0 also
		/// admits index -1.
		/// </summary>
		public Rectangle GetItemRectangle(Rectangle contentRect, int index, double zoomFactor)
		{
			int position = index + 1;
			if (position >= this.Min && position <= this.Max)
			{
				return this.GetItemRectangleCore(contentRect, index, zoomFactor);
			}
			return Rectangle.Empty;
		}

		/// <summary>
		/// The default returns Empty. Controls that lay out visible items supply the real
		/// rectangle.
		/// </summary>
		private protected virtual Rectangle GetItemRectangleCore(Rectangle contentRect, int index, double zoomFactor)
		{
			return Rectangle.Empty;
		}
	}
}
