/*
 * Stores the settings of a reflection effect as named entries in a formatting store that
 * FormattingBag reaches through a root key. Each public property reads its entry through
 * GetPropertyFormatting, passing a default, and writes through SetPropertyFormatting after a range
 * check. A read-only flag, fixed at construction, changes five of those defaults and how the
 * Alignment and RotateWithObject setters behave. FixInheritedValues, Equals and GetHashCode each
 * go over the same fourteen properties, so a new property has to be added to all three to keep
 * fixing, comparison and hashing in step.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the reflection settings applied to the object.
    /// </summary>
    public class Reflection : FormattingBag, IFixedFormattingBag
    {
        /// <summary>
        /// Set once by a constructor and read through IsReadOnlyMode, which picks the defaults for
        /// ScaleX, ScaleY, Alignment, StartOpacity, EndOpacityPosition and OpacityAngle, and
        /// decides whether Alignment accepts null and whether RotateWithObject can be set.
        /// </summary>
        private readonly bool isReadOnly;

        internal Reflection(IFormattingSource2 info, string root, bool isReadOnly) : base(info, root)
        {
            this.isReadOnly = isReadOnly;
        }

        /// <summary>
        /// The new bag takes the source's read-only flag, and then the source's CopyFormattingsTo
        /// is called with the info the new bag was built on, after the base constructor has already
        /// tied that info to this object.
        /// </summary>
        internal Reflection(IFormattingSource2 info, string root, Reflection from) : this(info, root, from.IsReadOnlyMode)
        {
            from.CopyFormattingsTo(info);
        }

        /// <summary>
        /// Gets or sets the space between the original text and its reflection, in points.
        /// </summary>
        public float Distance
        {
            get
                => GetPropertyFormatting(DefaultDistance, nameof(Distance));
            set
            {
                // Inclusive range: 100 is stored, 100.1 throws ArgumentOutOfRangeException and
                // nothing is written.
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100f, nameof(Distance)));

                SetPropertyFormatting(value, nameof(Distance));
            }
        }

        /// <summary>
        /// Gets or sets the angle of the reflection, in degrees.
        /// </summary>
        public float Angle
        {
            get
                => GetPropertyFormatting(DefaultAngle, nameof(Angle));
            set
            {
                // Half-open range: 0 is accepted but 360 throws, so a full turn has to be given as
                // 0; the message names 359.9 as the bound, though a value such as 359.95 also
                // passes.
                if (value < 0f || value >= 360f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Angle)));

                SetPropertyFormatting(value, nameof(Angle));
            }
        }

        /// <summary>
        /// Gets or sets the blur that is applied to the reflection. This is between 0
        /// and 100 inclusive.
        /// </summary>
        public float Blur
        {
            get
                => GetPropertyFormatting(DefaultBlur, nameof(Blur));
            set
            {
                // Same inclusive 0 to 100 check as Distance.
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100f, nameof(Blur)));

                SetPropertyFormatting(value, nameof(Blur));
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the reflection.
        /// </summary>
        public RectangleAlignment? Alignment
        {
            get
                => GetPropertyFormatting(AlignmentDefault, nameof(Alignment));
            set
            {
                // Null passes only in read-only mode, where AlignmentDefault is itself null; an
                // editable reflection throws ArgumentNullException on null.
                if (value == null && !IsReadOnlyMode)
                    throw new ArgumentNullException();

                SetPropertyFormatting(value, nameof(Alignment));
            }
        }

        /// <summary>
        /// Gets or sets the horizontal scaling factor, as a percentage of regular size.
        /// </summary>
        public float ScaleX
        {
            // The default is 100 for an editable reflection and 0 in read-only mode, and ScaleY
            // follows the same rule.
            get
                => GetPropertyFormatting(ScaleDefault, nameof(ScaleX));
            // ScaleX and ScaleY take any float, negatives included, with no range check.
            set
                => SetPropertyFormatting(value, nameof(ScaleX));
        }

        /// <summary>
        /// Gets or sets the vertical scaling factor, as a percentage of regular size.
        /// </summary>
        public float ScaleY
        {
            get
                => GetPropertyFormatting(ScaleDefault, nameof(ScaleY));
            set
                => SetPropertyFormatting(value, nameof(ScaleY));
        }

        /// <summary>
        /// Gets or sets the angle between the edge of the text and the <see cref="ScaleX"/> axis of scaling, in degrees.
        /// </summary>
        public float SkewX
        {
            get
                => GetPropertyFormatting(DefaultSkewX, nameof(SkewX));
            set
            {
                // Open interval: both -90 and 90 throw, while -89.95 passes even though the
                // message names -89.9.
                if (value <= -90f || value >= 90f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -89.9f, 89.9f, nameof(SkewX)));

                SetPropertyFormatting(value, nameof(SkewX));
            }
        }

        /// <summary>
        /// Gets or sets the angle between the edge of the text and the <see cref="ScaleY"/> axis of scaling, in degrees.
        /// </summary>
        public float SkewY
        {
            get
                => GetPropertyFormatting(DefaultSkewY, nameof(SkewY));
            set
            {
                if (value <= -90f || value >= 90f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -89.9f, 89.9f, nameof(SkewY)));

                SetPropertyFormatting(value, nameof(SkewY));
            }
        }

        /// <summary>
        /// Gets or sets whether or not the reflection rotates with the object.
        /// </summary>
        public bool RotateWithObject
        {
            get
                => GetPropertyFormatting(DefaultRotateWithObject, nameof(RotateWithObject));
            set
            {
                // RotateWithObject is the only setter that throws IsReadOnlyException in read-only
                // mode, and it does so before anything is written.
                if (IsReadOnlyMode)
                    throw new IsReadOnlyException(base.Store);

                SetPropertyFormatting(value, nameof(RotateWithObject));
            }
        }

        /// <summary>
        /// Gets or sets the starting opacity of the reflection, as a percentage.
        /// </summary>
        public float StartOpacity
        {
            // Defaults to 100 when editable and to 0 in read-only mode, while EndOpacity always
            // defaults to 0, so an editable reflection goes from 100 to 0 unless these are set.
            get
                => GetPropertyFormatting(StartOpacityDefault, nameof(StartOpacity));
            set
            {
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, nameof(StartOpacity)));

                SetPropertyFormatting(value, nameof(StartOpacity));
            }
        }

        /// <summary>
        /// Gets or sets the ending opacity of the reflection, as a percentage.
        /// </summary>
        public float EndOpacity
        {
            get
                => GetPropertyFormatting(DefaultEndOpacity, nameof(EndOpacity));
            set
            {
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, nameof(EndOpacity)));

                SetPropertyFormatting(value, nameof(EndOpacity));
            }
        }

        /// <summary>
        /// Gets or sets the starting opacity position of the reflection, as a percentage.
        /// </summary>
        public float StartOpacityPosition
        {
            get
                => GetPropertyFormatting(DefaultStartOpacityPosition, nameof(StartOpacityPosition));
            set
            {
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, nameof(StartOpacityPosition)));

                SetPropertyFormatting(value, nameof(StartOpacityPosition));
            }
        }

        /// <summary>
        /// Gets or sets the ending opacity position of the reflection, as a percentage.
        /// </summary>
        public float EndOpacityPosition
        {
            // Defaults to 100 when editable and to 0 in read-only mode; StartOpacityPosition
            // always defaults to 0.
            get
                => GetPropertyFormatting(EndOpacityPositionDefault, nameof(EndOpacityPosition));
            set
            {
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, nameof(EndOpacityPosition)));

                SetPropertyFormatting(value, nameof(EndOpacityPosition));
            }
        }

        /// <summary>
        /// Gets or sets the opacity angle, in degrees.
        /// </summary>
        public float OpacityAngle
        {
            // Defaults to 90 when editable and to 0 in read-only mode.
            get
                => GetPropertyFormatting(OpacityAngleDefault, nameof(OpacityAngle));
            set
            {
                // Same half-open range as Angle: 0 up to but not including 360.
                if (value < 0f || value >= 360f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(OpacityAngle)));

                SetPropertyFormatting(value, nameof(OpacityAngle));
            }
        }

        /// <summary>
        /// Gets whether the reflection is set to a template value specified in the WordML reference.
        /// </summary>
        public bool IsFixed => base.UsesDirectValues;

        /// <summary>
        /// Clears all formatting from the reflection.
        /// </summary>
        public void Clean()
        {
            // Differs from Reset only in calling ClearFormattingPreservingFlag with true instead
            // of the plain ClearFormatting.
            ClearFormattingPreservingFlag(true);
        }

        /// <summary>
        /// Clears all formatting directly applied to the reflection.
        /// </summary>
        public void Reset()
        {
            base.ClearFormatting();            
        }

        /// <inheritdoc/>
        protected internal override void FixInheritedValues()
        {
            // Reads each property's value through its getter and writes it back with
            // SetFormatting, passing the same default that getter uses and false. Because this
            // calls SetFormatting directly, the setters' checks are bypassed: a null Alignment is
            // written as it stands and RotateWithObject is written even in read-only mode.
            SetFormatting(nameof(Distance), Distance, DefaultDistance, false);
            SetFormatting(nameof(Angle), Angle, DefaultAngle, false);
            SetFormatting(nameof(Blur), Blur, DefaultBlur, false);
            SetFormatting(nameof(Alignment), Alignment, AlignmentDefault, false);
            SetFormatting(nameof(ScaleX), ScaleX, ScaleDefault, false);
            SetFormatting(nameof(ScaleY), ScaleY, ScaleDefault, false);
            SetFormatting(nameof(SkewX), SkewX, DefaultSkewX, false);
            SetFormatting(nameof(SkewY), SkewY, DefaultSkewY, false);
            SetFormatting(nameof(RotateWithObject), RotateWithObject, DefaultRotateWithObject, false);
            SetFormatting(nameof(StartOpacity), StartOpacity, StartOpacityDefault, false);
            SetFormatting(nameof(EndOpacity), EndOpacity, DefaultEndOpacity, false);
            SetFormatting(nameof(StartOpacityPosition), StartOpacityPosition, DefaultStartOpacityPosition, false);
            SetFormatting(nameof(EndOpacityPosition), EndOpacityPosition, EndOpacityPositionDefault, false);
            SetFormatting(nameof(OpacityAngle), OpacityAngle, OpacityAngleDefault, false);
        }

        /// <summary>
        /// Each HasDirect flag passes its own member name, such as "HasDirectDistance", to
        /// HasDirectPropertyFormatting as the key.
        /// </summary>
        internal bool HasDirectDistance => HasDirectPropertyFormatting(nameof(HasDirectDistance));

        internal bool HasDirectAngle => HasDirectPropertyFormatting(nameof(HasDirectAngle));

        internal bool HasDirectBlur => HasDirectPropertyFormatting(nameof(HasDirectBlur));

        /// <summary>
        /// In editable mode a direct entry counts only while Alignment is non-null; in read-only
        /// mode the entry alone is enough.
        /// </summary>
        internal bool HasDirectAlignment => HasDirectPropertyFormatting(nameof(HasDirectAlignment)) && (IsReadOnlyMode || Alignment != null);

        /// <summary>
        /// The literal is the same string that nameof(HasDirectScaleX) would produce.
        /// </summary>
        internal bool HasDirectScaleX => HasDirectPropertyFormatting("HasDirectScaleX");

        internal bool HasDirectScaleY => HasDirectPropertyFormatting(nameof(HasDirectScaleY));

        internal bool HasDirectSkewX => HasDirectPropertyFormatting(nameof(HasDirectSkewX));

        internal bool HasDirectSkewY => HasDirectPropertyFormatting(nameof(HasDirectSkewY));

        internal bool HasDirectRotateWithObject => HasDirectPropertyFormatting(nameof(HasDirectRotateWithObject));

        internal bool HasDirectStartOpacity => HasDirectPropertyFormatting(nameof(HasDirectStartOpacity));

        internal bool HasDirectEndOpacity => HasDirectPropertyFormatting(nameof(HasDirectEndOpacity));

        internal bool HasDirectStartOpacityPosition => HasDirectPropertyFormatting(nameof(HasDirectStartOpacityPosition));

        internal bool HasDirectEndOpacityPosition => HasDirectPropertyFormatting(nameof(HasDirectEndOpacityPosition));

        internal bool HasDirectOpacityAngle => HasDirectPropertyFormatting(nameof(HasDirectOpacityAngle));

        private protected bool IsReadOnlyMode => isReadOnly;

        /// <summary>
        /// The five mode-dependent defaults: when editable they are 100 for both scales, Bottom for
        /// alignment, 100 for start opacity and end opacity position, and 90 for opacity angle;
        /// read-only mode gives 0, or null for alignment.
        /// </summary>
        private protected float ScaleDefault => IsReadOnlyMode ? 0f : 100f;

        private protected RectangleAlignment? AlignmentDefault => IsReadOnlyMode ? default(RectangleAlignment?) : RectangleAlignment.Bottom;

        private protected float StartOpacityDefault => IsReadOnlyMode ? 0f : 100f;
        private protected float EndOpacityPositionDefault => IsReadOnlyMode ? 0f : 100f;
        private protected float OpacityAngleDefault => IsReadOnlyMode ? 0f : 90f;

        /// <summary>
        /// These defaults do not depend on the mode: all are zero except RotateWithObject, which is
        /// true.
        /// </summary>
        private const float DefaultDistance = 0f;
        private const float DefaultAngle = 0f;
        private const float DefaultBlur = 0f;
        private const float DefaultSkewX = 0f;
        private const float DefaultSkewY = 0f;
        private const bool DefaultRotateWithObject = true;
        private const float DefaultEndOpacity = 0f;
        private const float DefaultStartOpacityPosition = 0f;

        /// <inheritdoc/>
        public override bool Equals(object fmt)
        {
            // Compares the values the getters return, so stored entries may differ while the
            // objects are still equal; for example, an unset editable ScaleX, which yields 100,
            // equals one set to 100. Floats are compared exactly, and a subclass instance also
            // passes the cast.
            var r = fmt as Reflection;
            if (r == null)
                return false;
            // Alignment is nullable, so two null alignments compare as equal here.
            if (this.Alignment != r.Alignment)
                return false;
            if (this.ScaleX != r.ScaleX)
                return false;
            if (this.ScaleY != r.ScaleY)
                return false;
            if (this.SkewX != r.SkewX)
                return false;
            if (this.SkewY != r.SkewY)
                return false;
            if (this.RotateWithObject != r.RotateWithObject)
                return false;
            if (this.Blur != r.Blur)
                return false;
            if (this.Distance != r.Distance)
                return false;
            if (this.Angle != r.Angle)
                return false;
            if (this.StartOpacity != r.StartOpacity)
                return false;
            if (this.StartOpacityPosition != r.StartOpacityPosition)
                return false;
            if (this.EndOpacity != r.EndOpacity)
                return false;
            if (this.EndOpacityPosition != r.EndOpacityPosition)
                return false;
            if (this.OpacityAngle != r.OpacityAngle)
                return false;
            return true;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the same fourteen values that Equals compares, using two nested Combine
            // calls: the first eight are combined into one value, which is then combined with the
            // last six, so reflections that are equal under Equals hash the same.
            return HashHelper.Combine(HashHelper.Combine(this.Alignment,
                    this.ScaleX,
                    this.ScaleY,
                    this.SkewX,
                    this.SkewY,
                    this.RotateWithObject,
                    this.Blur,
                    this.Distance),
                this.Angle,
                this.StartOpacity,
                this.StartOpacityPosition,
                this.EndOpacity,
                this.EndOpacityPosition,
                this.OpacityAngle);
        }
    }
}
