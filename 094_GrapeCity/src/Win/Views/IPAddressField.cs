/*
 * Defines the pieces an IP address editor is built from: numeric fields, one per segment of an
 * IPv4 or IPv6 address, and literal separator fields between them. A numeric field fixes its mode
 * at construction and derives both its character filter and its segment from it: a decimal segment
 * for IPv4 and a hexadecimal one for IPv6. Every later mode branch relies on that pairing.
 * Spinning goes through the owning editor: SpinUp and SpinDown hand the step to the editor inside
 * the segments action executor, while the ISpinable entry point changes the segment value
 * directly. Literal fields hold separator text and never accept input.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;
using GC = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Text;
    using GrapeCity.Win.Text.Filters;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;
    using GrapeCity.Win.Views.Drawing;

    /// <summary>
    /// IPアドレスフィールドを定義する基底の抽象クラスです。
    /// </summary>
    internal abstract class IPAddressField : Field
    {
        /// <summary>
        /// フィールドが所属するエディタを指定または取得します。
        /// </summary>
        internal new GC.IPAddressEditor Owner
        {
            get
            {
                // The as cast yields null when the field is unattached or its owner is an editor
                // of another type, which is why the spin members below test it for null.
                return base.Owner as GC.IPAddressEditor;
            }
            set
            {
                base.Owner = value;
            }
        }
    }
    /// <summary>
    /// IPアドレスのセグメント値(IPv4 octets/IPv6 hextets)を表すフィールドです。
    /// </summary>
    internal class IPAddressNumberField : IPAddressField, ISpinable
    {
        /// <summary>
        /// セルIPAddressフィールドのモードを設定する列挙型です。
        /// </summary>
        internal enum IPFieldMode
        {
            /// <summary>
            /// IPV4フィールドのモード
            /// </summary>
            IPV4Field = 0,
            /// <summary>
            /// IPV6フィールドのモード
            /// </summary>
            IPV6Field = 1
        }

        /// <summary>
        /// Created once from the mode and never replaced, so its concrete type matches _mode:
        /// NumberFilterSegment for IPv4 and HexNumberFilterSegment for IPv6.
        /// </summary>
        private AbstractSegment _segment;
        private IPFieldMode _mode;
        /// <summary>
        /// Null means no per-field value was set, so the getter falls back to the editor's setting.
        /// </summary>
        private int? _spinIncrement = null;

        /// <summary>
        /// IPAddressNumberField クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal IPAddressNumberField(IPFieldMode mode) : base()
        {
            _mode = mode;
            _segment = CreateSegment(mode);
        }

        /// <summary>
        /// このフィールドの編集用テキストを表す <see cref="GrapeCity.Win.Text.ISegment"/> を取得します。
        /// </summary>
        internal override ISegment Segment
        {
            get
            {
                return _segment;
            }
        }

        /// <summary>
        /// フィールドモードを取得します。
        /// <para>値については <see cref="IPFieldMode"/> を参照してください。
        /// </para>
        /// </summary>
        /// <value><see cref="IPFieldMode"/> の値のいずれかです。</value>
        [Browsable(false)]
        internal IPFieldMode Mode
        {
            get
            {
                return _mode;
            }
        }

        /// <summary>
        /// 編集可能かどうか取得します。
        /// </summary>
        internal override bool IsInputable
        {
            get
            {
                // Numeric fields always accept typing, unlike the literal separators.
                return true;
            }
        }

        /// <summary>
        /// テキストの水平配置を取得します。(<see cref="GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment"/>プロパティはNotSetを返すため、
        /// このプロパティをオーバーライドしてText用の<see cref="GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment"/>を返します。
        /// <para>値については <see cref="GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment"/> を参照してください。
        /// </para>
        /// </summary>
        /// <value><see cref="GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment"/> の値のいずれかです。</value>
        protected override GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment TextHAlign
        {
            get
            {
                return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// フィールドの内部領域の推奨サイズを取得します。
        /// </summary>
        /// <returns>フィールドの内部領域の推奨サイズ</returns>
        protected override Size GetPreferredInnerRectangleSize()
        {
            string text;
            // The preferred size is the rendered size of a sample string as long as the segment's
            // maximum length, filled with '9' in IPv4 mode and 'D' in IPv6 mode. For example, a
            // maximum length of 4 in IPv6 mode measures DDDD in the field's font.
            if(_mode == IPFieldMode.IPV4Field)
            {
                text = new string('9', this.Segment.MaximumLength);
            }
            else
            {
                text = new string('D', this.Segment.MaximumLength);
            }
            return new MeasuredTextSizeCache(text, this.Font).Size;
        }

        /// <summary>
        /// 入力モードに合わせたフィルタを設定します。
        /// </summary>
        /// <param name="mode">入力するモード</param>
        /// <returns>フィルタ</returns>
        private GrapeCity.Win.Text.Filters.CharacterFilter CreateCharacterFilter(IPFieldMode mode)
        {
            // IPv4 fields admit only decimal digits and IPv6 fields digits plus A-F. Any other
            // mode value falls back to decimal digits.
            if(mode == IPFieldMode.IPV4Field)
            {
                return CharacterFilterBuilder.BuildCharacterFilter("0-9");
            }
            else if(mode == IPFieldMode.IPV6Field)
            {
                return CharacterFilterBuilder.BuildCharacterFilter("0-9A-F");
            }
            else
            {
                return CharacterFilterBuilder.BuildCharacterFilter("0-9");
            }
        }

        /// <summary>
        /// 入力モードに合わせたセグメントを作成します。
        /// </summary>
        /// <param name="mode">入力するモード</param>
        /// <returns>セグメント</returns>
        private AbstractSegment CreateSegment(IPFieldMode mode)
        {
            // Any mode other than IPv4 gets the hexadecimal segment, which is the type the cast in
            // ProcessSpin expects outside IPv4 mode.
            if(mode == IPFieldMode.IPV4Field)
            {
                return new NumberFilterSegment(255, 3, this.CreateCharacterFilter(mode));
            }
            else
            {
                return new HexNumberFilterSegment(1, 4, this.CreateCharacterFilter(mode));
            }
        }
        /// <summary>
        /// 現在のインスタンスの複製を作成します。
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        /// <remarks>
        /// 現在のインスタンスのプロパティの値を含む等価なコピーを返すことを保証しません。
        /// 必要に応じて、派生クラスでこのメソッドをオーバーライドして下さい。
        /// </remarks>
        public override object Clone()
        {
            // Only the mode is passed on. An explicitly set SpinIncrement is not copied, so the
            // clone falls back to the editor's step or the default of 1.
            return new IPAddressNumberField(_mode);
        }

        #region ISpin members

        /// <summary>
        /// セグメントを1ステップスピン（次に移動）するために使用される値を取得または設定します。
        /// </summary>
        public int SpinIncrement
        {
            get
            {
                // Lookup order is the value set on this field, then the owning editor's
                // Spin.Increment, then 1 when the field has no editor.
                if (_spinIncrement != null)
                {
                    return _spinIncrement.Value;
                }
                else if (this.Owner != null)
                {
                    return this.Owner.Spin.Increment;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                // The accepted range is that of a short, -32768 to 32767. Negative values are
                // allowed and are stored as the field's own step.
                if (value < short.MinValue || value > short.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("SpinIncrement", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement", value.ToString(), short.MinValue, short.MaxValue));
                }
                _spinIncrement = value;
            }
        }

        /// <summary>
        /// このフィールドの値をスピンします。
        /// </summary>
        /// <param name="increment">フィールドセグメントの値を増分する量（負の数を指定可能です）。</param>
        /// <param name="wrap">値が範囲を超えたときに反対側の端へ折り返す場合は<c>true</c>。</param>
        protected virtual void ProcessSpin(int increment, bool wrap)
        {
            // A zero step changes nothing and returns early.
            if (increment == 0)
            {
                return;
            }
            // The cast is chosen by mode, matching the segment type that CreateSegment produced
            // for that same mode.
            if (this.Mode == IPFieldMode.IPV4Field)
            {
                ((NumberFilterSegment)this.Segment).PerformSpin(increment, wrap);
            }
            else
            {
                ((HexNumberFilterSegment)this.Segment).PerformSpin(increment, wrap);
            }
        }

        /// <summary>
        /// セグメントを1ステップスピンダウン（前に移動）します。
        /// </summary>
        public void SpinDown()
        {
            // Uses the resolved SpinIncrement, so a field with no value of its own steps by the
            // editor's increment or by 1.
            SpinDown(this.SpinIncrement);
        }

        /// <summary>
        /// 指定したステップ分だけセグメントをスピンダウン（前に移動）します。
        /// </summary>
        /// <param name="increment">スピンするステップの値。</param>
        public void SpinDown(int increment)
        {
            // Nothing happens for an unattached field, a read-only editor or a zero step.
            if (this.Owner == null || this.Owner.ReadOnly || increment == 0)
            {
                return;
            }
            // The spin runs as a segments action that hands this field, the step and false to the
            // editor. Without an action executor the call does nothing.
            if (this.SegmentsActionExecutor != null)
            {
                this.SegmentsActionExecutor.ExecuteAction(delegate(ISegments segments, OperationContext operationContext)
                {
                    this.Owner.PerformSpinByField(this, increment, false);
                },
                false, true, true);
            }
        }

        /// <summary>
        /// セグメントを1ステップスピンアップ（次に移動）します。
        /// </summary>
        public void SpinUp()
        {
            // The step is resolved the same way as in SpinDown.
            SpinUp(this.SpinIncrement);
        }

        /// <summary>
        /// 指定したステップ分だけセグメントをスピンアップ（次に移動）します。
        /// </summary>
        /// <param name="increment">スピンするステップの値。</param>
        public void SpinUp(int increment)
        {
            // Same guards as SpinDown: no editor, a read-only editor or a zero step ends the call.
            if (this.Owner == null || this.Owner.ReadOnly || increment == 0)
            {
                return;
            }
            if (this.SegmentsActionExecutor != null)
            {
                // Identical to SpinDown except that true is passed to the editor, which is the
                // only difference between the two directions.
                this.SegmentsActionExecutor.ExecuteAction(delegate(ISegments segments, OperationContext operationContext)
                {
                    this.Owner.PerformSpinByField(this, increment, true);
                },
                false, true, true);
            }
        }

        #region ISpin explicit implementation

        void ISpinable.Spin(int increment, bool wrap)
        {
            // The interface entry spins only attached fields. Unlike SpinUp and SpinDown, it
            // neither checks ReadOnly nor goes through the action executor before changing the
            // segment.
            if (this.Owner != null)
            {
                this.ProcessSpin(increment, wrap);
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// IPアドレスの区切りとして利用されるリテラル文字列を表すフィールドです。
    /// </summary>
    internal class IPAddressLiteralField : IPAddressField
    {
        /// <summary>
        /// Assigned only in the constructor. Later text changes go through LiteralText onto this
        /// same segment.
        /// </summary>
        private LiteralSegment _segment;

        /// <summary>
        /// IPAddressLiteralField クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal IPAddressLiteralField() : this(" ")
        {
        }

        /// <summary>
        /// IPAddressLiteralField クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="literalText">フィールドにあるリテラル文字列</param>
        internal IPAddressLiteralField(String literalText)
        {
            // Null and empty text are both refused with ArgumentNullException, so a literal always
            // holds at least one character.
            if (string.IsNullOrEmpty(literalText))
            {
                throw new ArgumentNullException("literalText");
            }
            _segment = new LiteralSegment(literalText);
        }

        /// <summary>
        /// このフィールドの編集用テキストを表す <see cref="GrapeCity.Win.Text.ISegment"/> を取得します。
        /// </summary>
        internal override ISegment Segment
        {
            get
            {
                return _segment;
            }
        }

        /// <summary>
        /// フィールドのリテラルテキストを取得または設定します。
        /// </summary>
        internal string LiteralText
        {
            get
            {
                return _segment.LiteralText;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
                // Setting the current text again is ignored, so no action runs and no selection is
                // reset.
                if (this.LiteralText != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        // With an action executor, the text changes inside an action and the
                        // default selection of the segments is then reset. Without one, only the
                        // segment text changes.
                        this.SegmentsActionExecutor.ExecuteAction(
                        delegate(ISegments segments, OperationContext context)
                        {
                            _segment.LiteralText = value;
                            ((Segments)segments).ResetDefaultSelection();
                        },
                        false, true, false);
                    }
                    else
                    {
                        _segment.LiteralText = value;
                    }
                }
            }
        }

        /// <summary>
        /// 編集可能かどうか取得します。
        /// </summary>
        internal override bool IsInputable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 現在のインスタンスの複製を作成します。
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        /// <remarks>
        /// 現在のインスタンスのプロパティの値を含む等価なコピーを返すことを保証しません。
        /// 必要に応じて、派生クラスでこのメソッドをオーバーライドして下さい。
        /// </remarks>
        public override object Clone()
        {
            // The copy carries the same literal text, which already passed the non-empty check
            // when it was set.
            return new IPAddressLiteralField(this.LiteralText);
        }
    }
}
