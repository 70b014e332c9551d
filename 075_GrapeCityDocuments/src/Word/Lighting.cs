/*
 * Holds a light rig setting in the shared store: a type, a direction that defaults to Top, and a
 * lazily built Rotation under the same root key and formatting key. When no type is stored, it is
 * derived: any non-Top direction or non-default rotation yields ThreePoints, otherwise the
 * optional TypeResolver callback decides, and NoLight is used when that callback is null. Setting
 * the type to NoLight calls Reset before the value is written.
 */
using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Representes the lighting setting.
    /// </summary>
    public class Lighting : FormattingBag
    {
        private Rotation rotation;
        /// <summary>
        /// Optional callback consulted by EffectiveRigType; owning code sets it through
        /// TypeResolver.
        /// </summary>
        private Func<LightRigType> typeResolver;
        internal Lighting(IFormattingSource2 drawingAttributesCache, string rootKey, string lightRigKeyPrefix) : base(drawingAttributesCache, rootKey, lightRigKeyPrefix)
        {
        }
        /// <summary>
        /// Chains to the main constructor using the source's formatting key as the key prefix, then
        /// copies the source's stored values into the given cache.
        /// </summary>
        internal Lighting(IFormattingSource2 sourceDrawingAttributesCache, string rootKey, Lighting source) : this(sourceDrawingAttributesCache, rootKey, source.FormattingKey)
        {
            source.CopyFormattingsTo(sourceDrawingAttributesCache);
        }

        /// <summary>
        /// Specifies the type of lighting.
        /// </summary>
        public LightRigType Type
        {
            get => GetPropertyFormatting(EffectiveRigType);
            set
            {
                // Reset clears the stored lighting values first, and NoLight is written
                // afterwards.
                if (value == LightRigType.NoLight)
                {
                    Reset();
                }

                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Specifies the direction of light.
        /// </summary>
        public LightRigDirection Direction
        {
            get => GetPropertyFormatting(LightRigDirection.Top);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Specifies the rotation of light.
        /// </summary>
        public Rotation Rotation
        {
            get
            {
                if (rotation == null)
                {
                    // Created on first access and cached. It shares this object's store, root key
                    // and formatting key.
                    rotation = new Rotation(Store, RootKey, FormattingKey, false);
                }
                return rotation;
            }
        }

        /// <summary>
        /// Removes the lighting setting. 
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        /// <inheritdoc/>
        protected internal override void FixInheritedValues()
        {
            // Type is pinned first. Its default, EffectiveRigType, is computed from Direction and
            // Rotation as they stand at that point, before those two are fixed.
            SetFormatting(nameof(Type), Type, EffectiveRigType);
            SetFormatting(nameof(Direction), Direction, LightRigDirection.Top);
            Rotation.FixInheritedValues();
        }

        internal Func<LightRigType> TypeResolver
        {
            get => typeResolver;
            set => typeResolver = value;
        }

        internal bool HasDirectType => HasDirectPropertyFormatting();

        internal bool HasDirectDirection => HasDirectPropertyFormatting();

        internal bool HasDirectRotation => HasDirectFormatting(RootKey, nameof(Rotation));

        /// <summary>
        /// For example, Direction Left gives ThreePoints whatever the resolver says, while
        /// Direction Top with default rotation and no resolver gives NoLight.
        /// </summary>
        internal LightRigType EffectiveRigType => (Direction != LightRigDirection.Top || Rotation.HasNonDefaultValues) ? LightRigType.ThreePoints : TypeResolver?.Invoke() ?? LightRigType.NoLight;
    }
}
