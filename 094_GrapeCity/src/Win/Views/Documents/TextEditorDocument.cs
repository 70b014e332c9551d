/*
 * Keeps editable text as a list of segments, each a paragraph whose display lines are measured
 * lazily, and maps between flat character indexes, line/column positions and pixels. The document
 * walks its segments summing lengths and line counts; each TextEditorSegment re-measures its lines
 * only from its dirty position when Lines is read. Setters that change line breaking call
 * EnsureTextToFitMaxlineCount and then Layout, which marks every segment dirty. Selection changes
 * arrive as commands: OnExecute stores them and OnEndExecute raises SelectionChanged. The Draw
 * methods paint grid lines, masked text, selection and ellipses through GDI and Uniscribe, then
 * restore the device context state.
 */
namespace GrapeCity.Win.Views.Documents
{
	using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
	/// <summary>
	/// テキストエディターのドキュメントを定義します。
	/// </summary>
	/// <version>Version : 2.5</version>
	[System.Serializable]
	internal class TextEditorDocument : TextDocument
	{
		/// <summary>
		/// Colour for selected text in Draw, except when drawing the disabled state, where
		/// ForeColor is kept for selected text as well.
		/// </summary>
		private System.Drawing.Color _selectionForeColor = System.Drawing.SystemColors.HighlightText;
		private System.Drawing.Color _selectionBackColor = System.Drawing.SystemColors.Highlight;
		/// <summary>
		/// Raw selection bounds. Select stores them without ordering, so the start may exceed the
		/// end, and without clamping; the SelectionStart and SelectionEnd getters pull them back to
		/// Length after the text gets shorter.
		/// </summary>
		private int _selectionStart;
		private int _selectionEnd;
		private GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode _ellipsisMode;
		/// <summary>
		/// Starts as DefaultEllipsis; the Ellipsis setter strips CR, LF and tab from new values so
		/// the marker stays on one line.
		/// </summary>
		private string _ellipsis = DefaultEllipsis;
		private GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment _textHorizontalAlignment;
		private GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment _textVerticalAlignment;
		private System.Drawing.Color _foreColor = System.Drawing.SystemColors.WindowText;
		/// <summary>
		/// Cached line and column of the caret, not serialized. Empty means it is rebuilt from
		/// InputPosition on the next read; Layout sets it to Empty and the getter also rebuilds it
		/// when it has gone stale.
		/// </summary>
		[System.NonSerialized]
		private LinePosition _caretPosition = LinePosition.Empty;
		private char _passwordChar;
		private GrapeCity.Win.Spread.InputMan.CellType.PasswordRevelationMode _passwordRevelationMode;
		/// <summary>
		/// Word wrapping is the default; wrap mode only affects layout when MultiLine is set.
		/// </summary>
		private GrapeCity.Win.Spread.InputMan.CellType.WrapMode _wrapMode = GrapeCity.Win.Spread.InputMan.CellType.WrapMode.WordWrap;
		private GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect _textEffect;
		private bool _useSystemPasswordChar;
		private bool _showEllipsisExpression = true;
		/// <summary>
		/// -1 means not yet measured; TabSizeInPixel fills it from the current Font and the Font
		/// setter resets it.
		/// </summary>
		[System.NonSerialized]
		private int _tabSizeInPixel = -1;
		/// <summary>
		/// -1 means not yet measured; ExactFontHeight fills it from the current Font, and the Font
		/// setter resets it together with the tab size.
		/// </summary>
		[System.NonSerialized]
		private int _exactFontHeight = -1;
		/// <summary>
		/// Line limit for multi-line text; 0 disables it, since EnsureTextToFitMaxlineCount and
		/// AdjustChangingInfoCore both return early at 0.
		/// </summary>
		private int _maxLineCount;
		/// <summary>
		/// When true and wrapping is on, the limit counts wrapped display lines measured at
		/// ViewWidth instead of newline-separated paragraphs.
		/// </summary>
		private bool _countWrappedLine;
		private System.Drawing.Font _font;
		/// <summary>
		/// True leaves a partly visible last row out of GetRectangleRange. OnPropertyChanged resets
		/// it to match MultiLine whenever MultiLine changes.
		/// </summary>
		private bool _integralLine = true;
		/// <summary>
		/// Wrapping width used by segment layout and by wrapped-line counting; the setter keeps it
		/// at 0 or more.
		/// </summary>
		private int _viewWidth;
		private int _viewHeight;
		private GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment _displayHAlign;
		private GrapeCity.Win.Spread.InputMan.CellType.Line _gridLine;
		/// <summary>
		/// Holds the last result of LineCount, which recomputes it on every read.
		/// </summary>
		private int _lineCount = -1;
		/// <summary>
		/// Cached widest line; MaxLineWidth rebuilds it whenever it or the collection's
		/// MaxLineWidthCache is -1.
		/// </summary>
		private int _maxLineWidth = -1;

		#region Metadata

		/// <summary>
		/// <see cref="GridLine"/> プロパティの変更を通知するイベント名を表します。
		/// このフィールドは定数です。
		/// </summary>
		public const string GridLineProperty = "GridLine";

		/// <summary>
		/// <see cref="TextEffect"/> プロパティの変更を通知するイベント名を表します。
		/// このフィールドは定数です。
		/// </summary>
		public const string TextEffectProperty = "TextEffect";

		/// <summary>
		/// <see cref="TextHorizontalAlignment"/> プロパティの変更を通知するイベント名を表します。
		/// このフィールドは定数です。
		/// </summary>
		public const string TextHorizontalAlignmentProperty = "TextHorizontalAlignment";

		/// <summary>
		/// <see cref="TextVerticalAlignment"/> プロパティの変更を通知するイベント名を表します。
		/// このフィールドは定数です。
		/// </summary>
		public const string TextVerticalAlignmentProperty = "TextVerticalAlignment";

		#endregion Metadata

		#region Constructors and Destructor

		/// <summary>
		/// <see cref="TextEditorDocument"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TextEditorDocument()
		{
		}

		#endregion Constructors and Destructor

		/// <summary>
		/// フォントを取得または設定します。
		/// </summary>
		public virtual System.Drawing.Font Font
		{
			get
			{
				// A null font falls back to Control.DefaultFont, so readers of Font do not get
				// null.
				if (_font != null)
				{
					return _font;
				}

				return System.Windows.Forms.Control.DefaultFont;
			}
			set
			{
				if (_font != value)
				{
					bool fontChanged = !(_font == value);
					_font = value;

					if (fontChanged)
					{
						// Both pixel caches depend on the font and are cleared; the line limit is
						// applied before Layout so text that gets cut is not laid out first, and
						// Layout then marks every segment for re-measuring with the new font.
						_tabSizeInPixel = -1;
						_exactFontHeight = -1;
						this.EnsureTextToFitMaxlineCount();
						this.Layout();
					}
				}
			}
		}

		internal int TabSizeInPixel
		{
			get
			{
				if (_tabSizeInPixel < 0)
				{
					// Measured once per font through TabSizeInPixelCache and reused by every draw,
					// measure and wrap call until the Font setter clears it.
					_tabSizeInPixel = new GrapeCity.Win.Views.Drawing.TabSizeInPixelCache(this.Font).TabSizeInPixel;
				}

				return _tabSizeInPixel;
			}
		}

		/// <summary>
		/// テキストの先頭から現在の選択開始位置までの文字数を取得または設定します。
		/// </summary>
		public int SelectionStart
		{
			get
			{
				// Clamps lazily and writes the clamp back; e.g. a stored start of 10 after the
				// text shrinks to 4 characters reads as 4 and is stored as 4.
				if (_selectionStart > this.Length)
				{
					_selectionStart = this.Length;
				}

				return _selectionStart;
			}
			set
			{
				// Out-of-range values are clamped to 0..Length instead of being rejected.
				if (value < 0)
				{
					value = 0;
				}

				if (value > this.Length)
				{
					value = this.Length;
				}

				if (_selectionStart != value)
				{
					// Calls Select directly rather than through a command, so no SelectionChanged
					// event is raised; Select does recompute the caret line from the new
					// InputPosition.
					this.Select(value, this.SelectionEnd, false);
				}
			}
		}

		/// <summary>
		/// テキストの先頭から現在の選択終端位置までの文字数を取得または設定します。
		/// </summary>
		public int SelectionEnd
		{
			get
			{
				// Same lazy clamp as SelectionStart; InputPosition and the caret follow this end.
				if (_selectionEnd > this.Length)
				{
					_selectionEnd = this.Length;
				}

				return _selectionEnd;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}

				if (value > this.Length)
				{
					value = this.Length;
				}

				if (_selectionEnd != value)
				{
					// Keeps the current start and moves only the end; as with the start setter, no
					// SelectionChanged event is raised.
					this.Select(this.SelectionStart, value, false);
				}
			}
		}

		/// <summary>
		/// <see cref="SelectionStart"/> プロパティと <see cref="SelectionEnd"/> プロパティの値が異なるかどうかを示す値を取得します。 
		/// </summary>
		public bool HasSelection
		{
			// True for reversed selections as well, since only inequality is tested.
			get { return this.SelectionStart != this.SelectionEnd; }
		}

		/// <summary>
		/// SelectionStart プロパティまたは SelectionEnd プロパティが新しい値に変更されたときに発生します。
		/// </summary>
		public event System.EventHandler SelectionChanged;

		/// <summary>
		/// SelectionChanged イベントを発行します。
		/// </summary>
		/// <param name="e">イベントの情報を格納している <see cref="System.EventArgs"/> オブジェクト。</param>
		protected virtual void OnSelectionChanged(System.EventArgs e)
		{
			// Raised from OnEndExecute after a SelectionCommand or TextInputSelectionCommand
			// actually changed the selection.
			if (this.SelectionChanged != null)
			{
				this.SelectionChanged(this, e);
			}
		}

		/// <summary>
		/// 現在の選択範囲を示す文字列を取得または設定します。
		/// </summary>
		public virtual string SelectionText
		{
			get
			{
				// An empty selection returns an empty string without building a range.
				if (this.SelectionStart == this.SelectionEnd)
				{
					return string.Empty;
				}

				// Normalize is applied because Select can store a start greater than the end; the
				// indexer then returns the raw, unmasked text.
				var range = TextRange.Normalize(TextRange.FromStartEnd(this.SelectionStart, this.SelectionEnd));
				return this[range];
			}
			set
			{
				// Assigning null deletes the selected text, the same as assigning an empty string.
				if (value == null)
				{
					value = string.Empty;
				}

				var range = TextRange.Normalize(TextRange.FromStartEnd(this.SelectionStart, this.SelectionEnd));
				var start = range.Start;
				var end = range.Start + range.Length;

				// Replacing text with an identical string executes only a SelectionCommand for the
				// range end, so no text command runs and the text is left as it is.
				if (this[range] == value)
				{
					this.Execute(new SelectionCommand(end));
					return;
				}

				// The replacement is one change covering the normalized range, executed as a
				// command like typed input.
				var command = new TextInputCommand(true, new TextInputCommand.TextChanging(start, end - start, value));
				// The caret is placed after the text recorded in Changings[0] once execution
				// finishes, which can differ from value when the change was shortened; e.g. start
				// 5 with "abc" trimmed to "ab" puts the caret at 7.
				command.Executed += (sender, e) =>
				{
					this.Execute(new SelectionCommand(start + command.Changings[0].Text.Length));
				};
				this.Execute(command);
			}
		}

		/// <summary>
		/// テキストの先頭から現在の入力位置までの文字数を取得または設定します。
		/// </summary>
		public int InputPosition
		{
			get
			{
				// The caret is the selection end, so it sits where the selection was extended to,
				// which can lie before SelectionStart.
				return this.SelectionEnd;
			}
			set
			{
				// Clamped to 0..Length; a real move collapses the selection to one point through a
				// SelectionCommand, so SelectionChanged is raised when execution ends.
				if (value < 0)
				{
					value = 0;
				}

				if (value > this.Length)
				{
					value = this.Length;
				}

				if (this.InputPosition != value)
				{
					this.Execute(new SelectionCommand(value, value));
				}
			}
		}

		/// <summary>
		/// 現在のキャレットの位置を取得します。
		/// </summary>
		public LinePosition CaretPosition
		{
			get
			{
				// A still-valid cached position is kept, so a caret that Select placed at the end
				// of the previous line survives; an Empty one is rebuilt from InputPosition.
				if (_caretPosition.IsEmpty)
				{
					_caretPosition = this.PositionCharToLine(this.InputPosition);
				}
				else if (_caretPosition.LineIndex >= this.LineCount)
				{
					// A cached line index at or past the current LineCount is stale after an edit
					// or relayout, so the position is rebuilt.
					_caretPosition = this.PositionCharToLine(this.InputPosition);
				}
				else if (_caretPosition.CharPosition > this.GetLineRange(_caretPosition.LineIndex).Length)
				{
					// A cached column beyond its line's current length is stale as well, e.g.
					// column 8 on a line now 5 characters long.
					_caretPosition = this.PositionCharToLine(this.InputPosition);
				}

				return _caretPosition;
			}
			set
			{
				// Stored without checks; the getter revalidates on the next read, and Layout
				// assigns Empty to force a rebuild.
				_caretPosition = value;
			}
		}

		/// <summary>
		/// 入力された文字列を表示、非表示にする場合の表示、非表示のタイミングを取得または設定する値を表します。
		/// </summary>
		public virtual GrapeCity.Win.Spread.InputMan.CellType.PasswordRevelationMode PasswordRevelationMode
		{
			get
			{
				return _passwordRevelationMode;
			}
			set
			{
				// Only stored; nothing in this class re-lays out or repaints for it.
				if (_passwordRevelationMode != value)
				{
					_passwordRevelationMode = value;
				}
			}
		}

		/// <summary>
		/// パスワードとして使用する文字を取得または設定します。
		/// </summary>
		public virtual char PasswordChar
		{
			get
			{
				// The system character overrides _passwordChar while UseSystemPasswordChar is
				// true, so HasPasswordChar depends on both settings.
				if (this.UseSystemPasswordChar)
				{
					return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemPasswordChar;
				}

				return _passwordChar;
			}
			set
			{
				if (_passwordChar != value)
				{
					_passwordChar = value;

					// Layout is needed only when the displayed character changes, i.e. when the
					// system character is not overriding it; the line limit is re-applied either
					// way since the masked text is what gets measured.
					if (!this.UseSystemPasswordChar)
					{
						this.Layout();
					}

					this.EnsureTextToFitMaxlineCount();
				}
			}
		}

		/// <summary>
		/// OSのパスワード文字を使用するかどうかを示す値を取得または設定します。
		/// </summary>
		public bool UseSystemPasswordChar
		{
			get
			{
				return _useSystemPasswordChar;
			}
			set
			{
				if (value != _useSystemPasswordChar)
				{
					_useSystemPasswordChar = value;
					// Switching changes the displayed mask character, so segments are re-measured
					// and the line limit is applied to the newly masked text.
					this.Layout();
					this.EnsureTextToFitMaxlineCount();
				}
			}
		}

		/// <summary>
		/// パスワード文字による覆い隠しの状態かどうかを示す値を取得します。
		/// </summary>
		public virtual bool HasPasswordChar
		{
			get
			{
				// A zero character means no masking; segment GetDisplayText, PickUpWord,
				// PickUpSentence, FilterUpdate and EnsureTextToFitMaxlineCount all branch on this.
				return this.PasswordChar != 0;
			}
		}

		/// <inheritdoc/>
		protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case MultiLineProperty:

					// A MultiLine change forces IntegralLine to follow it, discarding any earlier
					// IntegralLine setting; the limit is then re-applied and segments re-measured,
					// because single-line segments are laid out as one unwrapped line.
					if (this.MultiLine)
					{
						_integralLine = true;
					}
					else
					{
						_integralLine = false;
					}

					this.EnsureTextToFitMaxlineCount();
					this.Layout();

					break;
			}

			// The base handler runs after the layout was reset, so its listeners see the new
			// state.
			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// グリッド線を取得または設定します。
		/// </summary>
		public GrapeCity.Win.Spread.InputMan.CellType.Line GridLine
		{
			get
			{
				// Created lazily with style None and subscribed so edits to its properties raise
				// GridLineProperty; Draw and DrawEllipsisMultiline test _gridLine first so
				// painting does not create it.
				if (_gridLine == null)
				{
					_gridLine = new GrapeCity.Win.Spread.InputMan.CellType.Line(GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None, System.Drawing.SystemColors.ControlDark);
					_gridLine.PropertyChanged += this.OnGridLine_PropertyChanged;
				}

				return _gridLine;
			}
			set
			{
				// The old line is unsubscribed before being replaced so it stops notifying this
				// document; null is accepted and the getter recreates a default on the next read.
				if (_gridLine != null)
				{
					_gridLine.PropertyChanged -= this.OnGridLine_PropertyChanged;
				}

				_gridLine = value;

				if (_gridLine != null)
				{
					_gridLine.PropertyChanged += this.OnGridLine_PropertyChanged;
				}

				// A replacement always raises one GridLineProperty notification, even when the
				// same instance is assigned again.
				this.OnGridLine_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ObjectChange"));
			}
		}

		/// <summary>
		/// 取得または設定するドキュメントで可能な行数の最大値を設定する値を取得します。
		/// </summary>
		public int MaxLineCount
		{
			get
			{
				return _maxLineCount;
			}
			set
			{
				// Negative limits throw; 0 means unlimited.
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("MaxLineCount", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxLineCount", value.ToString(), 0));
				}

				if (_maxLineCount == value)
				{
					return;
				}

				_maxLineCount = value;
				// A new limit cuts the existing text at once, which can raise TextChanging and
				// TextChanged.
				this.EnsureTextToFitMaxlineCount();
			}
		}

		/// <summary>
		/// 折り返されし行もカウントするかを取得または設定する値を取得します。
		/// </summary>
		public bool CountWrappedLine
		{
			get
			{
				return _countWrappedLine;
			}
			set
			{
				if (_countWrappedLine == value)
				{
					return;
				}

				_countWrappedLine = value;
				// Changing how lines are counted can make the current text exceed the limit, so it
				// is checked again.
				this.EnsureTextToFitMaxlineCount();
			}
		}

		/// <summary>
		/// テキストのエフェクトを取得または設定します。
		/// </summary>
		public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect TextEffect
		{
			get
			{
				return _textEffect;
			}
			set
			{
				if (_textEffect != value)
				{
					_textEffect = value;
					// Only raises TextEffectProperty; the effect is read by the TextFlyer drawing
					// path.
					this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(TextEffectProperty));
				}
			}
		}

		/// <summary>整数行モードが有効かを取得または設定する値を取得します。</summary>
		public bool IntegralLine
		{
			get
			{
				return _integralLine;
			}
			set
			{
				if (_integralLine != value)
				{
					_integralLine = value;
					// Refresh only: integral-line mode changes which rows GetRectangleRange
					// returns, not how lines are laid out.
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// 省略記号を生成する条件を取得または設定します。
		/// </summary>
		public GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode EllipsisMode
		{
			get
			{
				return _ellipsisMode;
			}
			set
			{
				if (value != _ellipsisMode)
				{
					// Refresh only; the mode is read by DrawEllipsis and DrawEllipsisMultiline.
					_ellipsisMode = value;
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// 既定の省略記号を取得します。
		/// </summary>
		public static string DefaultEllipsis
		{
			get
			{
				// Each read builds a new one-character string holding the horizontal ellipsis
				// character.
				return new string('\u2026', 1);
			}
		}

		private string FilterSpecialChar(string sourceString, char[] specialChars)
		{
			// Applies the single-character filter once per listed character; a null source becomes
			// an empty string.
			foreach (char c in specialChars)
			{
				sourceString = this.FilterSpecialChar(sourceString, c);
			}

			return sourceString;
		}

		private string FilterSpecialChar(string sourceString, char specialChar)
		{
			if (sourceString == null)
			{
				return string.Empty;
			}

			// Removes the first occurrence and recurses on the shorter string, one call per
			// occurrence; e.g. "a\tb\t" filtered for tab becomes "ab\t" and then "ab".
			if (sourceString.IndexOf(specialChar) != -1)
			{
				return this.FilterSpecialChar(sourceString.Remove(sourceString.IndexOf(specialChar), 1), specialChar);
			}

			return sourceString;
		}

		/// <summary>
		/// 水平方向の配置を取得または設定します。
		/// </summary>
		public GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment DisplayHAlign
		{
			get
			{
				return _displayHAlign;
			}
			set
			{
				if (_displayHAlign != value)
				{
					// Refresh only; DrawDisplayHAlign reads the value when painting an unfocused
					// single-line document.
					_displayHAlign = value;
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// 省略記号として代替する文字を設定します。
		/// </summary>
		public string Ellipsis
		{
			get
			{
				return _ellipsis;
			}
			set
			{
				// Null or empty stores an empty ellipsis and repaints when ellipses are in use,
				// even if the value was already empty.
				if (string.IsNullOrEmpty(value))
				{
					_ellipsis = string.Empty;
					if (this.EllipsisMode != GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.None)
					{
						this.Refresh();
					}

					return;
				}

				// CR, LF and tab are removed, e.g. "..\r\n" is stored as ".."; a value that
				// filters down to the current one triggers no repaint.
				string text = this.FilterSpecialChar(value, new[] { '\r', '\n', '\t' });
				if (text != _ellipsis)
				{
					_ellipsis = text;
					if (this.EllipsisMode != GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.None)
					{
						this.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// 現在のフォント情報から、正確なフォントの高さを取得します。
		/// </summary>
		protected int ExactFontHeight
		{
			get
			{
				if (_exactFontHeight < 0)
				{
					// Measured once per font through FontHeightCache; LineHeight returns it, so it
					// sets the row pitch for drawing, hit testing and Height.
					_exactFontHeight = new GrapeCity.Win.Views.Drawing.FontHeightCache(this.Font).FontHeightInPixel;
				}

				return _exactFontHeight;
			}
		}

		/// <summary>
		/// 描画領域の横幅を取得または設定します。
		/// </summary>
		public int ViewWidth
		{
			get
			{
				return _viewWidth;
			}
			set
			{
				// Negative widths become 0.
				if (value < 0)
				{
					value = 0;
				}

				if (_viewWidth != value)
				{
					_viewWidth = value;

					// Only wrapped multi-line layout depends on the width, so other modes skip the
					// limit check and the relayout.
					if (this.MultiLine && this.WrapMode != GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap)
					{
						this.EnsureTextToFitMaxlineCount();
						this.Layout();
					}
				}
			}
		}

		/// <summary>
		/// 描画領域の縦幅を取得または設定します。
		/// </summary>
		public int ViewHeight
		{
			get
			{
				return _viewHeight;
			}
			set
			{
				// No clamping; the height only affects caret height, vertical alignment and
				// painting, so a repaint is enough.
				if (_viewHeight != value)
				{
					_viewHeight = value;
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// ドキュメントの横幅を取得します。
		/// </summary>
		public int Width
		{
			// Document width is the widest measured line, not the view width.
			get { return this.MaxLineWidth; }
		}

		/// <summary>
		/// ドキュメントの縦幅を取得します。
		/// </summary>
		public int Height
		{
			get
			{
				// Row count times LineHeight, e.g. 3 lines of 16 pixels give 48; compared with the
				// view height for vertical alignment.
				int lineCount = this.LineCount;
				if (lineCount == 0)
				{
					return 0;
				}

				return this.LineHeight * lineCount;
			}
		}

		/// <summary>
		/// 行の高さを取得します。
		/// </summary>
		public virtual int LineHeight
		{
			// Rows sit exactly one font height apart here; an override changes the pitch used by
			// drawing, hit testing and Height.
			get { return this.ExactFontHeight; }
		}

		/// <summary>
		/// EditControl上に、制御文字と改行記号を表示するかどうかを示す値を取得または設定します。
		/// </summary>
		public bool ShowEllipsisExpression
		{
			get { return _showEllipsisExpression; }
			set { _showEllipsisExpression = value; }
		}

		/// <summary>
		/// 内部の文字列を管理しているオブジェクトを取得します。
		/// </summary>
		protected TextEditorSegmentCollection Segments
		{
			get
			{
				// The cast holds because CreateSegments creates a TextEditorSegmentCollection,
				// whose indexer returns TextEditorSegment.
				return (TextEditorSegmentCollection)base.Segments;
			}
		}

		/// <summary>
		/// 内部の文字列行数を取得します。
		/// </summary>
		public int LineCount
		{
			get
			{
				// Recomputed on every read by summing segment line counts; reading a dirty
				// segment's LineCount lays it out, so this can measure the whole document.
				_lineCount = 0;
				for (int i = 0; i < this.Segments.Count; i++)
				{
					_lineCount += this.Segments[i].LineCount;
				}

				return _lineCount;
			}
		}

		/// <summary>
		/// 複数行の場合の行間の値を取得または設定します。
		/// </summary>
		/// <version>Version 2.7.200030.0003 - Framework 1.5</version>
		public virtual int LineSpace
		{
			// Fixed at 0 with an empty setter; drawing and GetRectangleRange include it in their
			// arithmetic, so an override shifts grid lines and the visible-row calculation.
			get { return 0; }
			set { }
		}

		/// <summary>
		/// 指定した行の文字を取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		public string GetLineText(int lineIndex)
		{
			int lineCount = 0;

			for (int i = 0; i < this.Segments.Count; i++)
			{
				TextEditorSegment segment = this.Segments[i];

				if (lineCount + segment.LineCount > lineIndex)
				{
					// Returns the raw segment text of that line, not the masked display text.
					return segment[segment.Lines[lineIndex - lineCount]];
				}

				lineCount += segment.LineCount;
			}

			// Reached when lineIndex is at or past LineCount.
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// 指定した行の一次元的な範囲を取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		public TextRange GetLineRange(int lineIndex)
		{
			int lineCount = 0;
			int charIndex = 0;

			for (int i = 0; i < this.Segments.Count; i++)
			{
				TextEditorSegment segment = this.Segments[i];

				if (lineCount + segment.LineCount > lineIndex)
				{
					GrapeCity.Win.Views.Drawing.TextLineInfo lineInfo = segment.Lines[lineIndex - lineCount];
					return new TextRange(charIndex + lineInfo.Start, lineInfo.Length);
				}

				lineCount += segment.LineCount;
				charIndex += segment.Length;
			}

			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// 指定した行の一次元的な範囲を取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		/// <param name="toSegmentEnd">セグメントの終端まで取得する場合は True。</param>
		public TextRange GetLineRange(int lineIndex, bool toSegmentEnd)
		{
			int lineCount = 0;
			int charIndex = 0;

			for (int i = 0; i < this.Segments.Count; i++)
			{
				TextEditorSegment segment = this.Segments[i];

				if (lineCount + segment.LineCount > lineIndex)
				{
					GrapeCity.Win.Views.Drawing.TextLineInfo lineInfo = segment.Lines[lineIndex - lineCount];
					// With toSegmentEnd false the result matches the one-argument overload.
					if (!toSegmentEnd)
					{
						return new TextRange(charIndex + lineInfo.Start, lineInfo.Length);
					}
					else
					{
						var start = charIndex + lineInfo.Start;
						var length = lineInfo.Length;
						//本来行末のことだが次のセグメントの1行目までで考えてよい。
						for (int k = lineIndex - lineCount + 1; k < segment.LineCount; k++)
						{
							length += segment.Lines[k].Length;
						}

						return new TextRange(start, length);
					}
				}

				lineCount += segment.LineCount;
				charIndex += segment.Length;
			}

			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// 指定した行の横幅を取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		public int GetLineWidth(int lineIndex)
		{
			// Same segment walk as GetLineText, returning the measured width of the display line.
			int lineCount = 0;

			for (int i = 0; i < this.Segments.Count; i++)
			{
				TextEditorSegment segment = this.Segments[i];

				if (lineCount + segment.LineCount > lineIndex)
				{
					return segment.Lines[lineIndex - lineCount].Width;
				}

				lineCount += segment.LineCount;
			}

			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// 指定した行のピクセル単位サイズを取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		/// <param name="toSegmentEnd">セグメントの終端まで取得する場合は True。</param>
		public int GetLineWidth(int lineIndex, bool toSegmentEnd)
		{
			int lineCount = 0;

			for (int i = 0; i < this.Segments.Count; i++)
			{
				TextEditorSegment segment = this.Segments[i];

				if (lineCount + segment.LineCount > lineIndex)
				{
					if (!toSegmentEnd)
					{
						return segment.Lines[lineIndex - lineCount].Width;
					}
					else
					{
						// Sums the width of this line and every later line of its segment;
						// DrawEllipsisMultiline uses it on the last visible row so text continuing
						// below the view counts as overflow.
						int width = 0;
						//次のセグメントの1行目までで幅取得
						for (int k = lineIndex - lineCount; k < segment.LineCount; k++)
						{
							width += segment.Lines[k].Width;
						}

						return width;
					}
				}

				lineCount += segment.LineCount;
			}

			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// 指定した位置の行番号と文字位置を取得します。
		/// </summary>
		/// <param name="position">一次元的な文字番号。</param>
		public LinePosition PositionCharToLine(int position)
		{
			int charIndex = 0;
			int lineCount = 0;

			TextEditorSegmentCollection segments = this.Segments;

			for (int i = 0; i < segments.Count; i++)
			{
				TextEditorSegment segment = segments[i];

				if (segment.Length + charIndex > position)
				{
					LinePosition posPoint = segment.PositionCharToLine(position - charIndex);
					return new LinePosition(lineCount + posPoint.LineIndex, posPoint.CharPosition);
				}

				charIndex += segment.Length;
				lineCount += segment.LineCount;
			}

			// 最終文字の位置ならば
			if (position == charIndex)
			{
				return new LinePosition(lineCount - 1, this.GetLineRange(lineCount - 1).Length);
			}

			// 配列の範囲外
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// 指定した行番号と文字場所の文字位置を取得します。
		/// </summary>
		/// <param name="position">位置情報オブジェクト。</param>
		public int PositionLineToChar(LinePosition position)
		{
			// The column is not checked: one past the line's length yields an index inside the
			// following line.
			return this.GetLineRange(position.LineIndex).Start + position.CharPosition;
		}

		/// <summary>
		/// 指定した位置の段落を示す範囲を取得します。
		/// </summary>
		/// <param name="charIndex">一次元的な文字番号。</param>
		public virtual TextRange PickUpParagraph(int charIndex)
		{
			int segmentCharIndex;
			int segmentIndex = this.GetSegmentIndex(charIndex, out segmentCharIndex);

			// 段落は ParagraphEnd で区切られるたった一つのセグメト
			var segmentRange = this.GetSegmentRange(segmentIndex);

			// Only the trailing newline is left out, so a paragraph range covers its visible text;
			// a segment without one keeps its full range.
			if (this.Segments[segmentIndex].IsEndsWithNewLine)
			{
				// ParagraphEnd を含まないようにする
				segmentRange.Length -= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
			}

			return segmentRange;
		}

		/// <summary>
		/// 指定した位置の文を示す範囲を取得します。
		/// </summary>
		/// <param name="charIndex">一次元的な文字番号。</param>
		public virtual TextRange PickUpSentence(int charIndex)
		{
			int segmentCharIndex;
			int segmentIndex = this.GetSegmentIndex(charIndex, out segmentCharIndex);
			int index, length;

			// With masking the whole segment is treated as one sentence, so the result does not
			// depend on the hidden characters.
			if (this.HasPasswordChar)
			{
				// パスワード文字の時は SegmentRange で囲まれた一つの段落と扱う。
				TextRange range = this.GetSegmentRange(segmentIndex);
				// A segment followed by another has NewLineLength trimmed without the text being
				// checked.
				if (segmentIndex < this.Segments.Count - 1)
				{
					// next segment が存在していれば
					// LineFeed を囲まないようにする。
					range = new TextRange(range.Start, range.Length - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength);
				}

				return range;
			}
			else
			{
				// StringHelper returns a segment-relative start and length; the segment start is
				// added back when the range is built.
				GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.PickUpSentence(this.Segments[segmentIndex].Text, segmentCharIndex, out index, out length);

				// In multi-line text a sentence spanning an entire non-last segment drops the
				// newline at its end.
				if (this.MultiLine && segmentIndex != this.Segments.Count - 1)
				{
					// 段末の段落記号を含まないようにする
					if (length == this.Segments[segmentIndex].Length)
					{
						length -= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
					}
				}

				return new TextRange(this.GetSegmentRange(segmentIndex).Start + index, length);
			}
		}

		/// <summary>
		/// 指定した位置の単語を示す範囲を取得します。
		/// </summary>
		/// <param name="charIndex">一次元的な文字番号。</param>
		public virtual TextRange PickUpWord(int charIndex)
		{
			int segmentCharIndex;
			// The segment is looked up from the unclamped index; the clamp comes after, so the
			// newline checks below stay within the text.
			int segmentIndex = this.GetSegmentIndex(charIndex, out segmentCharIndex);

			if (charIndex >= this.Length)
			{
				charIndex = this.Length - 1;
			}

			// Masked text returns the whole segment, newline included, as one word.
			if (this.HasPasswordChar)
			{
				// 改行全体か、選択した段落が単語となる。
				return this.GetSegmentRange(segmentIndex);
			}
			else
			{
				// 段落記号だけでも単語とみなす
				if (this.IsAfter(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, charIndex))
				{
					// A newline starting at charIndex is its own word; the next branch handles
					// charIndex inside a newline sequence, returning the sequence starting one
					// character earlier.
					return new TextRange(charIndex, GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength);
				}
				else if (
					charIndex >= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength - 1
					&& this.IsAfter(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, charIndex - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength + 1))
				{
					// NativeControl の GetWordFromPos は LN_N_LN ... を一つの単語とみなすようだ,
					return new TextRange(charIndex - 1, GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength);
				}

				int index, length;
				// Ordinary words come from TextHelper within the segment text and are shifted by
				// the segment start.
				TextHelper.PickUpWord(this.Segments[segmentIndex].Text, segmentCharIndex, out index, out length);
				return new TextRange(this.GetSegmentRange(segmentIndex).Start + index, length);
			}
		}

		/// <summary>
		/// 現在のキャレットの位置から前の文字の位置を取得します。
		/// </summary>
		/// <param name="currentPosition">現在のキャレットの位置。</param>
		/// <returns>0から1次元の文字位置。</returns>
		/// <remarks>ドキュメントのテキスト量に関わらず長い時間がかからないようにしています。</remarks>
		public virtual int MoveToPreviousCaretStop(int currentPosition)
		{
			// Position 0 has nothing before it and is returned unchanged.
			if (currentPosition == 0)
			{
				return currentPosition;
			}

			// Steps back one character and lets TextHelper snap backward to a caret stop as it
			// defines one.
			currentPosition--;

			int segmentCharIndex;
			int segmentIndex = this.GetSegmentIndex(currentPosition, out segmentCharIndex);
			int segmentLength = this.Segments[segmentIndex].Length;

			// セグメント長さが短ければ、直接次のキャレットの位置を取得
			if (segmentLength <= 40960)
			{
				// Short segments are searched whole; the segment-relative index is updated in
				// place and the segment start added back.
				if (TextHelper.PickUpCharStop(this.Segments[segmentIndex].Text, ref segmentCharIndex, true))
				{
					return this.GetSegmentRange(segmentIndex).Start + segmentCharIndex;
				}
			}
			else
			{
				// 前の文字を見つけるためには文字を数える必要がある。TAB文字、%文字のため、無駄に長い時間がかからない範囲から検索する
				int cnt = 20480;
				int charIndex = segmentCharIndex;
				// Long segments pass only a window of at most 40960 characters starting up to
				// 20480 before the index, so the cost does not grow with segment size; e.g. length
				// 100000 and index 50000 give window start 29520 and index 20480 inside it, with
				// 29520 added back.
				int startIndex = System.Math.Max(segmentCharIndex - cnt, 0);
				charIndex = charIndex - startIndex; // 開始点から1次元文字位置
				if (TextHelper.PickUpCharStop(
							this.Segments[segmentIndex][startIndex, System.Math.Min(40960, segmentLength - startIndex)],
							ref charIndex,
							true))
				{
					return this.GetSegmentRange(segmentIndex).Start + charIndex + startIndex;
				}
			}

			// If no stop is found the result is one character back.
			return currentPosition;
		}

		/// <summary>
		/// 現在のキャレットの位置から次の文字の位置を取得します。
		/// </summary>
		/// <param name="currentPosition">現在のキャレットの位置。</param>
		/// <returns>0から1次元の文字位置。</returns>
		/// <remarks>ドキュメントのテキスト量に関わらず長い時間がかからないようにしています。</remarks>
		public virtual int MoveToNextCaretStop(int currentPosition)
		{
			// At the end of the text the position is returned unchanged.
			if (currentPosition == this.Length)
			{
				return currentPosition;
			}

			// Mirrors MoveToPreviousCaretStop: steps forward one character and snaps forward, with
			// the same windowing for segments over 40960 characters.
			currentPosition++;

			int segmentCharIndex;
			int segmentIndex = this.GetSegmentIndex(currentPosition, out segmentCharIndex);
			int segmentLength = this.Segments[segmentIndex].Length;

			// セグメント長さが短ければ、直接次のキャレットの位置を取得
			if (segmentLength <= 40960)
			{
				if (TextHelper.PickUpCharStop(this.Segments[segmentIndex].Text, ref segmentCharIndex, false))
				{
					return this.GetSegmentRange(segmentIndex).Start + segmentCharIndex;
				}
			}
			else
			{
				// 次の文字を見つけるためには文字を数える必要がある。TAB文字、%文字のため、無駄に長い時間がかからない範囲から検索する
				int cnt = 20480;
				int charIndex = segmentCharIndex;
				int startIndex = System.Math.Max(segmentCharIndex - cnt, 0);
				charIndex = charIndex - startIndex; // 開始点から1次元文字位置
				if (TextHelper.PickUpCharStop(
					this.Segments[segmentIndex][startIndex, System.Math.Min(40960, segmentLength - startIndex)],
					ref charIndex,
					false))
				{
					return this.GetSegmentRange(segmentIndex).Start + charIndex + startIndex;
				}
			}

			// If no stop is found the result is one character forward.
			return currentPosition;
		}

		/// <summary>
		/// 現在のキャレットの位置から前の文字の場所まで削除するときの削除文字数を取得します。
		/// </summary>
		/// <param name="currentPosition">現在のキャレットの位置。</param>
		/// <returns>現在のキャレットの位置から後ろのデリートする文字数。</returns>
		public virtual int GetBackSpaceDeleteLength(int currentPosition)
		{
			int segmentCharIndex;
			// Index and count are relative to the containing segment; TextHelper works out the
			// count from that segment's text.
			int segmentIndex = this.GetSegmentIndex(currentPosition, out segmentCharIndex);

			return TextHelper.GetBackSpaceDeleteLength(this.Segments[segmentIndex].Text, segmentCharIndex);
		}

		/// <summary>
		/// 現在のキャレットの位置から後ろの文字の場所まで削除するときの削除文字数を取得します。
		/// </summary>
		/// <param name="currentPosition">現在のキャレットの位置。</param>
		/// <returns>現在のキャレットの位置から後ろのデリートする文字数。</returns>
		public virtual int GetDeleteKeyDeleteLength(int currentPosition)
		{
			int segmentCharIndex;
			int segmentIndex = this.GetSegmentIndex(currentPosition, out segmentCharIndex);

			// Steps one past the caret and snaps forward to the next caret stop; the difference is
			// the deletion length, e.g. caret 4 and next stop 6 delete 2. The bool result of
			// PickUpCharStop is not checked.
			int nextCaretStop = segmentCharIndex;
			nextCaretStop++;
			TextHelper.PickUpCharStop(this.Segments[segmentIndex].Text, ref nextCaretStop, false);

			return nextCaretStop - segmentCharIndex;
		}

		/// <summary>
		/// 指定した矩形領域へ文字列を描画します。
		/// </summary>
		/// <param name="graphics">エディター製品に対して描画メソッドを持つグラフィックオブジェクト。</param>
		/// <param name="rectangle">描画する矩形。</param>
		public virtual void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics, System.Drawing.Rectangle rectangle)
		{
			// Plain drawing: no selection highlight and the enabled state.
			this.Draw(graphics, rectangle, false, false);
		}

		/// <summary>
		/// 指定した矩形領域へ文字列を描画し、選択テキストにハイライトを付けるかどうかを指定します。
		/// </summary>
		/// <param name="graphics">エディター製品に対して描画メソッドを持つグラフィックオブジェクト。</param>
		/// <param name="rectangle">描画する矩形。</param>
		/// <param name="drawSelection">選択テキストのハイライト状態で描画する場合は <c>true</c>。それ以外の場合は <c>false</c>。</param>
		/// <param name="drawDisableState">テキストが無効状態で描画される場合は <c>true</c>。テキストが有効状態で描画される場合は <c>false</c>。</param>
		public virtual void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics, System.Drawing.Rectangle rectangle, bool drawSelection, bool drawDisableState)
		{
			int firstIndex, lastIndex;
			// First and last visible rows come from the rectangle's vertical extent, with its Top
			// read as a document y coordinate.
			this.GetRectangleRange(rectangle, this.LineHeight, this.LineCount, out firstIndex, out lastIndex);

			// 縦方向開始点
			int contentY = 0;
			int docHeight = this.Height;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment verticalAlignment = this.TextVerticalAlignment;
			int lineHeight = this.LineHeight;
			int exactFontHeight = this.ExactFontHeight;
			int lineSpace = this.LineSpace;
			// A document shorter than the rectangle is shifted by vertical alignment, e.g. height
			// 100 and document 48 give y 26 for Middle and 52 for Bottom; a taller document starts
			// at the first visible row's document y.
			if (docHeight < rectangle.Height)
			{
				if (verticalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle)
				{
					// 垂直方向に中心に描画する
					contentY = (rectangle.Height - docHeight) / 2;
				}
				else if (verticalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom)
				{
					contentY = (rectangle.Height - docHeight);
				}
			}
			else
			{
				contentY = this.LineHeight * firstIndex;
			}

			// Font, background mode, colour and clip are saved here and restored in reverse order
			// at the end; the font handle is disposed only after the previous font is selected
			// back.
			GrapeCity.Win.Views.Drawing.SafeFontHandle font = new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font);
			System.IntPtr lastFontHandle = graphics.DeviceContext.SelectObject(font.Handle);
			var oldMode = graphics.DeviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
			var oldColor = graphics.DeviceContext.SetForegroundColor(this.ForeColor);
			var oldClip = graphics.DeviceContext.ClippingRegion;

			// Grid lines go down first, under the text, and only for multi-line text with a
			// visible style and colour.
			if (this.MultiLine && _gridLine != null && this.GridLine.Style != GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None && this.GridLine.Color != System.Drawing.Color.Empty)
			{
				// 罫線の描画
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender gridRender = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender();
				gridRender.BeginDraw(graphics);
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line gridLine = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line();
				// Maps the cell-type line style to the renderer's Style and Dash pair; the same
				// mapping is repeated in the selection and ellipsis drawing code.
				switch (this.GridLine.Style)
				{
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dotted:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dotted;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dashed:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dashed;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDotDot:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDotDot;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDot:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDot;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Hair:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Hair;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Single:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Double:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Thick:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Thick;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Inset:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Inset;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Raised:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Raised;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
				}

				gridLine.Color = this.GridLine.Color;
				if (firstIndex != 0)
				{
					if (gridLine.LineWidth == 2)
					{
						// Two-pixel lines sit on the boundary and other widths one pixel higher,
						// matching the bottom rules below.
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, contentY - lineSpace);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, contentY - lineSpace);
					}
					else
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (contentY - 1) - lineSpace);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (contentY - 1) - lineSpace);
					}

					gridRender.DrawLine(gridLine);
				}
				else
				{
					var temp = contentY - lineSpace;
					while (temp - gridLine.LineWidth / 2 > rectangle.Top)
					{
						if (gridLine.LineWidth == 2)
						{
							gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, temp);
							gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, temp);
						}
						else
						{
							gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (temp - 1));
							gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (temp - 1));
						}

						gridRender.DrawLine(gridLine);
						temp -= lineHeight;
					}
				}

				// Bottom rules start under the first row and repeat every row until past the
				// rectangle bottom, so empty rows below the text are ruled too; e.g. y 0, row 16,
				// bottom 40 draws at 15 and 31.
				int bottom = contentY;
				bottom += lineHeight - this.LineSpace;
				while ((bottom) - 1 - (gridLine.LineWidth / 2) < rectangle.Bottom)
				{
					if (gridLine.LineWidth == 2)
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, bottom);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, bottom);
					}
					else
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, bottom - 1);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, bottom - 1);
					}

					gridRender.DrawLine(gridLine);
					bottom += lineHeight;
				}

				gridRender.EndDraw();
			}

			for (int lineIndex = firstIndex; lineIndex <= lastIndex; lineIndex++)
			{
				// Each line's range is global; GetDisplayText masks it when a password character
				// is set.
				TextRange range = this.GetLineRange(lineIndex);
				string displayText = this.GetDisplayText(range.Start, range.Length);
				int contentX = 0;

				// 表示文字を取得
				int lineWidth = this.GetLineWidth(lineIndex);
				if (lineWidth < rectangle.Width)
				{
					switch (this.TextHorizontalAlignment)
					{
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
							contentX = (rectangle.Width - lineWidth) / 2;
							break;
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
							contentX = rectangle.Width - lineWidth;
							break;
					}
				}

				// The TextFlyer path is used when Uniscribe scripting is unsupported, OS
				// information is unavailable, or the OS is older than Vista SP2 by the OSName
				// ordering.
				GrapeCity.Framework.Spread.InputMan.CellType.OSInfo info = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
				if (!GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported
					|| !info.IsAvailable
					|| info.Name < GrapeCity.Framework.Spread.InputMan.CellType.OSName.VistaSP2)
				{
					bool multiline = this.MultiLine;

					// FlyerのデフォルトエディタがEditControlであるため、改行文字を描画しないための処理。あとEditControlとスタイルを合わせる。
					if (multiline && displayText.Length >= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength && displayText.EndsWith(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLine))
					{
						displayText = displayText.Substring(0, displayText.Length - GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength);
					}

					int tabSizeInPixel = this.TabSizeInPixel;
					// The whole line is drawn once in the normal colour; the selected part is
					// painted over it below, under a clip.
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Draw(graphics.DeviceContext, displayText, new System.Drawing.Point(contentX, contentY), this.TextEffect, tabSizeInPixel, 0, null);

					// Selectionの描画
					if (drawSelection && this.HasSelection)
					{
						// Overlap between this line and the selection, in global character
						// indexes.
						TextRange intersection = TextRange.Intersect(range, TextRange.FromStartEnd(this.SelectionStart, this.SelectionEnd));

						if (intersection.Length != 0)
						{
							// Width of the unselected text before the overlap, 0 when the overlap
							// starts the line; it becomes the highlight's x offset.
							int preStringWidth = intersection.Start == range.Start ? 0 : GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Measure(graphics.DeviceContext, displayText.Substring(0, intersection.Start - range.Start), tabSizeInPixel, 0).Width;
							int iStartIndex = intersection.Start - range.Start;
							int iLength = intersection.Length;
							// The overlap can include the newline cut from displayText, e.g.
							// selecting "ab" and its newline covers more characters than the two
							// shown, so the length is limited to the displayed text.
							if (iStartIndex + iLength > displayText.Length)
							{
								iLength = displayText.Length - iStartIndex;
							}

							// Measured with preStringWidth as the starting x so tabs in the
							// selection expand as they do in the full line.
							System.Drawing.Size size = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Measure(graphics.DeviceContext, displayText.Substring(iStartIndex, iLength), tabSizeInPixel, preStringWidth);
							// An empty measurement, as when only the cut newline is selected,
							// takes the font height so the highlight still has a height.
							if (size.Height == 0)
							{
								size.Height = this.ExactFontHeight;
							}

							System.Drawing.Rectangle selectedRectangle = new System.Drawing.Rectangle(new System.Drawing.Point(contentX + preStringWidth, contentY), size);
							// The highlight is clipped to its rectangle so the text redrawn below
							// shows only inside it; disabled drawing keeps ForeColor for selected
							// text.
							System.IntPtr lastClip = graphics.DeviceContext.ClippingRegion;
							graphics.DeviceContext.ForegroundColor = drawDisableState ? this.ForeColor : this.SelectionForeColor;
							graphics.DeviceContext.Clip(selectedRectangle, System.Drawing.Drawing2D.CombineMode.Intersect);
							// The highlight is filled with the system Highlight colour.
							var brush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(System.Drawing.SystemColors.Highlight);
							graphics.FillRectangle(brush, selectedRectangle);
							brush.Dispose();

							if (this.MultiLine && _gridLine != null && _gridLine.Style != GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None)
							{
								if (_gridLine.Color.A > 0)
								{
									GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender gridRender = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender();
									gridRender.BeginDraw(graphics);
									GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line gridLine = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line();
									switch (this.GridLine.Style)
									{
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dotted:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dotted;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dashed:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dashed;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDotDot:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDotDot;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDot:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDot;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Hair:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Hair;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Single:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Double:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Thick:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Thick;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Inset:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Inset;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
											break;
										case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Raised:
											gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Raised;
											gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
											break;
									}

									gridLine.Color = this.GridLine.Color;
									if (lineIndex != 0)
									{
										if (gridLine.LineWidth == 2)
										{
											gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, contentY - lineSpace);
											gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, contentY - lineSpace);
										}
										else
										{
											gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (contentY - 1) - lineSpace);
											gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (contentY - 1) - lineSpace);
										}

										gridRender.DrawLine(gridLine);
									}

									if (gridLine.LineWidth == 2)
									{
										gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, contentY + exactFontHeight);
										gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, contentY + exactFontHeight);
									}
									else
									{
										gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (contentY + exactFontHeight) - 1);
										gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (contentY + exactFontHeight) - 1);
									}

									gridRender.DrawLine(gridLine);
									gridRender.EndDraw();
								}
							}

							// Redrawn in the selection colour; the clip limits the change to the
							// highlighted glyphs.
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Draw(graphics.DeviceContext, displayText, new System.Drawing.Point(contentX, contentY), this.TextEffect, this.TabSizeInPixel, 0, null);
							// The saved clip is reapplied, the normal colour restored, and the
							// saved region handle deleted.
							graphics.DeviceContext.ClippingRegion = lastClip;
							graphics.DeviceContext.ForegroundColor = this.ForeColor;
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext.DeleteObject(lastClip);
						}
					}
				}
				else if (!string.IsNullOrEmpty(displayText))
				{
					// Uniscribe path. Long lines are shaped in 5120-character chunks only to find
					// where the visible part starts, so text far left of the rectangle is skipped
					// before the final shaping.
					int displayTextCharIndex = 0;
					int xOrigin = 0;
					int displayTextLength = displayText.Length;

					// Each pass shapes one chunk with tabs aligned to xOrigin, then reads its
					// total size, per-character attributes and per-character widths.
					while (displayTextLength - displayTextCharIndex >= 5120)
					{
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext temp = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
						tab.TabStops = new int[] { this.TabSizeInPixel };
						tab.TabOrigin = xOrigin;
						tab.Scale = 4;
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(temp, graphics.DeviceContext, displayText.Substring(displayTextCharIndex, 5120), -1, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link, 0, null, null, tab);
						System.Drawing.Size size = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(temp);
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.LogicalAttribute[] attrs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(temp);
						int[] widths = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalWidths(temp);
						temp.Dispose();

						if (xOrigin <= rectangle.Left && xOrigin > rectangle.Right)
						{
							int remainWidth = 0;
							for (int j = attrs.Length - 1; j >= 0 && xOrigin > rectangle.Left; j--)
							{
								remainWidth += widths[j];
								displayTextCharIndex--;
								if (attrs[j].CharStop)
								{
									xOrigin += remainWidth;
									remainWidth = 0;
								}
							}

							break;
						}
						else if (xOrigin + size.Width > rectangle.Left)
						{
							// A chunk reaching past the rectangle's left edge ends the search:
							// from its end, characters are stepped back and widths subtracted at
							// each caret stop until x is at or left of the edge, so drawing starts
							// on a caret stop.
							int remainWidth = 0;
							displayTextCharIndex += attrs.Length;
							xOrigin += size.Width;
							for (int j = attrs.Length - 1; j >= 0 && xOrigin > rectangle.Left; j--)
							{
								remainWidth += widths[j];
								displayTextCharIndex--;
								if (attrs[j].CharStop)
								{
									xOrigin -= remainWidth;
									remainWidth = 0;
								}
							}

							break;
						}
						else
						{
							// char >> char すなわち完全に非表示部分となる
							xOrigin += size.Width;
							// A chunk lying wholly left of the edge is skipped, then the search
							// backs up to the last caret stop inside it so the next chunk starts
							// on a stop.
							displayTextCharIndex += attrs.Length;
							for (int j = attrs.Length - 1; j >= 0; j--)
							{
								displayTextCharIndex--;

								xOrigin -= widths[j];
								if (attrs[j].CharStop)
								{
									break;
								}
							}
						}
					}

					// At most 5120 characters from the found start are shaped and drawn for this
					// line.
					displayText = displayText.Substring(displayTextCharIndex, System.Math.Min(5120, displayTextLength - displayTextCharIndex));
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext context = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab uniscribeTab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
					// One tab interval of TabSizeInPixel with origin xOrigin keeps tab positions
					// as if the skipped text were still present.
					uniscribeTab.TabStops = new int[] { this.TabSizeInPixel };
					uniscribeTab.Scale = 4;
					uniscribeTab.TabOrigin = xOrigin;

					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags textAnalyseFlags = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link;
					// The Metafile analysis flag is added when TextRenderHelper.PrintMetafile is
					// set.
					if (GrapeCity.Win.Views.Drawing.TextRenderHelper.PrintMetafile)
					{
						textAnalyseFlags |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Metafile;
					}

					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(
						context,
						graphics.DeviceContext,
						displayText,
						-1,
						textAnalyseFlags,
						0,
						null,
						null,
						uniscribeTab);

					// The output rectangle is one row high and starts at the line's alignment
					// offset plus the width of the skipped text.
					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, new System.Drawing.Size(65535, lineHeight));
					rect.Offset(contentX + xOrigin, contentY);

					// Selectionの描画
					if (drawSelection && this.HasSelection)
					{
						TextRange intersection = TextRange.Intersect(range, TextRange.FromStartEnd(this.SelectionStart, this.SelectionEnd));
						if (intersection.Length != 0)
						{
							// Without visible grid lines Uniscribe draws the selection itself; the
							// overlap becomes offsets within the shaped substring by subtracting
							// the line start and the skipped characters.
							if (!this.MultiLine || _gridLine == null || _gridLine.Style == GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None || _gridLine.Color.A == 0)
							{
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(context, rect.Location, rect, intersection.Start - range.Start - displayTextCharIndex, intersection.End - range.Start - displayTextCharIndex, false, drawDisableState);
							}
							else
							{
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(context, rect.Location, rect, intersection.Start - range.Start - displayTextCharIndex, intersection.End - range.Start - displayTextCharIndex, false, drawDisableState);

								// With grid lines the text and selection are drawn first, then the
								// selection's x extent is found with CPToX from the leading edge
								// of its first character to the trailing edge of its last; e.g.
								// line start 100, overlap 103..106, nothing skipped gives
								// characters 3 to 5.
								int selectionStart = intersection.Start - displayTextCharIndex;
								int selectionEnd = intersection.End - displayTextCharIndex;
								int selectionStartPoint = contentX + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.CPToX(context, (selectionStart - range.Start), false);
								int selectionEndPoint = contentX + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.CPToX(context, (selectionEnd - range.Start) - 1, true);
								// ユニスクライブだとカレット位置が文字の途中だったり端数でいかない
								System.IntPtr lastClip = graphics.DeviceContext.ClippingRegion;
								// Clipping to that extent keeps the redrawn grid lines and
								// recoloured text inside the highlight.
								System.Drawing.Rectangle rectSel = new System.Drawing.Rectangle(selectionStartPoint, contentY, selectionEndPoint - selectionStartPoint + 1, lineHeight);
								graphics.DeviceContext.Clip(rectSel, System.Drawing.Drawing2D.CombineMode.Intersect);

								// 罫線の描画
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender gridRender = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender();
								gridRender.BeginDraw(graphics);
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line gridLine = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line();
								switch (this.GridLine.Style)
								{
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dotted:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dotted;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dashed:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dashed;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDotDot:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDotDot;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDot:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDot;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Hair:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Hair;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Single:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Double:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Thick:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Thick;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Inset:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Inset;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
										break;
									case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Raised:
										gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Raised;
										gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
										break;
								}

								gridLine.Color = this.GridLine.Color;
								// The rules above and below this row, covered by the highlight,
								// are redrawn inside the clip.
								if (lineIndex != 0)
								{
									if (gridLine.LineWidth == 2)
									{
										gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, contentY - lineSpace);
										gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, contentY - lineSpace);
									}
									else
									{
										gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (contentY - 1) - lineSpace);
										gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (contentY - 1) - lineSpace);
									}

									gridRender.DrawLine(gridLine);
								}

								if (gridLine.LineWidth == 2)
								{
									gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, contentY + exactFontHeight);
									gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, contentY + exactFontHeight);
								}
								else
								{
									gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (contentY + exactFontHeight) - 1);
									gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (contentY + exactFontHeight) - 1);
								}

								gridRender.DrawLine(gridLine);
								gridRender.EndDraw();

								// ユニスクライブの文字列色描画変更
								System.Drawing.Color tempColor = graphics.DeviceContext.SetForegroundColor(drawDisableState ? this.ForeColor : this.SelectionForeColor);
								// Text is output again without selection in the selection colour
								// (ForeColor when disabled), clipped to the highlight, then colour
								// and clip are restored.
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(context, rect.Location, rect, false, drawDisableState);
								graphics.DeviceContext.SetForegroundColor(tempColor);
								graphics.DeviceContext.ClippingRegion = lastClip;
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext.DeleteObject(lastClip);
							}
						}
						else
						{
							// No overlap with this line: plain output.
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(context, rect.Location, rect, false, drawDisableState);
						}
					}
					else
					{
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(context, rect.Location, rect, false, drawDisableState);
					}

					// The tab and text context belong to this line and are disposed here.
					uniscribeTab.Dispose();
					context.Dispose();
				}

				// 次の行へ
				contentY += this.LineHeight;
			}

			// Device context state is restored in reverse order of setup; the saved clip handle is
			// deleted after being reapplied.
			graphics.DeviceContext.ForegroundColor = oldColor;
			graphics.DeviceContext.BackgroundMode = oldMode;
			graphics.DeviceContext.SelectObject(lastFontHandle);
			font.Dispose();
			graphics.DeviceContext.ClippingRegion = oldClip;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext.DeleteObject(oldClip);
		}

		/// <summary>If it supports it, draw DisplayHAligh when it supports. (If it was drawn, True is returned.)</summary>
		internal bool DrawDisplayHAlign(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, bool focused, System.Drawing.Rectangle rectangle)
		{
			// Only an unfocused single-line document with an alignment other than None is drawn
			// here; false tells the caller to draw normally.
			if ((this._displayHAlign == GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment.None || this.MultiLine) || focused)
			{
				return false;
			}

			// The whole text, masked if needed, is measured on the shared default device context
			// with this font selected, and the old font is selected back right after.
			string displayText = this.GetDisplayText(0, this.Length);

			System.Drawing.Size size;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			GrapeCity.Win.Views.Drawing.SafeFontHandle padFont = new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font);
			System.IntPtr dcFont = dc.SelectObject(padFont.Handle);
			size = GrapeCity.Win.Views.Drawing.TextRenderHelper.MeasureStringSingleLine(displayText, dc, true, this.TabSizeInPixel);

			dc.SelectObject(dcFont);

			// 入るサイズではない場合は表示なし
			if (size.Width > rectangle.Width)
			{
				// Text wider than the rectangle is not aligned; the font handle is released and
				// false returned.
				padFont.Dispose();
				return false;
			}

			var oldMode = g32.DeviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
			var oldColor = g32.DeviceContext.SetForegroundColor(this.ForeColor);
			// TextRenderHelper draws the aligned text with a transparent background and ForeColor,
			// both set before the call and restored after it.
			GrapeCity.Win.Views.Drawing.TextRenderHelper.DrawDisplayHAlign(g32, padFont, displayText, rectangle, this.ForeColor, this.DisplayHAlign, this.TabSizeInPixel, this.TextVerticalAlignment);
			g32.DeviceContext.SetForegroundColor(oldColor);
			g32.DeviceContext.SetBackgroundMode(oldMode);
			padFont.Dispose();
			return true;
		}

		/// <summary>If it supports ellipsis, draw ellipsis when it supports. (If it was drawn, True is returned.)</summary>
		public bool DrawEllipsis(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, bool notSupportEllipsis, System.Drawing.Rectangle rectangle)
		{
			// No ellipsis when the mode is None or the caller reports that ellipses are
			// unsupported.
			if (this._ellipsisMode == GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.None || notSupportEllipsis)
			{
				return false;
			}

			if (this.MultiLine)
			{
				// Multi-line text is handled row by row by DrawEllipsisMultiline.
				return this.DrawEllipsisMultiline(g32, notSupportEllipsis, rectangle);
			}

			string displayText = this.GetDisplayText(0, this.Length);

			System.Drawing.Size size;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			GrapeCity.Win.Views.Drawing.SafeFontHandle padFont = new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font);
			System.IntPtr dcFont = dc.SelectObject(padFont.Handle);
			// Measured the same way as in DrawDisplayHAlign: the whole masked text on the default
			// device context.
			size = GrapeCity.Win.Views.Drawing.TextRenderHelper.MeasureStringSingleLine(displayText, dc, true, this.TabSizeInPixel);

			dc.SelectObject(dcFont);

			// 入るサイズだったら表示しない
			if (size.Width <= rectangle.Width)
			{
				// Text that fits needs no ellipsis, so the caller draws normally.
				return false;
			}

			var oldMode = g32.DeviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
			var oldColor = g32.DeviceContext.SetForegroundColor(this.ForeColor);
			// TextRenderHelper draws the text with the ellipsis for the current mode inside the
			// rectangle.
			GrapeCity.Win.Views.Drawing.TextRenderHelper.DrawEllipsis(g32, displayText, padFont, rectangle, this.ForeColor, this.Ellipsis, this.TextVerticalAlignment, this.TabSizeInPixel, this.EllipsisMode);
			g32.DeviceContext.SetForegroundColor(oldColor);
			g32.DeviceContext.SetBackgroundMode(oldMode);
			padFont.Dispose();
			// True means the text was fully drawn here.
			return true;
		}

		/// <summary>If it supports ellipsis, draw ellipsis when it supports. (If it was drawn, True is returned.)</summary>
		/// <remarks>Existing ellipsis drawing routines do not seem to allow multi-line drawing and internally to split lines.</remarks>
		public bool DrawEllipsisMultiline(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics, bool notSupportEllipsis, System.Drawing.Rectangle rectangle)
		{
			if (this._ellipsisMode == GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.None || notSupportEllipsis)
			{
				return false;
			}

			int firstIndex, lastIndex;
			this.GetRectangleRange(new System.Drawing.Rectangle(System.Drawing.Point.Empty, rectangle.Size), this.LineHeight, this.LineCount, out firstIndex, out lastIndex);

			System.Collections.Generic.List<int> ellipsisIndexArray = new System.Collections.Generic.List<int>();
			for (int i = firstIndex; i <= lastIndex; i++)
			{
				// A row needs an ellipsis when it is wider than the rectangle; the last visible
				// row is measured to its segment end so a paragraph continuing below the view is
				// caught.
				if (this.GetLineWidth(i, i == lastIndex) > rectangle.Width)
				{
					ellipsisIndexArray.Add(i);
				}
			}

			// Nothing overflows and the last document line is visible, so no ellipsis is needed
			// and the caller draws normally.
			if (ellipsisIndexArray.Count == 0 && lastIndex == this.LineCount - 1)
			{
				return false;
			}

			// 縦方向開始点
			int contentY = 0;
			int docHeight = this.Height;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment verticalAlignment = this.TextVerticalAlignment;
			int lineHeight = this.LineHeight;
			int exactFontHeight = this.ExactFontHeight;
			int lineSpace = this.LineSpace;
			// Vertical alignment as in Draw; e.g. height 100 with a 48-pixel document and Bottom
			// gives y 52.
			if (docHeight < rectangle.Height)
			{
				if (verticalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle)
				{
					// 垂直方向に中心に描画する
					contentY = (rectangle.Height - docHeight) / 2;
				}
				else if (verticalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom)
				{
					contentY = (rectangle.Height - docHeight);
				}
			}
			else
			{
				contentY = this.LineHeight * firstIndex;
			}

			GrapeCity.Win.Views.Drawing.SafeFontHandle font = new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font);
			System.IntPtr lastFontHandle = graphics.DeviceContext.SelectObject(font.Handle);
			var oldMode = graphics.DeviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
			var oldColor = graphics.DeviceContext.SetForegroundColor(this.ForeColor);
			var oldClip = graphics.DeviceContext.ClippingRegion;

			// Grid lines as in Draw, without the MultiLine test, since only multi-line text
			// reaches this method.
			if (_gridLine != null && this.GridLine.Style != GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None && this.GridLine.Color != System.Drawing.Color.Empty)
			{
				// 罫線の描画
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender gridRender = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.GridRender();
				gridRender.BeginDraw(graphics);
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line gridLine = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line();
				switch (this.GridLine.Style)
				{
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.None:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dotted:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dotted;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Dashed:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dashed;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDotDot:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDotDot;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.DashDot:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDot;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Hair:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Hair;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Single:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Double:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Thick:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Thick;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Inset:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Inset;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.LineStyle.Raised:
						gridLine.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Raised;
						gridLine.Dash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
						break;
				}

				gridLine.Color = this.GridLine.Color;
				if (firstIndex != 0)
				{
					if (gridLine.LineWidth == 2)
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, contentY - lineSpace);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, contentY - lineSpace);
					}
					else
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (contentY - 1) - lineSpace);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (contentY - 1) - lineSpace);
					}

					gridRender.DrawLine(gridLine);
				}
				else
				{
					var temp = contentY - lineSpace;
					while (temp - gridLine.LineWidth / 2 > rectangle.Top)
					{
						if (gridLine.LineWidth == 2)
						{
							gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, temp);
							gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, temp);
						}
						else
						{
							gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, (temp - 1));
							gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, (temp - 1));
						}

						gridRender.DrawLine(gridLine);
						temp -= lineHeight;
					}
				}

				int bottom = contentY;
				bottom += lineHeight - this.LineSpace;
				while ((bottom) - gridLine.LineWidth / 2 - 1 < rectangle.Bottom)
				{
					if (gridLine.LineWidth == 2)
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, bottom);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, bottom);
					}
					else
					{
						gridLine.StartPoint = new System.Drawing.Point(rectangle.Left, bottom - 1);
						gridLine.EndPoint = new System.Drawing.Point(rectangle.Right, bottom - 1);
					}

					gridRender.DrawLine(gridLine);
					bottom += lineHeight;
				}

				gridRender.EndDraw();
			}

			for (int lineIndex = firstIndex; lineIndex <= lastIndex; lineIndex++)
			{
				// The last visible row's range runs to its segment end, so its ellipsis stands for
				// the hidden rest of the paragraph.
				TextRange range = this.GetLineRange(lineIndex, lineIndex == lastIndex);
				string displayText = this.GetDisplayText(range.Start, range.Length);
				int contentX = 0;

				// 表示文字を取得
				int lineWidth = this.GetLineWidth(lineIndex);
				if (lineWidth < rectangle.Width)
				{
					switch (this.TextHorizontalAlignment)
					{
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
							contentX = (rectangle.Width - lineWidth) / 2;
							break;
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
							contentX = rectangle.Width - lineWidth;
							break;
					}
				}

				// Overflowing rows are drawn by TextRenderHelper into a one-row rectangle offset
				// by the rectangle position, top aligned, with the current ellipsis and mode.
				if (ellipsisIndexArray.Contains(lineIndex))
				{
					System.Drawing.Rectangle ellipsisRect = new System.Drawing.Rectangle(rectangle.X, rectangle.Y + contentY, rectangle.Width, exactFontHeight);
					GrapeCity.Win.Views.Drawing.TextRenderHelper.DrawEllipsis(graphics, displayText, font, ellipsisRect, this.ForeColor, this.Ellipsis, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top, this.TabSizeInPixel, this.EllipsisMode);
				}
				else
				{
					// Other rows are drawn as in Draw but without any selection.
					GrapeCity.Framework.Spread.InputMan.CellType.OSInfo info = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
					if (!GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported
						|| !info.IsAvailable
						|| info.Name < GrapeCity.Framework.Spread.InputMan.CellType.OSName.VistaSP2)
					{
						bool multiline = this.MultiLine;

						// FlyerのデフォルトエディタがEditControlであるため、改行文字を描画しないための処理。あとEditControlとスタイルを合わせる。
						if (multiline && displayText.Length >= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength && displayText.EndsWith(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLine))
						{
							displayText = displayText.Substring(0, displayText.Length - GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength);
						}

						int tabSizeInPixel = this.TabSizeInPixel;
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Draw(graphics.DeviceContext, displayText, new System.Drawing.Point(contentX, contentY), this.TextEffect, tabSizeInPixel, 0, null);
					}
					else if (!string.IsNullOrEmpty(displayText))
					{
						// Same chunked search for the first visible character as in Draw.
						int displayTextCharIndex = 0;
						int xOrigin = 0;
						int displayTextLength = displayText.Length;

						while (displayTextLength - displayTextCharIndex >= 5120)
						{
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext temp = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
							tab.TabStops = new int[] { this.TabSizeInPixel };
							tab.TabOrigin = xOrigin;
							tab.Scale = 4;
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(temp, graphics.DeviceContext, displayText.Substring(displayTextCharIndex, 5120), -1, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link, 0, null, null, tab);
							System.Drawing.Size size = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(temp);
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.LogicalAttribute[] attrs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(temp);
							int[] widths = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalWidths(temp);
							temp.Dispose();

							if (xOrigin <= rectangle.Left && xOrigin > rectangle.Right)
							{
								int remainWidth = 0;
								for (int j = attrs.Length - 1; j >= 0 && xOrigin > rectangle.Left; j--)
								{
									remainWidth += widths[j];
									displayTextCharIndex--;
									if (attrs[j].CharStop)
									{
										xOrigin += remainWidth;
										remainWidth = 0;
									}
								}

								break;
							}
							else if (xOrigin + size.Width > rectangle.Left)
							{
								int remainWidth = 0;
								displayTextCharIndex += attrs.Length;
								xOrigin += size.Width;
								for (int j = attrs.Length - 1; j >= 0 && xOrigin > rectangle.Left; j--)
								{
									remainWidth += widths[j];
									displayTextCharIndex--;
									if (attrs[j].CharStop)
									{
										xOrigin -= remainWidth;
										remainWidth = 0;
									}
								}

								break;
							}
							else
							{
								// char >> char すなわち完全に非表示部分となる
								xOrigin += size.Width;
								displayTextCharIndex += attrs.Length;
								for (int j = attrs.Length - 1; j >= 0; j--)
								{
									displayTextCharIndex--;

									xOrigin -= widths[j];
									if (attrs[j].CharStop)
									{
										break;
									}
								}
							}
						}

						displayText = displayText.Substring(displayTextCharIndex, System.Math.Min(5120, displayTextLength - displayTextCharIndex));
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext context = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab uniscribeTab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
						uniscribeTab.TabStops = new int[] { this.TabSizeInPixel };
						uniscribeTab.Scale = 4;
						uniscribeTab.TabOrigin = xOrigin;

						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags textAnalyseFlags = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link;
						if (GrapeCity.Win.Views.Drawing.TextRenderHelper.PrintMetafile)
						{
							textAnalyseFlags |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Metafile;
						}

						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(
							context,
							graphics.DeviceContext,
							displayText,
							-1,
							textAnalyseFlags,
							0,
							null,
							null,
							uniscribeTab);

						System.Drawing.Rectangle rect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, new System.Drawing.Size(65535, lineHeight));
						// Here the rectangle's X and Y are added, so the output is placed relative
						// to the rectangle.
						rect.Offset(rectangle.X + contentX + xOrigin, rectangle.Y + contentY);
						// Output with no selection and in the enabled state.
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(context, rect.Location, rect, false, false);

						uniscribeTab.Dispose();
						context.Dispose();
					}
				}

				// 次の行へ
				contentY += this.LineHeight;
			}

			graphics.DeviceContext.ForegroundColor = oldColor;
			graphics.DeviceContext.BackgroundMode = oldMode;
			graphics.DeviceContext.SelectObject(lastFontHandle);
			font.Dispose();
			graphics.DeviceContext.ClippingRegion = oldClip;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext.DeleteObject(oldClip);
			// True: the text was drawn here, ellipses included.
			return true;
		}

		/// <summary>
		/// 指定した範囲の文字列を取得します。
		/// </summary>
		/// <param name="start">取得を始める文字番号。</param>
		/// <param name="length">取得する文字列の長さ。</param>
		/// <remarks>一次元的な文字番号の場所を Get で渡すと、パスワード文字が考慮されていない。そうするためのメソッド。</remarks>
		public virtual string GetDisplayText(int start, int length)
		{
			// Zero length returns empty without looking up segments.
			if (length == 0)
			{
				return string.Empty;
			}

			int charIndex = 0;
			int charIndex2 = 0;
			// Segment indexes and segment-relative offsets for both ends of the range.
			int startSegmentIndex = this.GetSegmentIndex(start, out charIndex);
			int endSegmentIndex = this.GetSegmentIndex(start + length, out charIndex2);

			// An end exactly at a segment start is moved back to the previous segment's end so no
			// empty piece is requested; e.g. segments of 5 and 3 and GetDisplayText(2, 3) become
			// one call on segment 0 for offset 2, length 3.
			if (endSegmentIndex > 0 && charIndex2 == 0)
			{
				endSegmentIndex--;
				charIndex2 = this.Segments[endSegmentIndex].Length;
			}

			if (startSegmentIndex == endSegmentIndex)
			{
				return this.Segments[startSegmentIndex].GetDisplayText(charIndex, charIndex2 - charIndex);
			}
			else
			{
				// Ranges across segments join the tail of the first, each whole middle segment and
				// the head of the last, each masked by its own segment.
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				builder.Append(this.Segments[startSegmentIndex].GetDisplayText(charIndex, this.Segments[startSegmentIndex].Length - charIndex));
				for (int i = (startSegmentIndex + 1); i < endSegmentIndex; i++)
				{
					builder.Append(this.Segments[i].GetDisplayText(0, this.Segments[i].Length));
				}
				builder.Append(this.Segments[endSegmentIndex].GetDisplayText(0, charIndex2));
				return builder.ToString();
			}
		}

		#region Internal - used in edit mode

		/// <summary>指定された描画領域から描画範囲の取得。</summary>
		/// <param name="rectangle">描画範囲を取得する領域。</param>
		/// <param name="lineHeight">行の高さ。</param>
		/// <param name="lineCount">描画に使用するドキュメントにある行床数。</param>
		/// <param name="startLineIndex">開始行番号を取得します。</param>
		/// <param name="endLineIndex">終端行番号を取得します。</param>
		private void GetRectangleRange(System.Drawing.Rectangle rectangle, int lineHeight, int lineCount, out int startLineIndex, out int endLineIndex)
		{
			// The top row is Top divided by the row height; e.g. row 16, Top 20, Bottom 70 and
			// LineSpace 0 give rows 1 to 4 before adjustment.
			startLineIndex = rectangle.Top / lineHeight;
			endLineIndex = (rectangle.Bottom + LineSpace) / lineHeight;

			// The end row is dropped when Bottom lies exactly on a row boundary, since that row
			// starts below the view, or in integral-line mode when it is only partly visible; in
			// the example integral mode leaves rows 1 to 3.
			if ((rectangle.Bottom + LineSpace) % lineHeight == 0 || IntegralLine)
			{
				endLineIndex--;
			}

			// 1行の高さが大きく、描画範囲が小さかった場合。
			if (lineCount > 0 && startLineIndex > endLineIndex)
			{
				// A row taller than the rectangle can put the end before the start, e.g. Top 0,
				// Bottom 10, row 16 in integral mode gives end -1, so the start row is kept.
				endLineIndex = startLineIndex;
			}

			// 対象行なし。
			if (endLineIndex >= lineCount)
			{
				// Clamped to the last line; with no lines the end becomes -1 and the drawing loops
				// do nothing.
				endLineIndex = lineCount - 1;
			}
		}

		#endregion Internal - used in edit mode

		/// <summary>
		/// TextEditorSegmentCollectionインスタンスを返します。
		/// </summary>
		protected override GrapeCity.Win.Views.Documents.TextDocument.TextSegmentCollection CreateSegments()
		{
			// Segments relies on this type for its cast.
			return new TextEditorSegmentCollection(this);
		}

		/// <summary>パフォーマンスのためキャッシュのデータ等をリセットする。</summary>
		/// <param name="lineIndex">行番号。</param>
		/// <param name="charIndex">文字番号。</param>
		private void DirtyLineCache(int lineIndex, int charIndex)
		{
		}

		#region Text input

		/// <summary>
		/// 一次元的な文字位置の値からサロゲートなど4文字で一文字分に相当する文字範囲を取得します。
		/// </summary>
		/// <param name="text">文字を調べる対象となる文字列。</param>
		/// <param name="characterIndex">調べる文字位置。</param>
		public static TextRange GetCharacterRange(string text, int characterIndex)
		{
			int index, length;
			// TextHelper finds the start and length of the character containing characterIndex.
			TextHelper.PickUpCharacter(text, characterIndex, out index, out length);
			return new TextRange(index, length);
		}

		/// <summary>文字の入力を確認する。</summary>
		/// <param name="changingInfos">ドキュメントに変更する場合は、変更内容インスタンス。変更要求を拒否する場合は、null。</param>
		/// <returns>文字の入力を受け入れられる場合は <c>true</c>。それ以外の場合は <c>false</c>。</returns>
		public virtual bool Update(ref TextInputCommand.TextChanging[] changingInfos)
		{
			// Arabic は考慮しません
			return this.Update(changingInfos);
		}

		/// <summary>
		/// 変更を実行する前に必要なイベントを発生させます。
		/// </summary>
		protected override bool FilterUpdate(string currentText, ref TextInputCommand.TextChanging changing)
		{
			// With masking the limit is checked against masked text, since wrapped-line measuring
			// of masked lines uses mask characters; masking keeps lengths and newline characters,
			// so indexes carry over.
			if (this.HasPasswordChar)
			{
				string oldMasked = DoMask(currentText == null ? this.Text : currentText, this.PasswordChar, GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine.ToCharArray());
				TextInputCommand.TextChanging newChanging = new TextInputCommand.TextChanging(changing.Start, changing.Length, DoMask(changing.Text, this.PasswordChar, GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine.ToCharArray()));

				if (this.AdjustChangingInfoCore(oldMasked, ref newChanging))
				{
					// The adjusted start and length are kept, and the original typed text is cut
					// to the masked result's length.
					changing = new TextInputCommand.TextChanging(newChanging.Start, newChanging.Length, changing.Text.Substring(0, newChanging.Text == null ? 0 : newChanging.Text.Length));
					return true;
				}
			}
			else
			{
				// Unmasked text is adjusted directly; the result tells whether the change was
				// altered.
				return this.AdjustChangingInfoCore(currentText, ref changing);
			}

			// Masked input that needed no adjustment returns false.
			return false;
		}

		private static string DoMask(string text, char maskChar, char[] reservedChars)
		{
			// Null or empty gives an empty string.
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);

			// Every character becomes maskChar, then the reserved characters are copied back in
			// place; e.g. "ab", newline, "cd" masked with '*' gives "**", newline, "**".
			sb.Append(maskChar, text.Length);
			int currentIndex = text.IndexOfAny(reservedChars);
			int nextIndex;
			while (currentIndex != -1)
			{
				sb[currentIndex] = text[currentIndex];

				nextIndex = (currentIndex < text.Length ? text.IndexOfAny(reservedChars, currentIndex + 1) : -1);
				currentIndex = nextIndex;
			}

			return sb.ToString();
		}

		private bool AdjustChangingInfoCore(string currentText, ref TextInputCommand.TextChanging changing)
		{
			// Only multi-line text with a limit and a non-empty insertion can exceed the limit;
			// false means the change is left as it is.
			if (!this.MultiLine || this.MaxLineCount == 0 || changing.Text == null || changing.Text.Length == 0)
			{
				return false;
			}

			if (currentText == null)
			{
				// A null current text falls back to the document text.
				currentText = this.Text;
			}

			// The affected block starts after the last newline at or before the change start, or
			// at 0.
			int textFirstPosition = currentText.LastIndexOf(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, changing.Start);
			if (textFirstPosition == -1)
			{
				textFirstPosition = 0;
			}
			else
			{
				textFirstPosition += GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
			}

			// It ends after the first newline at or after the change end, newline included, or at
			// the text end.
			int textEndPosition = (changing.Start + changing.Length < currentText.Length ?
				currentText.IndexOf(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, changing.Start + changing.Length) : -1);
			if (textEndPosition == -1)
			{
				textEndPosition = currentText.Length;
			}
			else
			{
				textEndPosition += GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
			}

			// Lines left for the block are the limit minus the lines before and after it, the part
			// after counting a trailing empty line; e.g. limit 5 with 1 line before and 2 after
			// leaves 2.
			int maxLine = this.MaxLineCount;
			maxLine -= this.CalculateLineCount(currentText.Substring(0, textFirstPosition), false);
			maxLine -= this.CalculateLineCount(currentText.Substring(textEndPosition), true);

			// The block is rebuilt with the insertion so its line count can be measured on its
			// own.
			string pre = currentText.Substring(textFirstPosition, changing.Start - textFirstPosition);
			string post = currentText.Substring(changing.Start + changing.Length, textEndPosition - changing.Start - changing.Length);
			string newText = pre + changing.Text + post;

			// A trailing newline of the block adds a line only when the block ends the text.
			bool countLastNewLine = textEndPosition == currentText.Length;

			// Number of characters of the rebuilt block beyond the allowed lines; 0 means it fits
			// unchanged.
			int cutPosition = newText.Length - this.CutTextToFitMaxLineCount(newText, maxLine, countLastNewLine);
			if (cutPosition == 0)
			{
				return false;
			}
			else if (cutPosition > changing.Text.Length)
			{
				// More overflow than inserted text: nothing is inserted, but the replaced range is
				// still removed.
				changing = new TextInputCommand.TextChanging(changing.Start, changing.Length, string.Empty);
				return true;
			}
			else
			{
				// A cut that would split a newline sequence is widened by one so the whole newline
				// is dropped.
				if (changing.Text.Length - cutPosition > 0 && changing.Text.Substring(changing.Text.Length - cutPosition - 1, 2) == GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine)
				{
					cutPosition++;
				}

				bool sizeOver = true;
				// The character cut is only a first estimate because wrapping can change once text
				// is trimmed, so the trimmed block is counted again and the cut tuned.
				var lineCount = this.CalculateLineCount(pre + changing.Text.Substring(0, changing.Text.Length - cutPosition) + post, countLastNewLine);
				if (lineCount <= maxLine)
				{
					sizeOver = false;
					// Still fits: inserted characters are given back one at a time, or a whole
					// newline at once, until giving back one more would exceed the limit.
					while (!sizeOver && cutPosition > 0)
					{
						int newLineLength = 1;

						if (changing.Text.Length - cutPosition >= 0 && cutPosition > 1 && changing.Text.Substring(changing.Text.Length - cutPosition, 2) == GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine)
						{
							newLineLength++;
						}

						lineCount = this.CalculateLineCount(pre + changing.Text.Substring(0, changing.Text.Length - cutPosition + newLineLength) + post, countLastNewLine);

						if (lineCount <= maxLine)
						{
							cutPosition -= newLineLength;
						}

						if (lineCount > maxLine)
						{
							break;
						}
					}
				}
				else
				{
					// Still too many lines: one more character, or a whole newline, is cut per
					// pass until the block fits or none of the insertion is left.
					while (sizeOver && cutPosition < changing.Text.Length)
					{
						cutPosition++;
						if (changing.Text.Length - cutPosition > 0 && changing.Text.Substring(changing.Text.Length - cutPosition - 1, 2) == GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine)
						{
							cutPosition++;
						}

						lineCount = this.CalculateLineCount(pre + changing.Text.Substring(0, changing.Text.Length - cutPosition) + post, countLastNewLine);

						if (lineCount <= maxLine)
						{
							sizeOver = false;
						}
					}
				}

				// Start and replaced length stay; only the inserted text is shortened.
				changing = new TextInputCommand.TextChanging(changing.Start, changing.Length, changing.Text.Substring(0, changing.Text.Length - cutPosition));
				return true;
			}
		}

		private int CalculateLineCount(string text, bool includeLastNewLine)
		{
			// Wrapped lines count only when CountWrappedLine is set and wrapping is on.
			bool countWrappedLine = this.CountWrappedLine && this.WrapMode != GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap;
			int index = 0;
			int nextLF = 0;

			int lines = 0;
			nextLF = text.IndexOf(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, index);
			// One pass per newline-separated paragraph; e.g. "a", newline, "b" gives 2, "a"
			// followed by a newline gives 1, and an empty string gives 0.
			while (index < text.Length)
			{
				if (countWrappedLine)
				{
					string displayText = (nextLF == -1 ? text.Substring(index) : text.Substring(index, nextLF - index));
					if (displayText != string.Empty)
					{
						var lineInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[] { new GrapeCity.Win.Views.Drawing.TextLineInfo(0, 0, 0) };
						int totalWidth = (this.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap ? int.MaxValue : this.ViewWidth);
						GrapeCity.Win.Views.Drawing.WrapPolicy wrapPolicy = (this.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.CharWrap ? GrapeCity.Win.Views.Drawing.WrapPolicy.Char : GrapeCity.Win.Views.Drawing.WrapPolicy.Word);

						// A non-empty paragraph adds the number of lines TextRenderHelper measures
						// at ViewWidth with the chosen wrap policy; an empty one adds one.
						lineInfos = GrapeCity.Win.Views.Drawing.TextRenderHelper.Measure(displayText, new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font), totalWidth, this.TabSizeInPixel, wrapPolicy);
						lines += lineInfos.Length;
					}
					else
					{
						lines++;
					}
				}
				else
				{
					lines++;
				}

				if (nextLF == -1)
				{
					index = text.Length;
				}
				else
				{
					index = nextLF + GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
				}

				nextLF = text.IndexOf(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, index);
			}

			// A text ending in a newline has an empty line after it, added only when requested;
			// e.g. "a" plus newline then gives 2.
			if (includeLastNewLine && text.EndsWith(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine))
			{
				// empty line
				lines++;
			}

			return lines;
		}

		private int CutTextToFitMaxLineCount(string text, int maxLine, bool countLastNewLine)
		{
			// No room at all cuts everything.
			if (maxLine <= 0)
			{
				return 0;
			}

			bool countWrappedLine = this.CountWrappedLine && this.WrapMode != GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap;
			int index = 0;
			int nextLF = 0;

			int lines = 0;
			int cutPosition = -1;
			nextLF = text.IndexOf(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, index);
			// Lines are counted paragraph by paragraph; cutPosition records where the first line
			// past maxLine starts.
			while (index < text.Length)
			{
				if (countWrappedLine)
				{
					string displayText = (nextLF == -1 ? text.Substring(index) : text.Substring(index, nextLF - index));
					if (displayText != string.Empty)
					{
						var lineInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[] { new GrapeCity.Win.Views.Drawing.TextLineInfo(0, 0, 0) };
						int totalWidth = (this.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap ? int.MaxValue : this.ViewWidth);
						GrapeCity.Win.Views.Drawing.WrapPolicy wrapPolicy = (this.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.CharWrap ? GrapeCity.Win.Views.Drawing.WrapPolicy.Char : GrapeCity.Win.Views.Drawing.WrapPolicy.Word);

						lineInfos = GrapeCity.Win.Views.Drawing.TextRenderHelper.Measure(displayText, new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font), totalWidth, this.TabSizeInPixel, wrapPolicy);
						if (lines + lineInfos.Length > maxLine)
						{
							cutPosition = index + lineInfos[maxLine - lines].Start;
							break;
						}
						else
						{
							lines += lineInfos.Length;
						}
					}
					else
					{
						// empty line
						lines++;
						// An empty paragraph still takes one line.
						if (lines > maxLine)
						{
							cutPosition = index;
							break;
						}
					}
				}
				else
				{
					lines++;
					// Without wrapped counting each paragraph is one line, and the cut lands at
					// the start of the first paragraph past the limit.
					if (lines > maxLine)
					{
						cutPosition = index;
						break;
					}
				}

				if (nextLF == -1)
				{
					index = text.Length;
				}
				else
				{
					index = nextLF + GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
				}

				nextLF = text.IndexOf(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine, index);
			}

			if (cutPosition == -1)
			{
				// Nothing exceeded: the whole text is kept.
				cutPosition = text.Length;
			}

			// When the limit is full, a newline just before the cut is dropped too, since it would
			// start another empty line; e.g. limit 2 on "a", "b", "c" on separate lines keeps "a",
			// newline, "b", and limit 1 on "a" plus newline keeps "a".
			if (countLastNewLine)
			{
				if (lines >= maxLine &&
					cutPosition >= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength)
				{
					if (text.Substring(cutPosition - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength, GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength) == GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine)
					{
						cutPosition -= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
					}
				}
			}

			return cutPosition;
		}

		internal void EnsureTextToFitMaxlineCount()
		{
			// Does nothing unless the text is multi-line and a limit is set.
			if (!this.MultiLine || this.MaxLineCount == 0)
			{
				return;
			}

			var ensuredString = this.Text;

			// Measured on masked text when a password character is set; masking keeps lengths, so
			// the cut index applies to the real text.
			int cutPosition = this.CutTextToFitMaxLineCount(
				this.HasPasswordChar ? DoMask(ensuredString, this.PasswordChar, GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine.ToCharArray()) : ensuredString,
				this.MaxLineCount,
				true);

			// The text already fits.
			if (cutPosition == ensuredString.Length)
			{
				return;
			}

			// If CauseTextChanging is set and InTextChangingEvent is not, handlers receive the
			// truncated text as a proposal and may rewrite the document; the text is then read
			// again and cut again.
			if (this.CauseTextChanging && !this.InTextChangingEvent)
			{
				// 外部に書き換えさせる
				var chaingingEventArgs = new GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs(
								false,
								ensuredString.Substring(0, cutPosition));
				this.OnTextChanging(chaingingEventArgs);

				ensuredString = this.Text;

				// もう一度カットしてみる
				cutPosition = this.CutTextToFitMaxLineCount(ensuredString, this.MaxLineCount, true);

				if (cutPosition == ensuredString.Length)
				{
					return;
				}
			}

			// The excess from cutPosition to the end is deleted through the base Update, followed
			// by TextChanged and a repaint.
			TextInputCommand.TextChanging changing = new TextInputCommand.TextChanging(
				cutPosition,
				ensuredString.Length - cutPosition,
				string.Empty);

			// TextChanging の検査を実行させず、クリアする
			base.Update(ref changing);
			this.OnTextChanged(System.EventArgs.Empty);
			this.Refresh();
		}

		#endregion Text input

		#region Text alignment

		#region TextHAlignment

		/// <summary>
		/// <see cref="TextHorizontalAlignment"/> プロパティの変更を通知する <see cref="OnTextHAlignChanged"/> メソッドを表します。
		/// </summary>
		/// <param name="e">イベント データを格納している <see cref="System.EventArgs"/>。</param>
		protected virtual void OnTextHAlignChanged(System.EventArgs e)
		{
			// Raises the same notification that the TextHorizontalAlignment setter raises.
			this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(TextHorizontalAlignmentProperty));
		}

		#endregion TextHAlignment

		#region TextVAlignment

		/// <summary>
		/// <see cref="TextVerticalAlignment"/> プロパティの変更を通知する <see cref="OnTextVAlignChanged"/> メソッドを表します。
		/// </summary>
		/// <param name="e">イベント データを格納している <see cref="System.EventArgs"/>。</param>
		protected virtual void OnTextVAlignChanged(System.EventArgs e)
		{
			this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(TextVerticalAlignmentProperty));
		}

		#endregion TextVAlignment

		#region GridLine

		/// <summary>
		/// <see cref="GridLine"/> プロパティの変更を通知する <see cref="OnGridLine_PropertyChanged"/> メソッドを表します。
		/// </summary>
		/// <param name="sender">対象のオブジェクト。。</param>
		/// <param name="e">イベント データを格納している <see cref="System.ComponentModel.PropertyChangedEventArgs"/>。</param>
		private void OnGridLine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Any change inside the grid line, or its replacement, becomes one GridLineProperty
			// notification.
			this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(GridLineProperty));
		}

		/// <summary>
		/// <see cref="GridLine"/> プロパティの内容をデフォルトに戻します。
		/// </summary>
		public void ResetGridLine()
		{
			// Clears without any notification; the next GridLine read creates a fresh None-styled
			// line.
			_gridLine = null;
		}

		#endregion GridLine

		/// <summary>
		/// 水平方向の配置を取得または設定します。
		/// </summary>
		public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment TextHorizontalAlignment
		{
			get { return _textHorizontalAlignment; }
			set
			{
				// Only a notification: alignment moves lines sideways but does not change line
				// breaks, so no relayout is needed.
				if (_textHorizontalAlignment != value)
				{
					_textHorizontalAlignment = value;
					this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(TextHorizontalAlignmentProperty));
				}
			}
		}

		/// <summary>
		/// 垂直方向の配置を取得または設定します。
		/// </summary>
		public virtual GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment TextVerticalAlignment
		{
			get { return _textVerticalAlignment; }
			set
			{
				if (_textVerticalAlignment != value)
				{
					_textVerticalAlignment = value;
					this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(TextVerticalAlignmentProperty));
				}
			}
		}

		#endregion Text alignment

		/// <summary>
		/// テキストが全てそのEditControlの長さを超えた場合に実行するワードラップモードを取得または設定します。
		/// </summary>
		public virtual GrapeCity.Win.Spread.InputMan.CellType.WrapMode WrapMode
		{
			get { return _wrapMode; }
			set
			{
				// Wrap mode only matters for multi-line layout; single-line segments are laid out
				// as one line regardless.
				if (_wrapMode != value)
				{
					_wrapMode = value;

					if (this.MultiLine)
					{
						this.EnsureTextToFitMaxlineCount();
						this.Layout();
					}
				}
			}
		}

		/// <summary>
		/// テキストの配置を一度リセットします。
		/// </summary>
		public virtual void Layout()
		{
			// Invalidation only: collection caches and caret are reset and each segment is marked
			// dirty from 0; measuring happens on the next Lines read.
			this.Segments.LineCountCache = -1;
			this.Segments.MaxLineWidthCache = -1;
			this.CaretPosition = LinePosition.Empty;
			TextEditorSegmentCollection segments = this.Segments;
			for (int i = segments.Count - 1; i >= 0; i--)
			{
				segments[i].Dirty(0);
			}
		}

		/// <summary>
		/// 最大行の横幅を取得します。
		/// </summary>
		public int MaxLineWidth
		{
			get
			{
				// Rebuilt as the largest segment MaxLineWidth; reading each segment's width can
				// lay that segment out.
				if (_maxLineWidth == -1 || this.Segments.MaxLineWidthCache == -1)
				{
					_maxLineWidth = 0;
					for (int i = 0; i < this.Segments.Count; i++)
					{
						var value = this.Segments[i].MaxLineWidth;
						if (value > _maxLineWidth)
						{
							_maxLineWidth = value;
						}
					}
				}

				return _maxLineWidth;
			}
		}

		/// <summary>
		/// 位置情報オブジェクトからピクセル単位の位置情報を取得します。
		/// </summary>
		/// <param name="position">キャレットが存在する行番号と文字位置。</param>
		public System.Drawing.Point PositionToPixel(LinePosition position)
		{
			// X is the measured width of the display text before the column, with tab origin 0; Y
			// is the line index times LineHeight.
			TextRange range = this.GetLineRange(position.LineIndex);
			System.Drawing.Point caretPoint = System.Drawing.Point.Empty;

			// x軸の計算
			caretPoint.X = GrapeCity.Win.Views.Drawing.TextRenderHelper.Measure(
				this.GetDisplayText(range.Start, position.CharPosition), new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font), this.TabSizeInPixel, 0).Width;
			caretPoint.Y = position.LineIndex * this.LineHeight;

			int lineWidth = this.GetLineWidth(position.LineIndex);
			// A column past the measured line, possible after widening the view changed wrapping,
			// is held at the line's width.
			if (caretPoint.X > lineWidth)
			{
				// ビューを大きくしたときに、折り返しに対応
				caretPoint.X = lineWidth;
			}

			if (this.ViewWidth > this.Width)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment tempAlignment = this.TextHorizontalAlignment;
				switch (tempAlignment)
				{
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
						caretPoint.X += this.ViewWidth - this.Width;
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
						caretPoint.X += (this.ViewWidth - this.Width) / 2;
						break;
				}
			}

			// A taller view shifts rows by vertical alignment, e.g. view 100 and document 48 add
			// 26 for Middle.
			if (this.ViewHeight > this.Height)
			{
				switch (this.TextVerticalAlignment)
				{
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
						caretPoint.Y += this.ViewHeight - this.Height;
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
						caretPoint.Y += (this.ViewHeight - this.Height) / 2;
						break;
				}
			}

			switch (this.TextHorizontalAlignment)
			{
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
					caretPoint.X += this.Width - lineWidth;
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
					caretPoint.X += (this.Width - lineWidth) / 2;
					break;
			}

			return caretPoint;
		}

		/// <summary>
		/// ピクセル位置情報からドキュメントの位置情報を取得します。
		/// </summary>
		/// <param name="point">ドキュメント内の横と縦のピクセル位置。</param>
		public LinePosition PixelToPosition(System.Drawing.Point point)
		{
			// Reverses PositionToPixel: the view alignment offset is removed first, then the row
			// is chosen, then the line's offset within the document is removed.
			if (this.ViewWidth > this.Width)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment tempAlignment = this.TextHorizontalAlignment;
				switch (tempAlignment)
				{
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
						point.X -= this.ViewWidth - this.Width;
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
						point.X -= (this.ViewWidth - this.Width) / 2;
						break;
				}
			}

			if (this.ViewHeight > this.Height)
			{
				switch (this.TextVerticalAlignment)
				{
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
						point.Y -= this.ViewHeight - this.Height;
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
						point.Y -= (this.ViewHeight - this.Height) / 2;
						break;
				}
			}

			int lineIndex = 0;
			if (point.Y < 0)
			{
				lineIndex = 0;
			}
			else if (point.Y >= this.Height)
			{
				lineIndex = this.LineCount - 1;
			}
			else
			{
				lineIndex = point.Y / this.LineHeight;
			}

			int horizontalAlignment = 0;
			{
				switch (this.TextHorizontalAlignment)
				{
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
						horizontalAlignment = this.Width - this.GetLineWidth(lineIndex);
						break;
					case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
						horizontalAlignment = (this.Width - this.GetLineWidth(lineIndex)) / 2;
						break;
				}
			}
			point.X -= horizontalAlignment;

			int charIndex;
			// Left of the line gives column 0, right of its width gives its full length, and
			// inside it TextRenderHelper converts x on the masked display text.
			if (point.X <= 0)
			{
				charIndex = 0;
			}
			else if (point.X > this.GetLineWidth(lineIndex))
			{
				charIndex = this.GetLineRange(lineIndex).Length;
			}
			else
			{
				TextRange lineRange = this.GetLineRange(lineIndex);
				charIndex = GrapeCity.Win.Views.Drawing.TextRenderHelper.XToCharPosition(new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font), this.GetDisplayText(lineRange.Start, lineRange.Length), point.X, this.TabSizeInPixel);
			}

			return new LinePosition(lineIndex, charIndex);
		}

		/// <summary>
		/// 文字色を取得または設定します。
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				// No repaint; the colour is used on the next draw.
				if (_foreColor == value)
				{
					return;
				}

				_foreColor = value;
			}
		}

		/// <summary>
		/// 取得または設定する選択されている文字の背景色を取得します。
		/// </summary>
		public System.Drawing.Color SelectionBackColor
		{
			get { return _selectionBackColor; }
			set
			{
				if (this.SelectionBackColor == value)
				{
					return;
				}

				_selectionBackColor = value;
			}
		}

		/// <summary>
		/// 取得または設定する選択されている文字の文字色を取得します。
		/// </summary>
		public System.Drawing.Color SelectionForeColor
		{
			get { return _selectionForeColor; }
			set
			{
				if (this.SelectionForeColor == value)
				{
					return;
				}

				_selectionForeColor = value;
			}
		}

		#region Document interface

		/// <inheritdoc/>
		public override void SetText(string text, bool canBeCanceled)
		{
			// The selection is reset to 0 through Select directly, which raises no
			// SelectionChanged event itself.
			base.SetText(text, canBeCanceled);
			this.Select(0, 0, false);
		}

		#endregion Document interface

		#region DocumentCommand interface

		/// <inheritdoc/>
		protected override void OnExecute(TextDocumentCommand command)
		{
			// The base executes the command first; a selection carried by the command is then
			// applied if it differs, and the command is flagged so OnEndExecute raises
			// SelectionChanged.
			base.OnExecute(command);

			if (command is SelectionCommand)
			{
				SelectionCommand selectionCommand = command as SelectionCommand;

				if (selectionCommand.SelectionStart != this.SelectionStart || selectionCommand.SelectionEnd != this.SelectionEnd)
				{
					this.Select(selectionCommand.SelectionStart, selectionCommand.SelectionEnd, selectionCommand.KeepInPreviousLine);
					selectionCommand.SelectionChanged = true;
				}
			}
			else if (command is TextInputSelectionCommand)
			{
				TextInputSelectionCommand textInputSelectionCommand = command as TextInputSelectionCommand;

				// After text input the selection is applied even when its values are unchanged, so
				// the caret line is recomputed for the new text.
				if (textInputSelectionCommand.TextChanged || textInputSelectionCommand.SelectionStart != this.SelectionStart || textInputSelectionCommand.SelectionEnd != this.SelectionEnd)
				{
					this.Select(
					textInputSelectionCommand.SelectionStart,
					textInputSelectionCommand.SelectionEnd,
					textInputSelectionCommand.KeepInPreviousLine);
					textInputSelectionCommand.SelectionChanged = true;
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnEndExecute(TextDocumentCommand command)
		{
			base.OnEndExecute(command);

			// SelectionChanged is raised once execution has ended, so handlers see the final text
			// and selection.
			if ((command is SelectionCommand && (command as SelectionCommand).SelectionChanged) ||
				(command is TextInputSelectionCommand && (command as TextInputSelectionCommand).SelectionChanged))
			{
				this.OnSelectionChanged(System.EventArgs.Empty);
			}
		}

		#endregion DocumentCommand interface

		#region Document action

		/// <summary>
		/// 選択開始文字位置と開始終端位置を指定して設定する。
		/// </summary>
		/// <param name="start">設定する開始文字位置の位置。</param>
		/// <param name="end">終端文字位置。</param>
		/// <param name="keepInPreviousLine">改行位置で選択終端を置く場合に、前の行にキャレットを移動する場合は True、言語対応に戻す場合はFalse。</param>
		public void Select(int start, int end, bool keepInPreviousLine)
		{
			// In multi-line text a position inside a newline sequence is moved back to its start,
			// so neither end splits a newline; with a two-character newline at 4 and 5, position 5
			// becomes 4.
			if (this.MultiLine)
			{
				string text = this.Text;
				if (start >= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength - 1 && start < this.Length && GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.StartsWith(text.Substring(start - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength + 1), GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine))
				{
					start -= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength - 1;
				}

				if (end >= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength - 1 && end < this.Length && GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.StartsWith(text.Substring(end - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength + 1), GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine))
				{
					end -= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength - 1;
				}
			}

			// Stored without ordering or clamping; the getters clamp to Length.
			_selectionStart = start;
			_selectionEnd = end;

			// One character index can be the end of one display line or the start of the next;
			// with keepInPreviousLine a caret at column 0 of a line after the first is shown at
			// the end of the previous line.
			if (keepInPreviousLine)
			{
				LinePosition caretPosition = this.PositionCharToLine(this.InputPosition);

				if (caretPosition.CharPosition == 0 && caretPosition.LineIndex > 0)
				{
					TextRange range = this.GetLineRange(caretPosition.LineIndex - 1);

					this.CaretPosition = new LinePosition(caretPosition.LineIndex - 1, range.Length);
				}
				else
				{
					this.CaretPosition = caretPosition;
				}
			}
			else
			{
				// Otherwise the caret line comes straight from the character index, which at a
				// wrap point is the start of the next line.
				this.CaretPosition = this.PositionCharToLine(this.InputPosition);
			}
		}

		/// <summary>
		/// 空の TextEditorSegment オブジェクトを生成します。
		/// </summary>
		/// <inheritdoc cref="GrapeCity.Win.Views.Documents.TextDocument.CreateSegment()"/>
		protected override GrapeCity.Win.Views.Documents.TextDocument.TextSegment CreateSegment()
		{
			return new TextEditorSegment();
		}

		/// <summary>
		/// 引数から指定された文字を取得しTextSegmentオブジェクトへ設定する。
		/// </summary>
		/// <param name="text">ドキュメントへ変更する文字。</param>
		/// <inheritdoc cref="GrapeCity.Win.Views.Documents.TextDocument.CreateSegment(string)"/>
		protected override GrapeCity.Win.Views.Documents.TextDocument.TextSegment CreateSegment(string text)
		{
			return new TextEditorSegment(text);
		}

		#endregion Document action

		/// <summary>
		/// 指定したフォント情報から正確なフォントの高さを取得します。
		/// </summary>
		/// <param name="fontBuilder">すべてのフォント属性が定義された、実行可能なフォント。</param>
		/// <returns>フォントの高さ。</returns>
		public static int GetExactFontHeight(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.FontBuilder fontBuilder)
		{
			int height = 0;
			// Creates the font, selects it into the default device context's HDC, reads the
			// TEXTMETRIC height, then selects the old font back before releasing the HDC and
			// disposing the font.
			var font = fontBuilder.Create();
			System.Drawing.IDeviceContext gr = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			System.IntPtr hdc = gr.GetHdc();
			System.IntPtr fh = GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SelectObject(hdc, font.Handle);
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.TEXTMETRIC lptm;
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.GetTextMetrics(hdc, out lptm);
			height = lptm.Height;
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SelectObject(hdc, fh);
			gr.ReleaseHdc();
			font.Dispose();
			return height;
		}

		#region Caret

		/// <summary>
		/// 指定キャレットからキャレットの位置情報をピクセル単位で取得します。
		/// </summary>
		/// <param name="insertMode">挿入モードの場合は <c>true</c>。該当しない場合は <c>false</c>。</param>
		public System.Drawing.Rectangle GetCaretRectangle(bool insertMode)
		{
			// Uses the cached CaretPosition, which is rebuilt if stale.
			return this.GetCaretRectangle(insertMode, this.CaretPosition);
		}

		/// <summary>
		/// 指定キャレットからキャレットの位置情報をピクセル単位で取得します。
		/// </summary>
		/// <param name="insertMode">挿入モードの場合は <c>true</c>。該当しない場合は <c>false</c>。</param>
		/// <param name="caretPosition">キャレットの位置</param>
		public System.Drawing.Rectangle GetCaretRectangle(bool insertMode, LinePosition caretPosition)
		{
			System.Drawing.Point caretPoint = this.PositionToPixel(caretPosition);

			TextRange lineRange = this.GetLineRange(this.CaretPosition.LineIndex);
			int newLineLength = System.Environment.NewLine.Length;

			// With right alignment a caret at the end of a line, or just before a line-ending
			// Environment.NewLine, is moved one pixel left.
			if (this.TextHorizontalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right)
			{
				if (this.CaretPosition.CharPosition >= lineRange.Length || (this.CaretPosition.CharPosition == lineRange.Length - newLineLength
					&& this[lineRange.Start + lineRange.Length - newLineLength, newLineLength] == System.Environment.NewLine))
				{
					caretPoint.Offset(-1, 0);
				}
			}

			int x = caretPoint.X;
			// GetCaretWidth can move x back to the start of the character under the caret.
			int caretWidth = this.GetCaretWidth(ref x, insertMode);

			// Caret height is the font height, capped to the view height and kept at 0 or more.
			int caretHeight = this.ExactFontHeight < this.ViewHeight ? this.ExactFontHeight : this.ViewHeight;
			if (caretHeight < 0)
			{
				caretHeight = 0;
			}

			return new System.Drawing.Rectangle(x, caretPoint.Y, caretWidth, caretHeight);
		}

		/// <summary>
		/// キャレット横幅を取得します。
		/// </summary>
		protected virtual int GetCaretWidth(ref int caretXPoint, bool insertMode)
		{
			// Insert mode and selections use a one-pixel caret; so does a caret at the end of its
			// line.
			if (insertMode || this.HasSelection)
			{
				return 1;
			}

			LinePosition caretLine = this.CaretPosition;
			if (caretLine.CharPosition == this.GetLineRange(caretLine.LineIndex).Length)
			{
				return 1;
			}

			int caretWidth = 1;

			// カレットの幅設定
			TextRange lineRange = this.GetLineRange(caretLine.LineIndex);
			int start, end;
			string nextString;
			// The overwrite caret spans the text element under the caret; a caret inside an
			// element is moved to its start and x is recomputed.
			TextHelper.PickupTextElement(this.GetDisplayText(lineRange.Start, lineRange.Length), caretLine.CharPosition, out start, out end, out nextString);
			if (caretLine.CharPosition != start)
			{
				caretLine.CharPosition = start;
				caretXPoint = this.PositionToPixel(caretLine).X; // 再計算
			}

			caretWidth = 1;

			int tempCaretXPoint = caretXPoint;
			int lineWidth = this.GetLineWidth(caretLine.LineIndex);
			switch (this.TextHorizontalAlignment)
			{
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
					if (this.ViewWidth > lineWidth)
					{
						tempCaretXPoint -= (this.ViewWidth - lineWidth) / 2;
					}

					break;

				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
					if (this.ViewWidth > lineWidth)
					{
						tempCaretXPoint -= this.ViewWidth - lineWidth;
					}

					break;
			}

			// Width of that next element, so the caret covers the character that would be
			// overwritten.
			caretWidth = GrapeCity.Win.Views.Drawing.TextRenderHelper.Measure(nextString, new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Font), this.TabSizeInPixel, tempCaretXPoint).Width;

			return caretWidth;
		}

		#endregion Caret

		#region TextEditorElement

		/// <summary>
		/// TextEditorのSegmentクラス。Documentを直接指します。
		/// </summary>
		[System.Serializable]
		protected class TextEditorSegment : TextDocument.TextSegment
		{
			/// <summary>
			/// Starts as one empty line and is replaced by Layout; not serialized.
			/// </summary>
			[System.NonSerialized]
			private GrapeCity.Win.Views.Drawing.TextLineInfo[] _lineInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[] { new GrapeCity.Win.Views.Drawing.TextLineInfo(0, 0, 0) };

			/// <summary>
			/// Earliest character whose layout is stale: 0 forces a full layout and int.MaxValue
			/// means Lines is current.
			/// </summary>
			[System.NonSerialized]
			private int _dirtyPosition = 0;

			/// <summary>
			/// Largest line width, -1 until computed.
			/// </summary>
			[System.NonSerialized]
			private int _maxLineWidth = -1;

			/// <summary>
			/// 引数から指定された文字を取得しセグメントへ設定する。
			/// </summary>
			/// <param name="text">ドキュメントへ変更する文字。</param>
			public TextEditorSegment(string text) : base(text)
			{
			}

			/// <summary>
			/// 匿名のオブジェクトを生成します。
			/// </summary>
			public TextEditorSegment()
			{
			}

			/// <summary>
			/// 現在のドキュメントを取得します。
			/// </summary>
			/// <remarks>セグメントが所有しているコレクションオブジェクト。</remarks>
			protected new TextEditorSegmentCollection Owner { get { return (TextEditorSegmentCollection)base.Owner; } }

			/// <summary>
			/// セグメントを所有する親オブジェクトを取得します。
			/// </summary>
			/// <remarks>セグメントが所有しているセグメントオブジェクト。</remarks>
			public new TextEditorDocument Document { get { return (TextEditorDocument)base.Document; } }

			/// <summary>
			/// 特定の文字列を読み取ります。
			/// </summary>
			/// <param name="lineInfo">現在の文字情報オブジェクト。</param>
			public string this[GrapeCity.Win.Views.Drawing.TextLineInfo lineInfo]
			{
				// Raw text of a line, not masked.
				get { return this[lineInfo.Start, lineInfo.Length]; }
			}

			/// <summary>
			/// 指定した行へ配置する文字数を取得します。
			/// </summary>
			public int MaxLineWidth
			{
				get
				{
					// Largest Width among the lines, computed after any pending layout and cached
					// until Dirty resets it.
					if (_maxLineWidth == -1)
					{
						_maxLineWidth = 0;
						GrapeCity.Win.Views.Drawing.TextLineInfo[] lines = this.Lines;

						for (int i = lines.Length - 1; i >= 0; i--)
						{
							if (lines[i].Width > _maxLineWidth)
							{
								_maxLineWidth = lines[i].Width;
							}
						}
					}

					return _maxLineWidth;
				}
			}

			/// <summary>
			/// 行の情報を取得します。
			/// </summary>
			public GrapeCity.Win.Views.Drawing.TextLineInfo[] Lines
			{
				get
				{
					// A pending dirty position triggers layout before the array is returned.
					if (_dirtyPosition != int.MaxValue)
					{
						this.Layout();
					}

					return _lineInfos;
				}
			}

			/// <inheritdoc/>
			public int LineCount
			{
				get
				{
					// Reading it can lay the segment out.
					return this.Lines.Length;
				}
			}

			/// <inheritdoc/>
			public override object Clone()
			{
				// The clone's layout state is reset so it re-measures on first use.
				TextEditorSegment clone = (TextEditorSegment)base.Clone();
				clone._dirtyPosition = 0;
				clone._maxLineWidth = -1;
				clone._lineInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[] { new GrapeCity.Win.Views.Drawing.TextLineInfo(0, 0, 0) };
				return clone;
			}

			/// <summary>
			/// 指定した位置の行番号と行頭からの文字の値を取得します。
			/// </summary>
			/// <param name="position">一次元的な文字番号。</param>
			public LinePosition PositionCharToLine(int position)
			{
				GrapeCity.Win.Views.Drawing.TextLineInfo[] lines = this.Lines;

				// 文字の長さちょうどは、特別扱い
				if (position == this.Length)
				{
					// A position equal to the segment length maps to the end of the last line.
					return new LinePosition(lines.Length - 1, lines[lines.Length - 1].Length);
				}

				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].Start + lines[i].Length > position)
					{
						return new LinePosition(i, position - lines[i].Start);
					}
				}

				throw new System.InvalidOperationException();
			}

			/// <summary>
			/// 指定した行の行頭からの文字の値とその行番号をキャレット位置として取得します。
			/// </summary>
			/// <param name="position">位置情報オブジェクト。</param>
			public int PositionLineToChar(LinePosition position)
			{
				// Line start plus column, segment-relative, with no check on the column.
				GrapeCity.Win.Views.Drawing.TextLineInfo lineInfo = this.Lines[position.LineIndex];
				return (lineInfo.Start + position.CharPosition);
			}

			#region Dirty

			/// <summary>
			/// 文字の位置情報を変更するための処理。
			/// </summary>
			/// <param name="position">一次元的な文字番号。</param>
			public void Dirty(int position)
			{
				// Only lowers the dirty position, keeping the earliest edit; the segment width and
				// the collection caches are reset with it.
				if (position < _dirtyPosition)
				{
					_dirtyPosition = position;
					_maxLineWidth = -1;

					var textEditorSegmentCollection = this.Owner;
					if (textEditorSegmentCollection != null)
					{
						textEditorSegmentCollection.LineCountCache = -1;
						textEditorSegmentCollection.MaxLineWidthCache = -1;
					}

					var textEditorDocument = this.Document;
					if (textEditorDocument != null)
					{
						if (!textEditorDocument.MultiLine || textEditorDocument.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap)
						{
							// パフォーマンスプランニング
							textEditorDocument.DirtyLineCache(textEditorSegmentCollection.IndexOf(this), position);
						}
					}
				}
			}

			/// <inheritdoc/>
			public override void Clear()
			{
				base.Clear();
				// Clearing invalidates from the first character.
				this.Dirty(0);
			}

			/// <inheritdoc/>
			public override void Insert(int position, string value)
			{
				base.Insert(position, value);
				// Lines before the insert point keep their layout.
				this.Dirty(position);
			}

			/// <inheritdoc/>
			public override void Remove(int start, int length)
			{
				base.Remove(start, length);
				// Lines before the removed range keep their layout.
				this.Dirty(start);
			}

			/// <summary>
			/// テキストの配置を再設定します。
			/// </summary>
			protected virtual void Layout()
			{
				#region Empty

				// Empty or detached segments become one empty line.
				if (this.Length == 0 || this.Document == null)
				{
					_lineInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[] { new GrapeCity.Win.Views.Drawing.TextLineInfo(0, 0, 0) };
					_dirtyPosition = int.MaxValue;
					return;
				}

				#endregion Empty

				#region Measure

				// 一行のみの場合は特別処理
				if (!this.Document.MultiLine || this.Document.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap)
				{
					// Single-line or unwrapped text is one line covering the whole segment, its
					// masked text measured at tab origin 0.
					this._lineInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[]
					{
						new GrapeCity.Win.Views.Drawing.TextLineInfo(
							0,
							this.Length,
							GrapeCity.Win.Views.Drawing.TextRenderHelper.Measure(this.GetDisplayText(0, this.Length), new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Document.Font), this.Document.TabSizeInPixel, 0).Width)
					};

					_dirtyPosition = int.MaxValue;
					return;
				}

				// 行情報の変更が必要な先頭の位置情報を取得
				int index = 0;
				int lastIndex;
				// Finds the first line containing the dirty position, end inclusive so an edit at
				// a line's end re-measures that line, whose wrap point may move; if no earlier
				// line matches, the last line is used.
				for (lastIndex = this._lineInfos.Length - 1; index < lastIndex; index++)
				{
					// 変更位置を含む行が見つかったら終了
					if (this._lineInfos[index].Start <= _dirtyPosition && _dirtyPosition <= this._lineInfos[index].Start + this._lineInfos[index].Length)
					{
						break;
					}
				}

				// 再計測を実行
				string displayText = this.GetDisplayText(0, this.Length);
				int width = (this.Document.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.NoWrap ? int.MaxValue : this.Document.ViewWidth);

				// ビュー幅が0のときメトリックスで例外が発生します。
				if (width <= 0)
				{
					// A zero or negative view width is measured as 1.
					width = 1;
				}

				GrapeCity.Win.Views.Drawing.WrapPolicy wrapPolicy = (this.Document.WrapMode == GrapeCity.Win.Spread.InputMan.CellType.WrapMode.CharWrap ? GrapeCity.Win.Views.Drawing.WrapPolicy.Char : GrapeCity.Win.Views.Drawing.WrapPolicy.Word);

				// Re-measures from that line's start to the segment end; the returned starts are
				// relative to the substring and are shifted back.
				GrapeCity.Win.Views.Drawing.TextLineInfo[] measured = GrapeCity.Win.Views.Drawing.TextRenderHelper.Measure(
					displayText.Substring(this._lineInfos[index].Start),
					new GrapeCity.Win.Views.Drawing.SafeFontHandle(this.Document.Font),
					width,
					this.Document.TabSizeInPixel,
					wrapPolicy);
				for (int i = 0; i < measured.Length; i++)
				{
					measured[i].Start += this._lineInfos[index].Start; // to absolute offsets
				}

				var newInfos = new GrapeCity.Win.Views.Drawing.TextLineInfo[index + measured.Length];
				System.Array.Copy(this._lineInfos, newInfos, index);
				System.Array.Copy(measured, 0, newInfos, index, measured.Length);
				this._lineInfos = newInfos;
				// Marked current.
				_dirtyPosition = int.MaxValue;

				#endregion Measure
			}

			/// <summary>
			/// 指定した範囲の文字列を取得します。
			/// </summary>
			/// <param name="start">取得を始める文字番号。</param>
			/// <param name="length">取得する文字列の長さ。</param>
			/// <remarks>一次元的な文字番号の場所を Get で渡すと、パスワード文字が考慮されていない。そうするためのメソッド。</remarks>
			public virtual string GetDisplayText(int start, int length)
			{
				// Without masking the raw text is returned.
				if (this.Document == null || !this.Document.HasPasswordChar)
				{
					return this[start, length];
				}

				if (this.Document.MultiLine)
				{
					int len = this.Length;
					var end = start + length;
					// A range ending at least two characters before the segment end holds no
					// newline and is fully masked.
					if (end <= len - 2)
					{
						return new string(this.Document.PasswordChar, length);
					}

					// A segment ending in a newline keeps it visible: mask characters up to it,
					// then the newline, or only its first character when the range ends one before
					// the segment end; e.g. with a two-character newline, "abc" plus newline,
					// start 1, length 4 gives two mask characters and the newline.
					if (len >= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength && GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.StartsWith(this.Text.Substring(len - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength), GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine))
					{
						System.Text.StringBuilder builder = new System.Text.StringBuilder(new string(this.Document.PasswordChar, len - start - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength));
						if (end == len - 1)
						{
							builder.Append(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine[0], 1);
						}
						else
						{
							builder.Append(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine);
						}

						return builder.ToString();
					}

					// Otherwise the range is fully masked.
					return new string(this.Document.PasswordChar, length);
				}
				else
				{
					// Single-line text is fully masked.
					return new string(this.Document.PasswordChar, length);
				}
			}

			#endregion Dirty
		}

		#endregion TextEditorElement

		#region TextEditorDocument

		/// <summary>
		/// TextEditorのSegmentをまとめたSegmentCollectionクラス。Documentを直接指します。
		/// </summary>
		[System.Serializable]
		protected class TextEditorSegmentCollection : TextSegmentCollection
		{
			/// <summary>
			/// 行数のキャッシュ。
			/// </summary>
			[System.NonSerialized]
			internal int LineCountCache = -1;

			/// <summary>
			/// 最大行の横幅。
			/// </summary>
			[System.NonSerialized]
			internal int MaxLineWidthCache = -1;

			/// <inheritdoc/>
			public TextEditorSegmentCollection(TextEditorDocument owner) : base(owner)
			{
			}

			/// <summary>
			/// 親オブジェクトを取得します。
			/// </summary>
			protected new TextEditorDocument Owner
			{
				// The cast holds because CreateSegments passes this document as the owner.
				get { return (TextEditorDocument)base.Owner; }
			}

			/// <summary>
			/// 指定したインデックスのセグメントオブジェクトを取得します。
			/// </summary>
			/// <param name="index">取得するセグメントのインデックス。</param>
			public new TextEditorSegment this[int index]
			{
				get
				{
					// Segments come from the CreateSegment overrides, which create
					// TextEditorSegment.
					return (TextEditorSegment)base[index];
				}
			}
		}

		#endregion TextEditorDocument
	}
}
