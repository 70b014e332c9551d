/*
 * Models a bar math structure over one Base element, with a Position that reads Bottom until it is
 * set. The nullable _position lets HasPosition separate an explicit value from the default.
 * CreateChildren makes and inserts a new Base, LoadChildren picks it up through GetBase, and
 * Remove deletes Base before the struct.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	public class OMathBar : OMathStruct
	{
		private OMathVerticalJustification? _position;

		private OMathElement _base;

		internal OMathBar(Body parentBody)
			: base(parentBody)
		{
		}


		#region OMath API

		/// <summary>
		/// Gets the the type of OMath struct.
		/// </summary>
		/// <value>The type of the struct.</value>
		public override OMathStructType StructType => OMathStructType.Bar;


		public OMathElement Base { get => _base; private set => _base = value; }


		public OMathVerticalJustification Position
		{
			get => _position ?? OMathVerticalJustification.Bottom;
			set => _position = value;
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

		internal bool HasPosition => _position != null;


		internal override void LoadChildren()
		{
			Base = GetBase();
		}


		internal override ContentObject Clone(Body parent)
		{
			var bar = new OMathBar(parent);
			// Copies the position only when stored, so an unset source gives a clone whose
			// HasPosition is still false.
			if (HasPosition)
				bar._position = _position.Value;

			return bar;
		}

		#endregion Internal Implementation

	}
}
