/*
 * Defines the text-edit model: TextRange, a start plus signed length with normalising, intersect
 * and union helpers; TextDocumentCommand, a base command holding can-be-canceled and canceled
 * flags and raising Executing and Executed handlers; and NoneCommand, which adds nothing.
 * TextInputCommand carries an array of TextChanging edits, each of which replaces Length
 * characters at Start with Text. TextChanging.Differ derives one such edit by comparing a before
 * and an after string. Most range helpers normalise their inputs first, so a range built from an
 * end before its start still works.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Win.Views.Documents
{
    /// <summary>
    /// テキスト文字列の操作で必要な始点と文字列数を管理するクラス
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Start={Start}, Lenght={Length}")]
    internal struct TextRange
    {
        #region フィールド

        /// <summary>
        /// [始点]
        /// </summary>
        public int Start;
        /// <summary>
        /// [文字列数]
        /// </summary>
        public int Length;

        #endregion

        #region プロパティ

        /// <summary>
        /// テキスト文字列の終了位置。
        /// </summary>
        public int End
        {
            get
            {
                // End is derived rather than stored, so it always follows Start and Length; with a
                // negative Length it lies before Start.
                return this.Start + this.Length;
            }
            set
            {
                // Only Length changes and Start stays put, so setting End below Start leaves a
                // negative Length that Normalize later turns around.
                this.Length = (value - this.Start);
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// テキスト文字列の始点と文字列数を指定して、<see cref="TextRange"/>構造体を初期化<br/>
        /// </summary>
        /// <param name="start">設定したい始点と文字列数を表す<see cref="TextRange.Start"/>。</param>
        /// <param name="length">設定したい始点と文字列数を表す<see cref="TextRange.Length"/>。</param>
        public TextRange(int start, int length)
        {
            Start = start;
            Length = length;
        }
        #endregion

        #region 静的メソッド

        /// <summary>
        /// 指定された<see cref="TextRange"/>が<see cref="TextRange.Start"/>から<see cref="TextRange.End"/>に向かう正規な変更範囲を表すように、
        /// <see cref="TextRange"/>を再計算したものを返す。
        /// </summary>
        /// <returns>計算した新しい<see cref="TextRange"/>。</returns>
        public static TextRange Normalize(TextRange range)
        {
            // A negative length means the range was recorded backwards from Start. For example,
            // Start=5 with Length=-3 becomes Start=2 with Length=3, covering the same characters 2
            // to 5.
            if (range.Length < 0)
            {
                range.Length = -range.Length;
                range.Start -= range.Length;
            }
            return range;
        }

        /// <summary>
        /// テキスト文字列の始点と終点を指定して、新しい<see cref="TextRange"/>を作成します。
        /// </summary>
        /// <param name="start">始点。<see cref="TextRange.Start"/>は<paramref name="start"/>を使います。</param>
        /// <param name="end">終点。<see cref="TextRange.End"/>は<paramref name="end"/>を使います。</param>
        /// <returns>設定したテキスト文字列の始点と文字列数の<see cref="TextRange"/>。</returns>
        public static TextRange FromStartEnd(int start, int end)
        {
            // Length is end minus start, so an end before start gives a negative Length rather
            // than an error.
            return new TextRange(start, end - start);
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 指定された<see cref="TextRange"/>と、この<see cref="TextRange"/>が交差しているかどうかを調べます。
        /// </summary>
        /// <param name="range">チェックする<see cref="TextRange"/>。</param>
        /// <returns>指定した<see cref="TextRange"/>と、交差している場合は<b>true</b>、交差していない場合は<b>false</b>。</returns>
        public bool IntersectsWith(TextRange range)
        {
            // Both ranges are normalised so that backward ranges compare correctly; range is a
            // copy, so the caller's value is not changed.
            TextRange range1 = TextRange.Normalize(this);
            range = TextRange.Normalize(range);
            // Comparisons are strict, so ranges that only touch do not intersect: (0,3) and (3,2)
            // give 0<5 but 3>3 is false.
            return (range1.Start < range.End) && (range1.End > range.Start);
        }
        #endregion

        #region 静的メソッド

        /// <summary>
        /// 2つの<see cref="TextRange"/>を交差しているテキストの範囲を表す<see cref="TextRange"/>を作成します。
        /// </summary>
        /// <param name="a">事前条件：a.Start <= a.end。</param>
        /// <param name="b">事前条件：b.Start <= b.end。</param>
        /// <returns>
        /// 2つの<see cref="TextRange"/>(<paramref name="a"/>，<paramref name="b"/>)の交差した部分を表す<see cref="TextRange"/>。
        /// 事後条件：戻り値.Start <= 戻り値.end。また、交差することがなく、交差した部分の文字列がない場合は作成した<see cref="TextRange"/>のStartと<see cref="TextRange.Length"/>はともに0になる。
        /// </returns>
        public static TextRange Intersect(TextRange a, TextRange b)
        {
            // Normalising here means backward inputs are also accepted, even though the documented
            // precondition asks for forward ranges.
            a = TextRange.Normalize(a);
            b = TextRange.Normalize(b);
            // Touching or disjoint ranges both return default(TextRange), which is Start 0 and
            // Length 0, not an empty range at the meeting point.
            if (a.Start >= b.End)
            {
                return default(TextRange);
            }
            if (a.End <= b.Start)
            {
                return default(TextRange);
            }
            // The overlap runs from the later start to the earlier end: (2,5) and (4,6) cover 2..7
            // and 4..10, giving 4..7, that is (4,3).
            return TextRange.FromStartEnd(((a.Start > b.Start) ? a.Start : b.Start), ((a.End < b.End) ? a.End : b.End));
        }

        /// <summary>
        /// 両方の<see cref="TextRange"/>を含むテキストの範囲を表す<see cref="TextRange"/>を作成します。
        /// </summary>
        /// <param name="a">事前条件：a.Start <= a.end</param>
        /// <param name="b">事前条件：b.Start <= b.end</param>
        /// <returns>
        /// 2つの<see cref="TextRange"/>(<paramref name="a"/>，<paramref name="b"/>)を包含する<see cref="TextRange"/>。
        /// 事後条件：戻り値.Start <= 戻り値.end
        /// </returns>
        public static TextRange Union(TextRange a, TextRange b)
        {
            // Inputs are normalised so that the min and max below work on forward ranges.
            a = TextRange.Normalize(a);
            b = TextRange.Normalize(b);
            // The result spans from the smaller start to the larger end, so any gap is included:
            // (0,2) and (5,1) give (0,6).
            return TextRange.FromStartEnd(((a.Start < b.Start) ? a.Start : b.Start), ((a.End > b.End) ? a.End : b.End));
        }
        #endregion
    }

    #region TextDocumentCommand

    /// <summary>
    /// 発生したテキスト文字列の操作の種類
    /// </summary>
    internal abstract class TextDocumentCommand
    {
        #region フィールド

        /// <summary>
        /// [ステート]<br/>
        /// テキスト文字列の操作をキャンセル可能を表す。
        /// </summary>
        private const GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags CanBeCanceledProprty = GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag1;

        /// <summary>
        /// [ステート]<br/>
        /// テキスト文字列の操作をキャンセルしたを表す。
        /// </summary>
        private const GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags CanceledProperty = GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag2;

        /// <summary>
        /// [状態]<br/>
        /// テキスト文字列の状態をまとめて表す。
        /// </summary>
        private GrapeCity.Framework.Spread.InputMan.CellType.FlagSet flags = new GrapeCity.Framework.Spread.InputMan.CellType.FlagSet(GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag1);

        #endregion
        #region イベント
        /// <summary>
        /// [実行]<br/>
        /// このテキストの操作を実行する前に呼び出されるハンドラ。
        /// </summary>
        public System.EventHandler Executing;

        /// <summary>
        /// [実行]<br/>
        /// このテキストの操作を実行した後に呼び出されるハンドラ。
        /// </summary>
        public System.EventHandler Executed;
        #endregion
        #region プロパティ

        /// <summary>
        /// このテキストの操作はキャンセルできる場合は、プロパティは<b>true</b>を返す。
        /// </summary>
        public bool CanBeCanceled
        {
            // Flag1 is preset by the field initialiser, so the protected default constructor
            // leaves this reading from that initial FlagSet.
            get { return this.flags[CanBeCanceledProprty]; }
        }

        /// <summary>
        /// テキスト文字列の操作がキャンセルされたかどうかを取得、またはキャンセルを設定する。
        /// </summary>
        /// <value>
        /// テキスト文字列の操作はキャンセルされた場合としたい場合は、<b>true</b>。
        /// テキスト文字列の操作はキャンセルされていない場合としたい場合は、<b>false</b>。 
        /// </value>
        public bool Canceled
        {
            // Flag2 is the same flag named by CanceledProperty; the setter lets handlers mark the
            // command as canceled after it is created.
            get { return this.flags[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag2]; }
            set { this.flags[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag2] = value; }
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// <see cref="TextDocumentCommand"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        protected TextDocumentCommand()
        {
        }

        /// <summary>
        /// <see cref="TextDocumentCommand"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="canBeCanceled">この<see cref="TextInputCommand"/>はキャンセルできるかどうか</param>
        protected TextDocumentCommand(bool canBeCanceled)
        {
            // This overwrites the Flag1 that the field initialiser preset, so passing false clears
            // it.
            this.flags[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag1] = canBeCanceled;
        }

        /// <summary>
        /// <see cref="TextDocumentCommand"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="canBeCanceled">この<see cref="TextInputCommand"/>がキャンセルできるかどうか</param>
        /// <param name="canceled">この<see cref="TextInputCommand"/>がキャンセルされたかどうか</param>
        protected TextDocumentCommand(bool canBeCanceled, bool canceled)
        {
            // Both flags are written explicitly here, so the result does not depend on what the
            // initialiser preset.
            this.flags[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag1] = canBeCanceled;
            this.flags[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag2] = canceled;
        }
        #endregion
        #region 保護されたメソッド

        /// <summary>
        /// <see cref="Executing"/>ハンドラを呼び出す。
        /// </summary>
        /// <param name="e">ハンドラに渡す<see cref="System.EventArgs"/>。</param>
        protected virtual void OnExecuting(System.EventArgs e)
        {
            // Executing is a public delegate field and may have no handlers; the null check avoids
            // invoking nothing, and the sender passed is this command.
            if (this.Executing != null)
            {
                this.Executing(this, e);
            }
        }

        /// <summary>
        /// <see cref="Executed"/>ハンドラを呼び出す。
        /// </summary>
        /// <param name="e">ハンドラに渡す<see cref="System.EventArgs"/>。</param>
        protected virtual void OnExecuted(System.EventArgs e)
        {
            if (this.Executed != null)
            {
                this.Executed(this, e);
            }
        }

        #endregion
    }
    #endregion

    #region NoneCommand

    /// <summary>
    /// テキスト文字列の操作に対する何の作業もしないクラス
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("NoneCommand")]
    internal sealed class NoneCommand : TextDocumentCommand
    {
    }
    #endregion

    #region TextInputCommand

    /// <summary>
    /// テキスト文字列の操作のうちテキスト文字列の追加または削除
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Changings={_changings}, TextChanged={TextChanged}")]
    internal class TextInputCommand : TextDocumentCommand
    {
        #region フィールド

        /// <summary>
        /// <see cref="Changings"/>プロパティを介して公開されるフィールド
        /// </summary>
        private TextChanging[] _changings;

        /// <summary>
        /// <see cref="CauseByCode"/>プロパティを介して公開されるフィールド
        /// </summary>
        private bool _causeByCode;

        /// <summary>
        /// テキストが変更されたかどうかを表すフラグ
        /// </summary>
        public bool TextChanged;
        #endregion
        #region コンストラクタ

        /// <overloads>
        /// <see cref="TextInputCommand"/>クラスの新しいインスタンスを初期化する
        /// </overloads>
        /// <summary>
        /// <see cref="TextInputCommand"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="changings">変更された変更情報の配列</param>
        public TextInputCommand(params TextChanging[] changings)
        {
            // The array is stored by reference, not copied, so later edits to the caller's array
            // show through Changings.
            this._changings = changings;
        }

        /// <summary>
        /// <see cref="TextInputCommand"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="canBeCanceled">この<see cref="TextInputCommand"/>がキャンセルできるかどうか</param>
        /// <param name="changings">変更された変更情報の配列</param>
        public TextInputCommand(bool canBeCanceled, params TextChanging[] changings)
            : base(canBeCanceled)
        {
            // CauseByCode stays false with this overload; only the internal constructor sets it.
            this._changings = changings;
        }

        /// <summary>
        /// <see cref="TextInputCommand"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="causeByCode">この<see cref="TextInputCommand"/>がコードによって引き起こされたものかどうか</param>
        /// <param name="canBeCanceled">この<see cref="TextInputCommand"/>がキャンセルできるかどうか</param>
        /// <param name="changings">変更された変更情報の配列</param>
        internal TextInputCommand(bool causeByCode, bool canBeCanceled, params TextChanging[] changings)
            : base(canBeCanceled)
        {
            // This is the only place _causeByCode is assigned, so code outside the assembly cannot
            // mark a command as code-caused.
            this._changings = changings;
            this._causeByCode = causeByCode;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 変更された変更情報の配列を取得、または設定する
        /// </summary>
        /// <value>変更された変更情報の配列</value>
        public TextChanging[] Changings
        {
            // The setter accepts null; consumers such as IsEmptyAll treat a null array as
            // containing no changes.
            get { return this._changings; }
            set { this._changings = value; }
        }

        /// <summary>
        /// このテキストの操作がコードによって引き起こされた場合は、プロパティは<b>true</b>を返す。
        /// </summary>
        internal bool CauseByCode
        {
            // Read-only: the value is fixed at construction.
            get { return this._causeByCode; }
        }
        #endregion

        #region TextChanging

        /// <summary>
        /// テキストの文字列の情報を表す構造体
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerDisplay("Start={_start}, Length={_length}, Text={_text}")]
        internal struct TextChanging
        {
            #region フィールド

            /// <summary>
            /// テキスト文字列が変更された始点位置
            /// </summary>
            private int _start;

            /// <summary>
            /// テキスト文字列が変更された長さ
            /// </summary>
            private int _length;

            /// <summary>
            /// 変更された文字列
            /// </summary>
            private string _text;

            /// <summary>
            /// 空の<see cref="TextChanging"/>。
            /// </summary>
            public static readonly TextChanging Empty = new TextChanging(0, 0, string.Empty);

            #endregion
            #region コンストラクタ

            /// <overloads>
            /// <see cref="TextChanging"/>クラスの新しいインスタンスを初期化する
            /// </overloads>
            /// <summary>
            /// <see cref="TextChanging"/>クラスの新しいインスタンスを初期化する
            /// </summary>
            /// <param name="start">始点位置</param>
            /// <param name="length">長さ</param>
            /// <param name="text">変更された文字列</param>
            public TextChanging(int start, int length, string text)
            {
                // Start and Length are stored as given, so a negative length is kept and not
                // normalised.
                this._start = start;
                this._length = length;
                // A null text is stored as an empty string, so Text read after construction never
                // returns null.
                this._text = text == null ? string.Empty : text;
            }

            /// <summary>
            /// <see cref="TextChanging"/>クラスの新しいインスタンスを初期化する
            /// </summary>
            /// <param name="range">範囲</param>
            /// <param name="text">変更された文字列</param>
            public TextChanging(TextRange range, string text)
                : this(range.Start, range.Length, text)
            {
            }
            #endregion
            #region プロパティ

            /// <summary>
            /// テキスト文字列が変更された始点位置を取得、または設定する。
            /// </summary>
            /// <value>テキスト文字列が変更された始点位置を表す<see cref="int"/>。</value>
            public int Start
            {
                get { return this._start; }
                set { this._start = value; }
            }

            /// <summary>
            /// テキスト文字列が変更された長さを取得、または設定する。
            /// </summary>
            /// <value>テキスト文字列が変更された長さを表す<see cref="int"/>。</value>
            public int Length
            {
                get { return this._length; }
                set { this._length = value; }
            }

            /// <summary>
            /// テキスト文字列が変更された始点と文字列数を表す<see cref="TextRange"/>を取得、または設定する。
            /// </summary>
            /// <value>テキスト文字列の始点と文字列数を表す<see cref="TextRange"/>。</value>
            public TextRange Range
            {
                // A new TextRange is built on each read, so changing the returned value does not
                // alter this edit; assign Range back to apply it.
                get { return new TextRange(this.Start, this.Length); }
                set
                {
                    // Start and Length are copied as given, so a backward range is kept backward.
                    this.Start = value.Start;
                    this.Length = value.Length;
                }
            }

            /// <summary>
            /// 変更された文字列を取得、または設定する。
            /// </summary>
            /// <value>変更された文字列を表す<see cref="string"/>。</value>
            public string Text
            {
                get { return this._text; }
                // As in the constructor, null becomes an empty string.
                set { this._text = value == null ? string.Empty : value; }
            }

            /// <summary>
            /// このテキスト情報が空である場合はプロパティは<b>true</b>。<br/>
            /// 空でない場合はプロパティは<b>false</b>。
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    // An edit is empty only when it removes nothing and inserts nothing; an
                    // insertion (Length 0, Text "x") or a pure deletion (Length 2, Text "") is not
                    // empty.
                    return this.Length == 0 && this.Text == string.Empty;
                }
            }
            #endregion
            #region 静的メソッド

            /// <summary>
            /// 操作前と操作後の文字列を比較し、<see cref="Start"/>、<see cref="Length"/>と<see cref="Text"/>を計算し、
            /// それぞれの開始点と長さを含む<see cref="Text"/>と<see cref="TextChanging"/>程度構造体を返す。
            /// </summary>
            /// <param name="oldString">操作前の文字列</param>
            /// <param name="newString">操作後の文字列</param>
            /// <returns>操作の結果を表し戻り値</returns>
            public static TextInputCommand.TextChanging Differ(string oldString, string newString)
            {
                // Null inputs are treated as empty strings, so comparing null with "ab" yields an
                // insertion of "ab" at 0.
                if (oldString == null)
                {
                    oldString = string.Empty;
                }
                if (newString == null)
                {
                    newString = string.Empty;
                }
                // Equal strings give the shared Empty edit, (0,0,"").
                if (oldString == newString)
                {
                    return TextInputCommand.TextChanging.Empty;
                }
                // First the common prefix is measured: start ends at the first index where the
                // strings differ, or at the shorter length.
                int start = 0;
                int newLength = newString.Length;
                int oldLength = oldString.Length;
                int minimumLength = ((oldLength > newLength) ? newLength : oldLength);
                for (start = 0; (start < minimumLength) && (oldString[start] == newString[start]); start++)
                {
                }
                // Then the common suffix is measured from both ends; it is limited to
                // minimumLength - start so the suffix never overlaps the prefix. Example: "aa" to
                // "aaa" gives start 2, a limit of 0 and the edit (2,0,"a").
                int sameSuffixLength = 0;
                for (sameSuffixLength = 0; (sameSuffixLength < (minimumLength - start)) && (oldString[(oldLength - sameSuffixLength) - 1] == newString[(newLength - sameSuffixLength) - 1]); sameSuffixLength++)
                {
                }
                // The changed middle runs from start to the end minus the shared suffix in each
                // string.
                int newEnd = newLength - sameSuffixLength;
                int oldEnd = oldLength - sameSuffixLength;
                // Example: "abcd" to "abXd" gives start 2 and suffix 1, so oldEnd and newEnd are 3
                // and the edit is (2,1,"X"). For "ab" to "aXb": start 1, suffix 1, oldEnd 1 and
                // newEnd 2, giving (1,0,"X").
                return new TextInputCommand.TextChanging(start, (oldEnd - start), newString.Substring(start, (newEnd - start)));
            }

            /// <summary>
            /// すべての変更が<see cref="TextChanging.IsEmpty"/>の場合<b>true</b>を返しただけでなく、<br/>
            /// そうでない場合は<b>false</b>。
            /// </summary>
            /// <param name="changings">変更された変更情報の配列</param>
            /// <returns>すべての変更が存在しないならば<b>true</b>，そうならば<b>false</b></returns>
            public static bool IsEmptyAll(params TextChanging[] changings)
            {
                // A null array counts as having no changes.
                if (changings == null)
                {
                    return true;
                }
                // Returns false at the first edit that is not empty; an empty array falls through
                // to true.
                for (int i = 0; i < changings.Length; i++)
                {
                    if (!changings[i].IsEmpty)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// 指定された2つの<see cref="TextInputCommand.TextChanging"/>オブジェクト同一である場合は戻り値は<b>true</b>。
            /// 指定された2つの<see cref="TextInputCommand.TextChanging"/>オブジェクト同一でない場合、戻り値は<b>false</b>。
            /// </summary>
            /// <param name="changing1">比較対象の<see cref="TextInputCommand.TextChanging"/>構造体のオブジェクト</param>
            /// <param name="changing2">比較対象の<see cref="TextInputCommand.TextChanging"/>構造体のオブジェクト</param>
            /// <returns>指定された2つの<see cref="TextInputCommand.TextChanging"/>オブジェクト同一の場合は<b>true</b>，そうでなければ<b>false</b></returns>
            public static bool operator ==(TextChanging changing1, TextChanging changing2)
            {
                // Equality is defined as the negation of !=, so both operators stay consistent
                // with each other.
                return !(changing1 != changing2);
            }

            /// <summary>
            /// 指定された2つの<see cref="TextInputCommand.TextChanging"/>オブジェクト同一でない場合は戻り値は<b>true</b>。
            /// 指定された2つの<see cref="TextInputCommand.TextChanging"/>オブジェクト同一である場合、戻り値は<b>false</b>。
            /// </summary>
            /// <param name="changing1">比較対象の<see cref="TextInputCommand.TextChanging"/>構造体のオブジェクト</param>
            /// <param name="changing2">比較対象の<see cref="TextInputCommand.TextChanging"/>構造体のオブジェクト</param>
            /// <returns>指定された2つの<see cref="TextInputCommand.TextChanging"/>オブジェクト同一でない場合は<b>true</b>，そうもなければ<b>false</b></returns>
            public static bool operator !=(TextChanging changing1, TextChanging changing2)
            {
                // Text is compared by value through string !=, then start and length; any
                // difference makes the edits unequal.
                if (changing1._text != changing2._text)
                {
                    return true;
                }
                if (changing1._start != changing2._start)
                {
                    return true;
                }
                if (changing1._length != changing2._length)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 指定された構造体は、この構造体が同一な値を持つ場合<b>true</b>／し、そうでなければ<b>false</b>。
            /// </summary>
            /// <param name="obj">この構造体と比較する構造体</param>
            /// <returns>指定された構造体は、この構造体が同一な値を持つ場合<b>true</b>／し、そうでなければ<b>false</b></returns>
            public override bool Equals(object obj)
            {
                // Boxed values of any other type, or null, are never equal to an edit.
                if (obj == null || !(obj is TextChanging))
                {
                    return false;
                }
                TextChanging right = (TextChanging)obj;
                return right == this;
            }

            /// <summary>
            /// この構造体のハッシュ関数としてように機能する値を返します。
            /// </summary>
            /// <returns>ハッシュ関数の値</returns>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
