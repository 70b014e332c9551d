/*
 * Models an accent math structure with a single Base element and an optional accent character. The
 * character is kept in a nullable field, so an unset value reads back as U+0302, and HasCharacter
 * tells whether one was stored. CreateChildren builds a fresh Base and inserts it at the end of
 * this struct, LoadChildren takes it from GetBase instead, and Remove deletes Base before the
 * struct itself.
 */
using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	public class OMathAccent : OMathStruct
	{
		private string _character;

		private OMathElement _base;

		internal OMathAccent(Body parentBody)
			: base(parentBody)
		{
		}


		#region OMath API

		/// <summary>
		/// Gets the the type of OMath struct.
		/// </summary>
		/// <value>The type of the struct.</value>
		public override OMathStructType StructType => OMathStructType.Accent;


		public OMathElement Base { get => _base; private set => _base = value; }


		public string Character
		{
			get => _character ?? '\u0302'.ToString();
			set
			{
				// Only null or a string longer than one char is rejected, so lengths 0 and 1 both
				// pass and are stored.
				if (value == null || value.Length > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message134, null, null, nameof(Character)));
				_character = value;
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
			Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
			Base.Insert(this, InsertLocation.End, false, false);
		}


		#endregion Overrides


		#region Internal Implementation

		internal bool HasCharacter => _character != null;


		internal override void LoadChildren()
		{
			Base = GetBase();
		}


		internal override ContentObject Clone(Body parent)
		{
			var accent = new OMathAccent(parent);
			// Copies the character only when one was stored, so the clone keeps the same
			// explicit-or-default state; Base is not created by this method.
			if (HasCharacter)
				accent._character = _character;
			return accent;
		}

		#endregion Internal Implementation

	}
}
