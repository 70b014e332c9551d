using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Undo engine of the section report designer: the framework's UndoEngine records each change
	/// (or each transaction) made through the designer host as an undo unit, serialized through
	/// the host's ComponentSerializationService; this keeps the units on an undo and a redo stack
	/// for the UndoManager. A new change clears the redo stack.
	/// </summary>
	internal sealed class ArUndoEngineImpl : UndoEngine, IUndoEngine
	{
		private readonly List<UndoUnit> _undoUnits = new List<UndoUnit>();
		private readonly List<UndoUnit> _redoUnits = new List<UndoUnit>();

		public ArUndoEngineImpl(IServiceProvider provider)
			: base(provider)
		{
		}

		public event EventHandler Changed;

		/// <summary>Index 0 is the oldest change, as the UndoManager counts.</summary>
		public int UndoCount => _undoUnits.Count;

		public string GetUndoName(int index) => _undoUnits[index].Name;

		/// <summary>Index 0 is the change that Redo would bring back next.</summary>
		public int RedoCount => _redoUnits.Count;

		public string GetRedoName(int index) => _redoUnits[_redoUnits.Count - index - 1].Name;

		protected override void AddUndoUnit(UndoUnit unit)
		{
			_undoUnits.Add(unit);
			_redoUnits.Clear();
			OnChanged();
		}

		public void DoUndo()
		{
			if (_undoUnits.Count == 0)
				return;
			var unit = _undoUnits[_undoUnits.Count - 1];
			_undoUnits.RemoveAt(_undoUnits.Count - 1);
			unit.Undo();
			_redoUnits.Add(unit);
			OnChanged();
		}

		/// <summary>An undo unit undone a second time puts its change back.</summary>
		public void DoRedo()
		{
			if (_redoUnits.Count == 0)
				return;
			var unit = _redoUnits[_redoUnits.Count - 1];
			_redoUnits.RemoveAt(_redoUnits.Count - 1);
			unit.Undo();
			_undoUnits.Add(unit);
			OnChanged();
		}

		public void Clear()
		{
			_undoUnits.Clear();
			_redoUnits.Clear();
			OnChanged();
		}

		private void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}
}
