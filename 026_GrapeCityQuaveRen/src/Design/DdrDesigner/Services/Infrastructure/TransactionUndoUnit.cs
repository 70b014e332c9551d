using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// Undo unit for transaction
	/// </summary>
	internal sealed class TransactionUndoUnit : UndoService.UndoUnit
	{
		/// <summary>
		/// Name for transaction
		/// </summary>
		private const string DefaultActionName = "Edit Components";

		/// <summary>
		/// List with transacted changes
		/// </summary>
		private readonly ArrayList _transactedChanges;

		/// <summary>
		/// Transaction name
		/// </summary>
		private string _transactionName;

		/// <summary>
		/// Flag of change transaction
		/// </summary>
		private bool _swapped;

		#region Ctors

		/// <summary>
		/// </summary>
		/// <param name="undoService">Reference to parent undo service</param>
		/// <param name="transactionDescription">Name of transaction</param>
		/// <param name="transactedChanges">Collection with transacted changes of this unit</param>
		/// <exception cref="ArgumentNullException"><paramref name="transactedChanges"/> is null</exception>
		public TransactionUndoUnit(UndoService undoService, string transactionDescription, ICollection transactedChanges, string transactionName) : base(undoService, transactionDescription)
		{
			if (transactedChanges == null)
				throw new ArgumentNullException("transactedChanges");

			// The changes are copied, so later edits to the caller's collection do not reach this
			// unit; Invert reverses only this copy.
			_transactedChanges = new ArrayList(transactedChanges);
			_transactionName = transactionName;
		}

		/// <summary>
		/// </summary>
		/// <param name="undoService">Reference to parent undo service</param>
		/// <param name="transactionDescription">Name of transaction</param>
		/// <param name="transactedChanges">Collection with transacted changes of this unit</param>
		/// <exception cref="ArgumentNullException"><paramref name="transactedChanges"/> is null</exception>
		public TransactionUndoUnit(UndoService undoService, string transactionDescription, ICollection transactedChanges) : this(undoService, transactionDescription, transactedChanges, null)
		{
		}
		#endregion

		/// <summary>
		/// Inverts the undo operations.
		/// <para>
		/// This is used when we undo a transacted change, the undo unit (i.e. 'this')
		/// is added to the redo stack as its being processed. However for transacted changes
		/// we want to convert this into an redo operation. The easiest way to do it is to invert
		/// the list of undo operations.
		/// </para>
		/// </summary>
		internal void Invert()
		{
			_transactedChanges.Reverse();
		}

		/// <summary>
		/// Processes the undo operations in the item list.
		/// <para>Use the UndoItems class that is just a wrapper to enumerate the collection.</para>
		/// </summary>
		protected override void UndoCore()
		{
			var undoItems = new UndoItems(this);

			foreach (ITransactedChange item in undoItems)
			{
				if (item != null)
				{
					// Null entries and entries that are not ITransactedChange are skipped; Current
					// yields null for the latter.
					item.Swap();
				}
			}
			// The flag flips after each pass, so the next undo or redo walks the list in the
			// opposite direction.
			_swapped = !_swapped;
		}

		public override string DisplayName
		{
			get
			{
				// The name is computed once and cached; an explicitly passed non-empty name is
				// never replaced.
				if (string.IsNullOrEmpty(_transactionName))
					_transactionName = GetTransactionName();
				return _transactionName;
			}
		}

		/// <summary>
		/// Parse transacted changes for formation name of transaction
		/// </summary>
		/// <returns>Name of transaction</returns>
		private string GetTransactionName()
		{
			if (_transactedChanges == null || _transactedChanges.Count == 0)
				return DefaultActionName;

			if (_transactedChanges.Count == 1)
			{
				var tac = _transactedChanges[0] as TransactedChange;
				return tac == null ? DefaultActionName : tac.ActionName;
			}

			var components = new List<IComponent>();
			var sameAction = true;
			for (var i = 0; i < _transactedChanges.Count; i++)
			{	
				// Any change of change type, or of property name between two property changes,
				// makes the unit a generic edit instead of a named action.
				if (i > 0 && ((_transactedChanges[i].GetType() != _transactedChanges[i - 1].GetType()) ||
					(_transactedChanges[i] is TransactedPropertyChange &&
					((TransactedPropertyChange)_transactedChanges[i]).PropertyDescriptor.Name != 
					((TransactedPropertyChange)_transactedChanges[i - 1]).PropertyDescriptor.Name) 
					))
					sameAction = false;
				var tac = _transactedChanges[i] as TransactedChange;
				// Each component is counted once, so three edits to one control still read as a
				// single component.
				if (tac != null && tac.Component != null && !components.Contains(tac.Component))
					components.Add(tac.Component);
			}
			string action = null;
			if (sameAction)
			{
				if (_transactedChanges[0] is TransactedPropertyChange)
				{
					var pd = ((TransactedPropertyChange)_transactedChanges[0]).PropertyDescriptor;
					if (pd != null)
						switch (pd.Name)
						{
							case "ComponentBounds":
							case "ComponentSize":
								action = ActionsName.Size.ToString();
								break;
							case "ComponentLocation":
								action = ActionsName.Move.ToString();
								break;
							case "ComponentName":
								action = ActionsName.Rename.ToString();
								break;
							default:
								// For example, changing "Text" gives an action like "Set 'Text'
								// for", followed by the component part.
								action = $"{ActionsName.Set} '{pd.Name}' for";
								break;
						}
				}
				else if (_transactedChanges[0] is TransactedAddRemoveComponentChange)
				{
					action = ((TransactedAddRemoveComponentChange)_transactedChanges[0]).WasComponentCreated ?
						ActionsName.Create.ToString() : ActionsName.Delete.ToString();
				}
			}

			if (string.IsNullOrEmpty(action))
				action = ActionsName.Edit.ToString();
			// One component gives "Move TextBox"; several give "Move 3 Components"; none gives
			// "Edit 0 Components".
			if (components.Count == 1)
				return $"{action} {components[0].GetType().Name}";
			return $"{action} {components.Count} {"Components"}";
		}

		#region UndoItems

		/// <summary>
		/// Helper internal class for list enumerating
		/// </summary>
		private sealed class UndoItems
		{
			/// <summary>
			/// Reference to undo unit
			/// </summary>
			private readonly TransactionUndoUnit _undoUnit;

			/// <summary>
			/// First index in list
			/// </summary>
			private readonly int _firstItem;

			/// <summary>
			/// Last index in list
			/// </summary>
			private readonly int _lastItem;

			/// <summary>
			/// Current index in list
			/// </summary>
			private int _currentItem;

			/// <summary>
			/// .ctor
			/// </summary>
			public UndoItems(TransactionUndoUnit undoUnit)
			{
				if (undoUnit == null)
					return;

				_undoUnit = undoUnit;
				_firstItem = 0;
				_lastItem = undoUnit._transactedChanges.Count - 1;
				// The index starts one outside the range so the first MoveNext lands on the first
				// item to process: the last item when not swapped, the first when swapped. With
				// three changes, unswapped starts at 3 and visits 2, 1, 0.
				_currentItem = undoUnit._swapped ? _firstItem - 1 : _lastItem + 1;
			}

			/// <summary>
			/// Gets an enumerator for current instance.
			/// </summary>
			public UndoItems GetEnumerator()
			{
				// Returning itself lets foreach use this object's MoveNext and Current without
				// implementing IEnumerable; each instance is good for one pass only.
				return this;
			}

			/// <summary>
			/// Gets the current element in the collection.
			/// </summary>
			public ITransactedChange Current
			{
				get
				{
					return _undoUnit._transactedChanges[_currentItem] as ITransactedChange;
				}
			}

			/// <summary>
			/// Advances the enumerator to the next element of the collection.
			/// </summary>
			/// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection</returns>
			public bool MoveNext()
			{
				if (_undoUnit._swapped)
				{
					return ++_currentItem <= _lastItem;
				}
				return --_currentItem >= _firstItem;
			}
		}
		#endregion
	}
}
