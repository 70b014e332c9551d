/*
 * Stores a shape's bevel as formatting entries under a root key, with defaults that depend on
 * whether the bevel is a root one and on the stored bevel type. Height and Width fall back to 0 or
 * 6, and Type falls back to a stored DefaultType. The Type getter reports Circle when a size is
 * set but the stored type is NoBevel. ApplyPreset sets Type before the sizes, because setting
 * NoBevel clears all formatting; root bevels get preset sizes half those of other bevels.
 * FixInheritedValues writes out DefaultType first, then Type and the sizes that depend on it.
 */
using GrapeCity.Documents.Core;
using System;
namespace GrapeCity.Documents.Word
{
    // BevelType stands in Enums.cs (the version whose values match the file format).

#pragma warning disable 169, 649

    /// <summary>
    /// Specifies a bevel of a shape.
    /// </summary>
    public class Bevel : FormattingBag
    {
        /// <summary>
        /// Selects the root behaviour: sizes default to 0 whatever the type, and ApplyPreset uses
        /// the halved size table.
        /// </summary>
        private readonly bool _isRoot;

        internal Bevel(IFormattingSource2 doc, string rootKey, string defaultKey, bool isRoot)
            : base(doc, rootKey, defaultKey)
        {
            _isRoot = isRoot;
        }

        /// <summary>
        /// Reuses src's default key and root flag, then copies src's formattings into doc.
        /// </summary>
        internal Bevel(IFormattingSource2 doc, string rootKey, Bevel src)
            : this(doc, rootKey, src.FormattingKey, src._isRoot)
        {
            src.CopyFormattingsTo(doc);
        }

        /// <summary>
        /// Specifies the height of the top bevel.
        /// <remarks>
        /// The default value is 6pt. If <see cref="Type"/> is <see cref="BevelType.NoBevel"/> – height is 0.
        /// </remarks>
        /// </summary>
        public float Height
        {
            get
            {
                return GetPropertyFormatting(DefaultHeight);
            }
            set
            {
                // Accepts 0 to 1584 inclusive; a value such as -0.1 or 1584.5 throws before
                // anything is stored.
                if (value < 0 || value > 1584)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 1584f, "Height"));
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Specifies the width of the top bevel. 
        /// <remarks>
        /// The default value is 6pt. If <see cref="Type"/> is <see cref="BevelType.NoBevel"/> – width is 0.
        /// </remarks>
        /// </summary>
        public float Width
        {
            get
            {
                return GetPropertyFormatting(DefaultWidth);
            }
            set
            {
                if (value < 0 || value > 1584)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 1584f, "Width"));
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Specifies the type of bevel that is displayed on the top edge.
        /// <remarks>The default value is <see cref="BevelType.Circle"/>.</remarks>
        /// </summary>
        public BevelType Type
        {
            get
            {
                // The stored value falls back to DefaultType, which itself falls back to NoBevel.
                BevelType type = GetPropertyFormatting(DefaultType);
                // Only NoBevel goes on to the size check. A non-root bevel with no stored type but
                // Width set to 6 reads as Circle; with both sizes at 0 it stays NoBevel.
                if (type != BevelType.NoBevel)
                    return type;
                // Because word 2010 stores the bevel is default. need to set the default to circle.
                if (Width != 0 || Height != 0)
                    return BevelType.Circle;
                return BevelType.NoBevel;
            }
            set
            {
                // Choosing NoBevel first clears every formatting entry of the bevel, sizes
                // included, and only then stores the type.
                if (value == BevelType.NoBevel)
                    Reset();
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Applies a preset bevel type and its dimensions.
        /// </summary>
        /// <param name="type">The preset bevel type.</param>
        public void ApplyPreset(BevelType type)
        {
            // Type is set before the sizes because assigning NoBevel resets the bag, which would
            // erase any sizes written earlier.
            Type = type;
            if (_isRoot)
            {
                // Root sizes are half the non-root ones; for example, Cross is 3 by 5.5 here and 6
                // by 11 below. Types without a case, Circle among them, use 3 by 3.
                switch (type)
                {
                    case BevelType.NoBevel:
                        // Drops the direct sizes so they fall back to DefaultHeight and
                        // DefaultWidth, which are 0 while the stored type is NoBevel.
                        RemoveDirectFormatting(nameof(Height));
                        RemoveDirectFormatting(nameof(Width));
                        break;
                    case BevelType.Cross:
                        Height = 3;
                        Width = 5.5f;
                        break;
                    case BevelType.CoolSlant:
                        Height = 3;
                        Width = 6.5f;
                        break;
                    case BevelType.SoftRound:
                        Height = 2;
                        Width = 6;
                        break;
                    case BevelType.Divot:
                        Height = 5.5F;
                        Width = 5.5f;
                        break;
                    case BevelType.Riblet:
                        Height = 3;
                        Width = 4;
                        break;
                    case BevelType.HardEdge:
                        Height = 3;
                        Width = 4.5f;
                        break;
                    case BevelType.ArtDeco:
                        Height = 3;
                        Width = 4.5f;
                        break;
                    default:
                        Height = 3;
                        Width = 3;
                        break;
                }
            }
            else
            {
                // Non-root table. Unlisted types, Circle among them, get 6 by 6, the same as the
                // non-root default size.
                switch (type)
                {
                    case BevelType.NoBevel:
                        RemoveDirectFormatting(nameof(Height));
                        RemoveDirectFormatting(nameof(Width));
                        break;
                    case BevelType.Cross:
                        Height = 6;
                        Width = 11;
                        break;
                    case BevelType.CoolSlant:
                        Height = 6;
                        Width = 13;
                        break;
                    case BevelType.SoftRound:
                        Height = 4;
                        Width = 12;
                        break;
                    case BevelType.Divot:
                        Height = 11;
                        Width = 11;
                        break;
                    case BevelType.Riblet:
                        Height = 6;
                        Width = 8;
                        break;
                    case BevelType.HardEdge:
                        Height = 6;
                        Width = 9;
                        break;
                    case BevelType.ArtDeco:
                        Height = 6;
                        Width = 9;
                        break;
                    default:
                        Height = 6;
                        Width = 6;
                        break;
                }
            }
        }
        /// <summary>
        /// Resets the bevel to defaults.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }
        #region internal
        internal BevelType DefaultType
        {
            // Falls back to NoBevel when nothing is stored, so a fresh bag reads Type as NoBevel
            // unless a size is set.
            get { return GetPropertyFormatting(BevelType.NoBevel, "DefaultType"); }
            set { SetPropertyFormatting(value, "DefaultType"); }
        }
        protected internal override void FixInheritedValues()
        {
            // DefaultType is handled first because Type falls back to it. Type comes before Height
            // and Width because their defaults depend on the stored type.
            SetFormatting("DefaultType", DefaultType, BevelType.NoBevel);
            SetFormatting<BevelType>("Type", Type, DefaultType);
            SetFormatting("Height", Height, DefaultHeight);
            SetFormatting("Width", Width, DefaultWidth);
        }

        internal bool HasDirectHeight
        {
            get { return HasDirectPropertyFormatting("HasDirectHeight"); }
        }
        internal bool HasDirectWidth
        {
            get { return HasDirectPropertyFormatting("HasDirectWidth"); }
        }
        internal bool HasDirectType
        {
            get { return HasDirectPropertyFormatting("HasDirectType"); }
        }
        #endregion

        private protected bool IsRoot
        {
            get { return _isRoot; }
        }

        private protected float DefaultHeight
        {
            get
            {
                // Reads the raw stored type rather than the Type property, because the Type getter
                // reads Width and Height and would recurse back here. For example, a non-root
                // bevel with stored Cross gives 6, while a root bevel, or a stored NoBevel, gives
                // 0.
                if (_isRoot || GetFormatting<BevelType>("Type", BevelType.NoBevel) == BevelType.NoBevel)
                    return 0;
                return 6;
            }
        }
        private protected float DefaultWidth
        {
            get
            {
                if (_isRoot || GetFormatting<BevelType>("Type", BevelType.NoBevel) == BevelType.NoBevel)
                    return 0;
                return 6;
            }
        }
    }

#pragma warning restore 169, 649
}
