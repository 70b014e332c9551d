using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Contains properties for indentation of a paragraph.
    /// </summary>
    public class Indentation : FormattingBag
    {
        internal Indentation(IFormattingSource2 parent, string rootKey)
            : base(parent, rootKey)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the right indentation is to be automatically adjusted to compensate 
        /// for the extra space that is not available if the paragraph contains a table which extends into the right margin.
        /// </summary>
        public bool AutoAdjustRightIndent
        {
            get
            {
                // When nothing is set at any level, this defaults to true; the other properties
                // default to false or 0.
                return GetPropertyFormatting<bool>(true);
            } 
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the first line indent in character unit.
        /// When set to a a non-zero value, the <see cref="FirstLineIndent"/> is set to 0.
        /// </summary>
        public float CharacterUnitFirstLineIndent
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            }
            // Point and character first-line indents exclude each other. The other form's direct
            // value is removed before the new value is stored.
            set
            {
                RemoveDirectFormatting("FirstLineIndent");
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the left indentation in character units.
        /// </summary>
        public float CharacterUnitLeftIndent
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            } 
            set
            {
                SetPropertyFormatting(value);
            }
        }
        

        /// <summary>
        /// Gets or sets the right indentation in character units.
        /// </summary>
        public float CharacterUnitRightIndent
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            } 
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the first line indent.
        /// When set to a a non-zero value, the <see cref="CharacterUnitFirstLineIndent"/> is set to 0.
        /// </summary>
        public float FirstLineIndent
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            }
            // Setting this removes any direct CharacterUnitFirstLineIndent, even when the new
            // value is 0.
            set
            {
                RemoveDirectFormatting("CharacterUnitFirstLineIndent");
                SetPropertyFormatting(value);
            }
        }
        
        /// <summary>
        /// Gets or sets the left indentation.
        /// </summary>
        public float LeftIndent
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the specified paragraph's left indentation
        /// and right indentation are flipped when the paragraph appears on an odd numbered page.
        /// </summary>
        public bool MirrorIndents
        {
            get
            {
                return GetPropertyFormatting<bool>(false);
            } 
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the right indentation.
        /// </summary>
        public float RightIndent
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Clears indentation formatting.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
        }

        /// <summary>
        /// The returned object is bound to parent, and this bag's formatting is copied into parent
        /// itself.
        /// </summary>
        internal Indentation CreateChild(IFormattingSource2 parent, string rootKey)
        {
            var ind = new Indentation(parent, rootKey);
            CopyFormattingsTo(parent);
            return ind;
        }

        #region Test support
        internal bool HasAutoAdjustRightIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectAutoAdjustRightIndent");
            }
        }

        internal bool HasCharacterUnitFirstLineIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectCharacterUnitFirstLineIndent");
            }
        }

        internal bool HasCharacterUnitLeftIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectCharacterUnitLeftIndent");
            }
        }

        internal bool HasCharacterUnitRightIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectCharacterUnitRightIndent");
            }
        }

        /// <summary>
        /// This hides the base HasAnyFormatting, yet it checks only the direct first-line indent.
        /// </summary>
        internal bool HasDirectFirstLineIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectFirstLineIndent");
            }
        }

        internal bool HasLeftIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectLeftIndent");
            }
        }

        internal bool HasMirrorIndents
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectMirrorIndents");
            }
        }

        internal bool HasRightIndent
        {
            get
            {
                return HasDirectPropertyFormatting("HasDirectRightIndent");
            }
        }

        internal bool DirectAutoAdjustRightIndent
        {
            get
            {
                return GetDirectPropertyFormatting<bool>(true);
            }
        }
        
        internal float DirectCharacterUnitFirstLineIndent
        {
            get
            {
                return GetDirectPropertyFormatting<float>(0);
            }
        }

        internal float DirectCharacterUnitLeftIndent
        {
            get
            {
                return GetDirectPropertyFormatting<float>(0);
            }
        }

        internal float DirectCharacterUnitRightIndent
        {
            get
            {
                return GetDirectPropertyFormatting<float>(0);
            }
        }

        internal float DirectFirstLineIndent
        {
            get
            {
                return GetDirectPropertyFormatting<float>(0);
            }
        }

        internal float DirectLeftIndent
        {
            get
            {
                return GetDirectPropertyFormatting<float>(0);
            }
        }

        internal bool DirectMirrorIndents
        {
            get
            {
                return GetDirectPropertyFormatting<bool>(false);
            }
        }

        internal float DirectRightIndent
        {
            get
            {
                return GetDirectPropertyFormatting<float>(0);
            }
        }
        #endregion
    }
}
