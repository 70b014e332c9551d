/*
 * Keeps a single-level undo record: Undo holds one UndoAction, and Record either folds a new edit
 * into it or replaces it. Folding happens through TryMerge only while merging is on and the held
 * action is still valid. TakeUndoAction hands the held action out and marks it invalid, so the
 * next Record starts a fresh action. Merge separately combines a sequence of TextChanging edits
 * into one.
 */
using System;

namespace GrapeCity.Framework.Views.Controls.Documents {
	/// <summary>
	/// define a class to sotre a undo / redo action.
	/// </summary>
	[Serializable()]
	internal class UndoAction {
		/// <summary>
		/// An unset action has kind None, Start -1 and Length -1, which Clear restores.
		/// </summary>
		public UndoActionKind _action = UndoActionKind.None;
		internal UndoActionKind Action { get => _action; set => _action = value; }

		public string _text = string.Empty;
		internal string Text { get => _text; set => _text = value; }

		public int _start = -1;
		internal int Start { get => _start; set => _start = value; }

		public int _length = -1;
		internal int Length { get => _length; set => _length = value; }

		public UndoAction() { }

		/// <summary>
		/// A negative length is flipped to a forward span, e.g. start 10 with length -3 becomes
		/// start 7 with length 3; a zero length keeps start.
		/// </summary>
		public UndoAction(int start, int length, UndoActionKind action, string text) {
			if (length > 0) {
				Start = start;
				Length = length;
			} else {
				Start = start + length;
				Length = -length;
			}
			Action = action;
			Text = text;
		}

		public void Clear() {
			this.Action = UndoActionKind.None;
			this.Start = -1;
			Length = -1;
			Text = string.Empty;
		}

		/// <summary>
		/// The result is built from the text argument, not from the current Text.
		/// </summary>
		public void AppendText(string text, string addText) {
				Text = text + addText;
		}
	}

	/// <summary>
	/// define a class to manage undo operation.
	/// </summary>
	[Serializable]
	internal class Undo {
		private bool _isValid = false;

		private bool _merge = true;

		private bool _enabled = true;

		/// <summary>
		/// The single held action; TryMerge mutates this instance in place, while a non-merged
		/// Record swaps in a new one.
		/// </summary>
		private UndoAction _undoActionHistory = new UndoAction();
		/// <summary>
		/// cleat all
		/// </summary>
		public void Reset() {
			// The clear is done in place, so an action returned earlier by TakeUndoAction and
			// still referenced is cleared too.
			_undoActionHistory.Clear();
			_isValid = false;
		}

		/// <summary>
		/// combind changing
		/// </summary>
		/// <param name="changing"></param>
		/// <returns></returns>
		public static TextChanging Merge(TextChanging[] changing) {
			if (changing.Length == 1) {
				return changing[0];
			} else if (changing.Length == 0) {
				return TextChanging.Empty;
			} else {
				int index = 0;
				int length = 0;
				string text = string.Empty;
				index = changing[0].Start;
				length = changing[0].Length;
				text = changing[0].Text;
				// end is the end of the merged text, recomputed before each change is tested.
				int end;
				for (int i = 1, count = changing.Length; i < count; i++) {
					end = index + (text == null ? 0 : text.Length);
					int start = changing[i].Start;
					if (changing[i].Text == null) continue;
					if (start > index && start < end) continue;
					if (start > end) break;
					// Prepend example: merged start 5 text "xyz", change start 3 length 4 text
					// "ab"; offset 2, new start 3, text "ab" + "z".
					if (start < index) {
						if (start + changing[i].Length < index) break;
						int offset = (index - changing[i].Start);
						length += offset;
						index = changing[i].Start;
						text = changing[i].Text + text.Substring(changing[i].Length - offset);
					} else {
						length += changing[i].Length;
						text += changing[i].Text;
					}
				}
				return new TextChanging(index, length, text);
			}
		}

		/// <summary>
		/// When disabled, Record is ignored and TakeUndoAction returns a new empty action without
		/// changing any state.
		/// </summary>
		public bool Enable {
			get { return _enabled; }
			set { _enabled = value; }
		}
		/// <summary>
		/// indicate whether or not to mergh undo or redo action.
		/// </summary>
		public bool IsMerged {
			get { return _merge; }
			set { _merge = value; }
		}
		/// <summary>
		/// Becomes true when Record stores a new action, stays true through merges, and becomes
		/// false after TakeUndoAction or Reset.
		/// </summary>
		public bool CanUndo {
			get { return _isValid; }
		}
		/// <summary>
		/// add a undo action.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="start"></param>
		/// <param name="length"></param>
		/// <param name="text"></param>
		public void Record(UndoActionKind action, int start, int length, string text) {
			if (!_enabled) {
                return;
			}
			
			// The constructor has already normalized a negative length, so merge comparisons see
			// forward spans.
			UndoAction undoAction = new UndoAction(start, length, action, text);
			if (_merge && TryMerge(_undoActionHistory, undoAction)) {
				return;
			}
			
			// Only reached when no merge happened; a successful merge already required the held
			// action to be valid.
			_isValid = true;
			_undoActionHistory = undoAction;
		}
		
		/// <summary>
		/// get a undo action.
		/// </summary>
		/// <returns></returns>
		public UndoAction TakeUndoAction() {
			if (!_enabled) return new UndoAction();
			_isValid = false;
			return _undoActionHistory;
		}

		/// <summary>
		/// The before action is mutated in place, and nothing merges while no valid action is held.
		/// Adjacent selections grow; consecutive inserts join forward or backward; an insert
		/// followed by a selection or delete at its position becomes a delete; adjacent deletes or
		/// backspaces extend.
		/// </summary>
		public bool TryMerge(UndoAction before, UndoAction after) {
			if (!_isValid) return false;
			switch (before.Action) {
                    case UndoActionKind.Selection:
                        if (after.Action == UndoActionKind.Selection) {
                            if (before.Start == after.Start) {
                                before.Length += after.Length;
                                return true;
                            } else if (before.Start + before.Length == after.Start) {
                                before.Length += after.Length;
                                return true;
                            }
                        }
                        break;
                    case UndoActionKind.Insert:
                        switch (after.Action) {
                            case UndoActionKind.Selection:
                                if (before.Start == after.Start) {
                                    before.Action = UndoActionKind.Delete;
                                    before.Length = after.Length;
                                    return true;
                                }
                                break;
                            case UndoActionKind.Insert:
                                if (before.Start == after.Start) {
                                    before.Text += after.Text;
                                    before.Length += after.Length;
                                    return true;
                                } else if (before.Start == after.Start + after.Length) {
                                    before.Text = after.Text + before.Text;
                                    before.Start = after.Start;
                                    before.Length += after.Length;
                                    return true;
                                }
                                break;
                            case UndoActionKind.Delete:
                            case UndoActionKind.Back:
                                if (before.Start == after.Start) {
                                    before.Action = UndoActionKind.Delete;
                                    before.Text += after.Text;
                                    // Here the length is replaced by the delete's length, not
                                    // added to it.
                                    before.Length = after.Length;
                                    return true;
                                } else if (before.Start == after.Start + after.Length) {
                                    before.Action = UndoActionKind.Delete;
                                    before.Text = after.Text + before.Text;
                                    before.Start = after.Start;
                                    before.Length = after.Length;
                                    return true;
                                }
                                break;
                        }
                        break;
                    case UndoActionKind.Delete:
                    case UndoActionKind.Back:
                        switch (after.Action) {
                            case UndoActionKind.Selection:
                                if (before.Start + before.Length == after.Start) {
                                    before.Length += after.Length;
                                    return true;
                                } else if (before.Start == after.Start) {
                                    before.Length += after.Length;
                                    return true;
                                }
                                break;
                            case UndoActionKind.Delete:
                            case UndoActionKind.Back:
                                // Example: delete at 3 length 2, then delete at 5 length 1: 3 + 2
                                // = 5, giving start 3 length 3 with the texts joined.
                                if (before.Start + before.Length == after.Start) {
                                    before.Text += after.Text;
                                    before.Length += after.Length;
                                    return true;
                                } else if (before.Start == after.Start + after.Length) {
                                    before.Text = after.Text + before.Text;
                                    before.Start = after.Start;
                                    before.Length += after.Length;
                                    return true;
                                }
                                break;
                        }
                        break;
                }
			return false;
		}
	}
}
