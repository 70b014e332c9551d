/*
 * Extends ValidateContext with the state one validation pass carries: the input text and value,
 * which item and action collections apply, default and real-time flags, and the outputs (invalid
 * items, a message string, whether focus should be held). InvalidItems and Actions are created on
 * first read and never return null. ValidateItems can stay null, and HasValidateItems and
 * HasActions test contents without allocating anything. ValidationEvidence only keeps the
 * validator it was built with.
 */
using System.Collections;
using System.Diagnostics;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[DebuggerNonUserCode]
	internal class InternalValidateContext : ValidateContext
	{
		private ValidationEvidence _evidence;
		private bool _needPreventFocus;
		private string _invalidMessage;
		private ValueProcessOption _valueProcess;

		public string Text;
		public object Value;

		public bool UseDefaultValidateItems;
		public bool UseDefaultActions;

		public bool SupportRealTimeValidating;
		public bool IsRealTimeValidating;

		/// <summary>
		/// Forwards to the evidence object, so Evidence must be assigned first or this throws
		/// NullReferenceException.
		/// </summary>
		public void CheckEvidence()
		{
			_evidence.CheckEvidence();
		}

		public ValidationEvidence Evidence
		{
			get
			{
				return _evidence;
			}
			internal set
			{
				_evidence = value;
			}
		}

		private NamedObjectCollection<ValidateAction> _actions;
		private CollectionBase _validateItems;
		private ArrayList _invalidItems;
		private bool _ignoreValueProcessAction;

		public bool IgnoreValueProcessAction
		{
			get { return _ignoreValueProcessAction; }
			set { _ignoreValueProcessAction = value; }
		}

		/// <summary>
		/// Built on first access, so callers can Add failed items without a null check; reading it
		/// on a pass with no failures still allocates an empty list.
		/// </summary>
		public ArrayList InvalidItems
		{
			get
			{
				if (_invalidItems == null)
					_invalidItems = new ArrayList();
				return _invalidItems;
			}
		}

		public bool HasValidateItems
		{
			get { return _validateItems != null && _validateItems.Count > 0; }
		}

		/// <summary>
		/// Reads the field rather than Actions, so asking does not create an empty collection as a
		/// side effect.
		/// </summary>
		public bool HasActions
		{
			get { return _actions != null && _actions.Count > 0; }
		}

		/// <summary>
		/// Setting null is allowed: the next get replaces it with a new empty
		/// ValidateActionCollection.
		/// </summary>
		public NamedObjectCollection<ValidateAction> Actions
		{
			get
			{
				if (_actions == null)
					_actions = new ValidateActionCollection();
				return _actions;
			}
			set
			{
				_actions = value;
			}
		}

		public CollectionBase ValidateItems
		{
			get { return _validateItems; }
			set { _validateItems = value; }
		}

		public string InvalidMessages
		{
			get { return _invalidMessage; }
			set { _invalidMessage = value; }
		}

		public bool NeedPreventFocus
		{
			get { return _needPreventFocus; }
			set { _needPreventFocus = value; }
		}

		public ValueProcessOption ValueProcess
		{
			get { return _valueProcess; }
			set { _valueProcess = value; }
		}

		internal class ValidationEvidence
		{
			private object _validator;
			public ValidationEvidence(object validator)
			{
				_validator = validator;
			}

			public void CheckEvidence()
			{
			}
		}
	}
}
