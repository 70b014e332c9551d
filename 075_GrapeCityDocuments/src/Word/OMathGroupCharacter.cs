using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an OMath group character.
    /// </summary>
    public class OMathGroupCharacter : OMathStruct
    {
        string _charOverridden;
        OMathVerticalJustification? _pos;
        OMathVerticalJustification? _vertJc;

        /// <summary>
        /// Gets the type of the math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.GroupCharacter;

        /// <summary>
        /// Gets or sets the math element containing the group character's base.
        /// </summary>
        public OMathElement Base { get; private set; }

        /// <summary>
        /// <para>Gets or sets a string containing a unicode character of the group character.</para>
        /// <para>The default value is the unicode character of ⏟ U+23DF (BOTTOM CURLY BRACKET).</para>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the value of the property
        /// is null or the length of the string is more than 1.</exception>
        public string Character
        {
            // An unset character reads as U+23DF, BOTTOM CURLY BRACKET.
            get => _charOverridden ?? '⏟'.ToString();
            set
            {
                // An empty string passes this check, since only null and strings longer than one
                // character are rejected.
                if (value == null || value.Length > 1)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message134, null, null, nameof(Character)));
                _charOverridden = value;
            }
        }

        /// <summary>
        /// Gets or sets the position of the group character.
        /// </summary>
        public OMathVerticalJustification Position
        {
            // An unset position reads as Bottom, whereas an unset vertical justification reads as
            // the enum's default value.
            get => _pos ?? OMathVerticalJustification.Bottom;
            set => _pos = value;
        }

        /// <summary>
        /// Gets or sets the vertical justification of the group character.
        /// </summary>
        public OMathVerticalJustification VerticalJustification
        {
            get => _vertJc ?? default(OMathVerticalJustification);
            set => _vertJc = value;
        }

        internal override void Remove(bool inUpdate)
        {
            Base.Remove(true);
            base.Remove(inUpdate);
        }

        internal override void CreateChildren()
        {
            // The base may be resized within -2 to 2 half-points around its default of zero.
            Base = new OMathElement(ParentBody, OMathElementType.Base, canChangeRelativeSize: true, defaultRelativeSize: 0);
            Base.Insert(this, InsertLocation.End, false, false);
        }

        internal bool HasCharacter => _charOverridden != null;

        internal bool HasPosition => _pos != null;

        internal bool HasVerticalJustification => _vertJc != null;

        internal override void LoadChildren()
        {
            Base = GetBase();
        }

        internal override ContentObject Clone(Body body)
        {
            var o = new OMathGroupCharacter(body);

            // The character string is copied by reference, which is harmless because strings
            // cannot be changed.
            if (HasCharacter)
                o._charOverridden = _charOverridden;
            if (HasPosition)
                o._pos = _pos.Value;
            if (HasVerticalJustification)
                o._vertJc = _vertJc.Value;

            return o;
        }

        internal OMathGroupCharacter(Body parent) : base(parent) { }
    }
}
