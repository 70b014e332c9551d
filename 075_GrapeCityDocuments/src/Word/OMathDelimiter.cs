/*
 * Models a delimiter math structure: an Items collection of elements enclosed by begin and end
 * characters and split by a separator character, with Grow and Shape controlling sizing. Every
 * setting lives in a nullable field, so the getters fall back to '(', ')', '│' and Grow true,
 * while the Has properties report explicit values. Unlike the single-base structs, CreateChildren
 * makes an OMathElementCollection and LoadChildren does nothing; Clone copies the set values and
 * then calls CreateChildren itself.
 */
using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	public class OMathDelimiter : OMathStruct
	{
		private OMathElementCollection _items;

		private string _beginCharacter;

		private string _endCharacter;

		private string _separatorCharacter;

		private bool? _grow;

		private OMathShapeDelimiter? _shape;

		internal OMathDelimiter(Body parentBody)
			: base(parentBody)
		{
		}


		#region OMath API

		/// <summary>
		/// Gets the the type of OMath struct.
		/// </summary>
		/// <value>The type of the struct.</value>
		public override OMathStructType StructType => OMathStructType.Delimiter;


		public OMathElementCollection Items { get => _items; private set => _items = value; }


		public string BeginCharacter
		{
			get => _beginCharacter ?? '('.ToString();
			set
			{
				// Each character setter accepts a string of length 0 or 1; null or a longer string
				// throws.
				if (value == null || value.Length > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message134, null, null, nameof(BeginCharacter)));
				_beginCharacter = value;
			}
		}


		public string EndCharacter
		{
			get => _endCharacter ?? ')'.ToString();
			set
			{
				if (value == null || value.Length > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message134, null, null, nameof(EndCharacter)));
				_endCharacter = value;
			}
		}


		public string SeparatorCharacter
		{
			get => _separatorCharacter ?? '│'.ToString();
			set
			{
				if (value == null || value.Length > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message134, null, null, nameof(SeparatorCharacter)));
				_separatorCharacter = value;
			}
		}


		public bool Grow
		{
			get => _grow ?? true;
			set => _grow = value;
		}


		public OMathShapeDelimiter Shape
		{
			// When Grow is false this reads Match whatever is stored; when Grow is true and no
			// shape is stored, it reads the enum's default value.
			get => Grow ? _shape.GetValueOrDefault() : OMathShapeDelimiter.Match;
			set => _shape = value;
		}


		#endregion OMath API


		#region Overrides

		internal override void CreateChildren()
		{
			Items = new OMathElementCollection(this);
		}

		#endregion Overrides


		#region Internal Implementation

		internal bool HasBeginCharacter => _beginCharacter != null;


		internal bool HasEndCharacter => _endCharacter != null;


		internal bool HasSeparatorCharacter => _separatorCharacter != null;


		internal bool HasGrow => _grow != null;


		internal bool HasShape => _shape != null;


		internal override void LoadChildren()
		{
		}


		internal override ContentObject Clone(Body parent)
		{
			var delimiter = new OMathDelimiter(parent);
			if (HasBeginCharacter)
				delimiter._beginCharacter = _beginCharacter;

			if (HasEndCharacter)
				delimiter._endCharacter = _endCharacter;

			if (HasSeparatorCharacter)
				delimiter._separatorCharacter = _separatorCharacter;
			if (HasGrow)
				delimiter._grow = _grow.Value;

			if (HasShape)
				delimiter._shape = _shape.Value;

			// Gives the clone its own Items collection, bound to the clone rather than to this
			// delimiter.
			delimiter.CreateChildren();

			return delimiter;
		}

		#endregion Internal Implementation

	}
}
