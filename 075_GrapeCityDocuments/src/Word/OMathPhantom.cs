namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// A phantom structure.
    /// </summary>
    public class OMathPhantom : OMathStruct
    {
        private bool? _show;

        private bool? _transparent;
        private bool? _zeroAscent;
        private bool? _zeroDescent;

        private bool? _zeroWidth;
        OMathElement _ele;

        internal OMathPhantom(Body body) : base(body)
        {
        }

        /// <summary>
        /// <inheritdoc cref="OMathStruct.StructType"/>
        /// </summary>
        public override OMathStructType StructType
        {
            get { return OMathStructType.Phantom; }
        }

        /// <summary>
        /// Gets the object this phantom applied to.
        /// </summary>
        public OMathElement Argument
        {
            get => _ele;
            private set => _ele = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the phantom should be shown in display.<br/>
        /// The default value is <see langword="true"/>.
        /// </summary>
        public bool Show
        {
            // Show defaults to true, unlike the other flags, which default to false.
            get => _show ?? true;
            set => _show = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the phantom is shown transparently(the space of phantom is still retained).<br/>
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool Transparent
        {
            get => _transparent.GetValueOrDefault();
            set => _transparent = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the height value of the phantom should be set to zero.
        /// <br/>
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool ZeroAscent
        {
            get => _zeroAscent.GetValueOrDefault();
            set => _zeroAscent = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the depth value of the phantom should be set to zero.
        /// <br/>
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool ZeroDescent
        {
            get => _zeroDescent.GetValueOrDefault();
            set => _zeroDescent = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the width value of the phantom should be set to zero.
        /// <br/>
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool ZeroWidth
        {
            get => _zeroWidth.GetValueOrDefault();
            set => _zeroWidth = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the phantom height and depth should be set to zero.<br/>
        /// Equivalent to set both <see cref="ZeroAscent"/> and <see cref="ZeroDescent"/> to True.<br/>
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool Smash
        {
            // Smash reads true only when the phantom is also shown and both ascent and descent are
            // zero.
            get => Show && ZeroAscent && ZeroDescent;
            set
            {
                bool b;
                // Setting true also forces Show to true; setting false clears both zero flags and
                // leaves Show unchanged.
                if (value)
                {
                    ZeroAscent = b = true;
                    ZeroDescent = true;
                    Show = b;
                }
                else
                {
                    ZeroDescent = b = false;
                    ZeroAscent = b;
                }
            }
        }

        internal override void Remove(bool removeContent)
        {
            Argument.Remove(true);
            base.Remove(removeContent);
        }

        internal override void CreateChildren()
        {
            Argument = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Argument.Insert(this, InsertLocation.End, false, false);
        }

        internal override void LoadChildren()
        {
            Argument = GetBaseElement();
        }

        /// <summary>
        /// Only the options that were set are copied; the argument element is not copied.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            var obj = new OMathPhantom(body);
            if (_show.HasValue)
                obj._show = _show;
            if (_transparent.HasValue)
                obj._transparent = _transparent;
            if (_zeroAscent.HasValue)
                obj._zeroAscent = _zeroAscent;
            if (_zeroDescent.HasValue)
                obj._zeroDescent = _zeroDescent;
            if (_zeroWidth.HasValue)
                obj._zeroWidth = _zeroWidth;
            return obj;
        }

        internal bool HasShow => _show.HasValue;

        internal bool HasTransparent => _transparent.HasValue;

        internal bool HasZeroAscent => _zeroAscent.HasValue;

        internal bool HasZeroDescent => _zeroDescent.HasValue;

        internal bool HasZeroWidth => _zeroWidth.HasValue;

    }
}
