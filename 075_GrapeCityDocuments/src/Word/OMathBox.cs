/*
 * Models a box math structure around one Base element, with nullable flags for alignment point,
 * differential, operator emulation and no-break, plus a break position. IsAlignmentPoint, NoBreak
 * and BreakAt return their stored values only while IsOperatorEmulator is true; otherwise they
 * read false, true and -1. Base is created and inserted for new structs, loaded through GetBase
 * otherwise, and removed before the struct.
 */
using System;
using GrapeCity.Documents.Core;


namespace GrapeCity.Documents.Word
{
	public class OMathBox : OMathStruct
	{
		private bool? _isAlignmentPoint;

		private bool? _isDifferential;

		private bool? _isOperatorEmulator;

		private bool? _noBreak;

		/// <summary>
		/// Starts at -1 rather than null, and the setter only stores ints, so it always has a value
		/// and Clone always copies it.
		/// </summary>
		private int? _breakAt = -1;

		private OMathElement _base;

		internal OMathBox(Body parentBody)
			: base(parentBody)
		{
		}


		#region OMath API

		/// <summary>
		/// Gets the the type of OMath struct.
		/// </summary>
		/// <value>The type of the struct.</value>
		public override OMathStructType StructType => OMathStructType.Box;


		public OMathElement Base { get => _base; private set => _base = value; }


		public bool IsAlignmentPoint
		{
			// Example: with true stored and IsOperatorEmulator false this reads false; once
			// IsOperatorEmulator is set true it reads true.
			get => IsOperatorEmulator ? (_isAlignmentPoint ?? false) : false;
			set => _isAlignmentPoint = value;
		}


		public bool IsDifferential
		{
			get => _isDifferential ?? false;
			set => _isDifferential = value;
		}


		public bool IsOperatorEmulator
		{
			get => _isOperatorEmulator ?? false;
			set => _isOperatorEmulator = value;
		}


		/// <summary>
		/// Reads back true unless the box emulates an operator; then the stored value applies,
		/// defaulting to true when unset.
		/// </summary>
		public bool NoBreak
		{
			get => IsOperatorEmulator ? (_noBreak ?? true) : true;
			set => _noBreak = value;
		}


		public int BreakAt
		{
			get => IsOperatorEmulator ? _breakAt ?? -1 : -1;
			set
			{
				// Accepts -1 through 255, so 256 or -2 throws. A valid value is stored even while
				// IsOperatorEmulator is false, but the getter then returns -1.
				if (value < -1 || value > 255)
					throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, -1, 255));
				_breakAt = value;
			}
		}




		#endregion OMath API


		#region Overrides

		internal override void Remove(bool fixOwner)
		{
			Base.Remove(true);
			base.Remove(fixOwner);
		}


		internal override void CreateChildren()
		{
			Base = new OMathElement(ParentBody, OMathElementType.Base, true, 0);
			Base.Insert(this, InsertLocation.End, false, false);
		}


		#endregion Overrides


		#region Internal Implementation

		internal bool HasAlignmentPoint => _isAlignmentPoint != null;


		internal bool HasDifferential => _isDifferential != null;


		internal bool HasOperatorEmulator => _isOperatorEmulator != null;


		internal bool HasNoBreak => _noBreak != null;


		internal override void LoadChildren()
		{
			Base = GetBase();
		}


		internal override ContentObject Clone(Body parent)
		{
			var box = new OMathBox(parent);
			if (HasAlignmentPoint)
				box._isAlignmentPoint = _isAlignmentPoint.Value;

			if (HasDifferential)
				box._isDifferential = _isDifferential.Value;

			if (HasOperatorEmulator)
				box._isOperatorEmulator = _isOperatorEmulator.Value;

			if (HasNoBreak)
				box._noBreak = _noBreak.Value;

			if(_breakAt.HasValue)
				box._breakAt = _breakAt.Value;

			return box;
		}

		#endregion Internal Implementation

	}
}
