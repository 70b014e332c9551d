/*
 * Models a border-box math structure around one Base element, with four flags that hide box sides
 * and four that draw strike lines through it. Each flag is a nullable field that reads back as
 * false when unset, and a matching Has property reports whether it was set explicitly.
 * CreateChildren builds and inserts the Base for a new struct, LoadChildren obtains it through
 * GetBase for an existing one, and Clone copies only the flags that are set.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	public class OMathBorderBox : OMathStruct
	{
		/// <summary>
		/// Null means not set, and the getter then reads false; assigning false still stores a
		/// value and turns HasHideBottom true, and the same holds for every flag below.
		/// </summary>
		private bool? _hideBottom;

		private bool? _hideLeft;

		private bool? _hideRight;

		private bool? _hideTop;

		private bool? _strikeHorizontal;

		private bool? _strikeVertical;

		private bool? _strikeBottomLeftToTopRight;

		private bool? _strikeTopLeftToBottomRight;

		private OMathElement _base;

		internal OMathBorderBox(Body parentBody)
			: base(parentBody)
		{
		}


		#region OMath API

		/// <summary>
		/// Gets the the type of OMath struct.
		/// </summary>
		/// <value>The type of the struct.</value>
		public override OMathStructType StructType => OMathStructType.BorderBox;


		public OMathElement Base { get => _base; private set => _base = value; }


		public bool HideBottom
		{
			get => _hideBottom ?? false;
			set => _hideBottom = value;
		}


		public bool HideLeft
		{
			get => _hideLeft ?? false;
			set => _hideLeft = value;
		}


		public bool HideRight
		{
			get => _hideRight ?? false;
			set => _hideRight = value;
		}


		public bool HideTop
		{
			get => _hideTop ?? false;
			set => _hideTop = value;
		}


		public bool StrikeHorizontal
		{
			get => _strikeHorizontal ?? false;
			set => _strikeHorizontal = value;
		}


		public bool StrikeVertical
		{
			get => _strikeVertical ?? false;
			set => _strikeVertical = value;
		}


		public bool StrikeBottomLeftToTopRight
		{
			get => _strikeBottomLeftToTopRight ?? false;
			set => _strikeBottomLeftToTopRight = value;
		}


		public bool StrikeTopLeftToBottomRight
		{
			get => _strikeTopLeftToBottomRight ?? false;
			set => _strikeTopLeftToBottomRight = value;
		}


		#endregion OMath API


		#region Overrides

		internal override void Remove(bool fixOwner)
		{
			// Removes the Base element before the struct, so removing a border box also removes
			// its Base content.
			Base.Remove(true);
			base.Remove(fixOwner);
		}

		/// <summary>
		/// Used for a freshly built struct, leaving Base as the last child of this struct; loaded
		/// structs go through LoadChildren instead.
		/// </summary>
		internal override void CreateChildren()
		{
			Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
			Base.Insert(this, InsertLocation.End, false, false);
		}

		#endregion Overrides


		#region Internal Implementation

		internal bool HasHideBottom => _hideBottom != null;


		internal bool HasHideLeft => _hideLeft != null;


		internal bool HasHideRight => _hideRight != null;


		internal bool HasHideTop => _hideTop != null;


		internal bool HasStrikeHorizontal => _strikeHorizontal != null;


		internal bool HasStrikeVertical => _strikeVertical != null;


		internal bool HasStrikeBottomLeftToTopRight => _strikeBottomLeftToTopRight != null;


		internal bool HasStrikeTopLeftToBottomRight => _strikeTopLeftToBottomRight != null;


		internal override void LoadChildren()
		{
			Base = GetBase();
		}


		internal override ContentObject Clone(Body parent)
		{
			var borderBox = new OMathBorderBox(parent);
			// Copies each flag only if it was set, so the clone reports the same Has values as the
			// source; Base is not created by this method.
			if (HasHideBottom)
				borderBox._hideBottom = _hideBottom.Value;

			if (HasHideTop)
				borderBox._hideTop = _hideTop.Value;

			if (HasHideLeft)
				borderBox._hideLeft = _hideLeft.Value;

			if (HasHideRight)
				borderBox._hideRight = _hideRight.Value;

			if (HasStrikeHorizontal)
				borderBox._strikeHorizontal = _strikeHorizontal.Value;

			if (HasStrikeVertical)
				borderBox._strikeVertical = _strikeVertical.Value;

			if (HasStrikeBottomLeftToTopRight)
				borderBox._strikeBottomLeftToTopRight = _strikeBottomLeftToTopRight.Value;

			if (HasStrikeTopLeftToBottomRight)
				borderBox._strikeTopLeftToBottomRight = _strikeTopLeftToBottomRight.Value;

			return borderBox;
		}

		#endregion Internal Implementation

	}
}
