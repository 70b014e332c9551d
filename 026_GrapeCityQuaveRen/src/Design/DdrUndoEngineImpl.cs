/*
 * Adapts an UndoService taken from the service provider to IUndoEngine. Counts, undo, redo and
 * clear are forwarded to it, and its UndoListChanged and Undone events are re-raised as Changed
 * with this adapter as sender. Dispose detaches those two handlers.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DdrUndoEngineImpl : IUndoEngine, IDisposable
	{
		private readonly UndoService _undoService;

		public DdrUndoEngineImpl(IServiceProvider provider)
		{
			if (provider == null)
				throw new ArgumentNullException(nameof(provider));
			_undoService = (UndoService)provider.GetService(typeof(UndoService));
			_undoService.UndoListChanged += OnChanged;
			_undoService.Undone += OnChanged;
		}

		private void OnChanged(object sender, EventArgs e)
		{
			Changed?.Invoke(this, e);
		}

		public int UndoCount
		{
			get { return _undoService.UndoCount; }
		}

		public string GetUndoName(int index)
		{
			var array = _undoService.GetUndoListNames();
			// Index 0 maps to the last array entry, so with names {a, b, c} index 0 gives c and
			// index 2 gives a; GetRedoName maps its array the same way.
			return array[array.Length - index - 1];
		}

		public int RedoCount
		{
			get { return _undoService.RedoCount; }
		}

		public string GetRedoName(int index)
		{
			var array = _undoService.GetRedoListNames();
			return array[array.Length - index - 1];
		}

		public void DoUndo()
		{
			_undoService.Undo();
		}

		public void DoRedo()
		{
			_undoService.Redo();
		}

		public void Clear()
		{
			_undoService.Clear();
		}

		public event EventHandler Changed;

		public void Dispose()
		{
			_undoService.UndoListChanged -= OnChanged;
			_undoService.Undone -= OnChanged;
		}
	}
}
