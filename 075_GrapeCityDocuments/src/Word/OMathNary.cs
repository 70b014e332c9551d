using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// A N-ary structure.
    /// </summary>
    public class OMathNary : OMathStruct
    {
        /// <summary>
        /// A null value means no operator was set; the getter then gives '∫' and HasOperator is
        /// false.
        /// </summary>
        private string _opStr;
        private bool? _grow;

        private bool? _hideSub;

        private bool? _hideSup;
        private OMathLimitLocation? _limitLocation;

        OMathElement _sub;
        OMathElement _sup;
        OMathElement _ele;

        internal OMathNary(Body body) : base(body)
        {
        }

        /// <inheritdoc/>
        public override OMathStructType StructType
        {
            get { return OMathStructType.Nary; }
        }

        /// <summary>
        /// Gets the lower limit of this struct.
        /// </summary>
        public OMathElement Subscript
        {
            get => _sub;
            private set => _sub = value;
        }

        /// <summary>
        /// Gets the upper limit of this struct.
        /// </summary>
        public OMathElement Superscript
        {
            get => _sup;
            private set => _sup = value;
        }

        /// <summary>
        /// Gets the operand of this struct.
        /// </summary>
        public OMathElement Base
        {
            get => _ele;
            private set => _ele = value;
        }

        /// <summary>
        /// Gets or sets the operator character of this struct.<br/>
        /// The default value is '∫'
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The value specified for a set operation is null or longer than one character.</exception>
        public string Operator
        {
            get => _opStr ?? '∫'.ToString();
            set
            {
                // At most one character; an empty string, as read from a chr element without a value,
                // is accepted and is not integral.
                if (value == null || value.Length > 1)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message134, null, null, "Operator"));
                _opStr = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Operator"/> is integral notation such as '∫', '∬', etc.
        /// </summary>
        public bool IsIntegral
        {
            get
            {
                // Only the first character is checked, against two code point ranges of integral
                // signs.
                var c = Operator.Length > 0 ? Operator[0] : '\0';
                if (c >= '∫' && c <= '∳')//数学运算符区
                    return true;
                else if (c >= '\u2A0C' && c <= '\u2A1C')//补充数学运算符
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the operator of this struct should
        /// grow to be larger to accomodate the height of its operand(s).<br/>
        /// The default is <see langword="false"/>
        /// </summary>
        public bool Grow
        {
            get => _grow.GetValueOrDefault();
            set => _grow = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the lower limit of this struct should be hidden in display.<br/>
        /// The default value is <see langword="false"/>
        /// </summary>
        public bool HideSubscript
        {
            get => _hideSub.GetValueOrDefault();
            set => _hideSub = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the upper limit of this struct should be hidden in display.<br/>
        /// The default value is <see langword="false"/>
        /// </summary>
        public bool HideSuperscript
        {
            get => _hideSup.GetValueOrDefault();
            set => _hideSup = value;
        }

        /// <summary>
        /// Gets or sets the location of the upper and lower limits of this struct.
        /// </summary>
        /// <remarks>
        /// <br/>If current mode is inline, then this property will always return <see cref="OMathLimitLocation.UnderOver"/>
        /// and cannot modify it. Otherwise, this property value is determined as follows:
        /// 1. If the value has not yet been set, then:<br/>
        ///     If the opertor is integral('∫', '∬'...), then the value is determined by <see cref="OMathOptions.IntegralLimitLocation"/><br/>
        ///     Otherwise, the value is determined by <see cref="OMathOptions.NaryLimitLocation"/><br/>
        ///   2. If the value has been set, Then the value will be use.
        /// </remarks>
        public OMathLimitLocation LimitLocation
        {
            get
            {
                // In inline mode limits are always under and over, and any stored value is
                // ignored, though it is still kept and cloned.
                if (ParentOMath.Mode == OMathMode.Inline)
                    return OMathLimitLocation.UnderOver;

                if (_limitLocation.HasValue)
                    return _limitLocation.Value;

                // An unset location follows the document options, using the integral option when
                // the operator is an integral sign and the n-ary option otherwise.
                if (IsIntegral)//如果是积分符号
                    return Document.Settings.OMathOptions.IntegralLimitLocation;
                else return Document.Settings.OMathOptions.NaryLimitLocation;
            }
            set { _limitLocation = value; }
        }

        /// <summary>
        /// The three children are removed before the struct itself.
        /// </summary>
        internal override void Remove(bool removeContent)
        {
            Subscript.Remove(true);
            Superscript.Remove(true);
            Base.Remove(true);
            base.Remove(removeContent);
        }

        /// <summary>
        /// The children are inserted in a fixed order of subscript, superscript and then base;
        /// LoadChildren expects this same layout.
        /// </summary>
        internal override void CreateChildren()
        {
            Subscript = new OMathElement(ParentBody, OMathElementType.Subscript, true, -1);
            Subscript.Insert(this, InsertLocation.End, false, false);
            Superscript = new OMathElement(ParentBody, OMathElementType.Superscript, true, -1);
            Superscript.Insert(this, InsertLocation.End, false, false);
            Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Base.Insert(this, InsertLocation.End, false, false);
        }

        internal bool HasOperator => _opStr != null;

        internal bool HasGrow => _grow.HasValue;

        internal bool HasHideSubscript => _hideSub.HasValue;

        internal bool HasHideSuperscript => _hideSup.HasValue;

        internal bool HasLimitLocation => _limitLocation.HasValue;

        internal override void LoadChildren()
        {
            Subscript = FindAncestor();
            Superscript = GetSuperscript();
            Base = GetBase();
        }

        /// <summary>
        /// The clone copies only the options; its child elements are not created here.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            var obj = new OMathNary(body);
            if (_opStr != null)
                obj._opStr = _opStr;
            if (_grow.HasValue)
                obj._grow = _grow;
            if (_hideSub.HasValue)
                obj._hideSub = _hideSub;
            if (_hideSup.HasValue)
                obj._hideSup = _hideSup;
            if (_limitLocation.HasValue)
                obj._limitLocation = _limitLocation;

            return obj;
        }
    }
}
