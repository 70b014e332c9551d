/*
 * Provides a masked, field-based text editor that layers value tracking, password display modes,
 * recommended (suggested) values and batched character input on top of FieldsEditor. Every change
 * to the text goes through SegmentsActionExecutor actions over MaskSegments, and the executor's
 * TextChanged and AfterExecuteAction callbacks copy Segments.Value into a cached _value before
 * raising ValueChanged. Recommended values are written into the segments while
 * _inSetRecommendedValue is set, which mutes the text and value events. Password fields get either
 * a reveal button found among the ancestors or a timed display of the last typed character. Typed
 * characters are collected from the Windows message queue and run one text element at a time as
 * CharKeyCommand instances.
 */
using FLAG = GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags;
using CHARHELP = GrapeCity.Framework.Spread.InputMan.CellType.CharHelper;

#pragma warning disable AC0014

namespace GrapeCity.Win.Views
{
  using GrapeCity.Framework.Spread.InputMan.CellType;
  using GrapeCity.Framework.Spread.InputMan.CellType.Views;
  using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
  using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
  using GrapeCity.Win.Spread.InputMan.CellType;
  using GrapeCity.Win.Text;

  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Security.Permissions;
  using System.Text;
  using System.Windows.Forms;

    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
  /// <summary>
  /// Password display state lives in the fields below, and each change is applied inside an
  /// executor action. Value and the recommended value are cached here and refreshed from the
  /// segments.
  /// </summary>
  internal class MaskEditor : FieldsEditor
  {
    /// <summary>
    /// Private key for the ValueChanged handler in the Events list, so the editor stores no
    /// delegate field of its own.
    /// </summary>
    private static readonly object EventValueChanged = new object();
    /// <summary>
    /// Set only while SetRecommendedValue runs. OnTextChanging, OnTextChanged and OnValueChanged
    /// all return early while it is true, so the temporary writes into the segments raise no
    /// events.
    /// </summary>
    private bool _inSetRecommendedValue;
    private string _recommendedValue = string.Empty;
    private bool _showRecommendedValue;
    private PasswordRevelationMode _passwordRevelationMode;
    /// <summary>
    /// Snapshot taken on focus in. It is true when password fields exist and all of them are empty,
    /// and CanShowPasswordEye requires it.
    /// </summary>
    private bool _isNullPasswordWhenFocus;
    private bool _showRealPasswordText;
    /// <summary>
    /// Segment and offset of the password character that is currently shown in the clear, or
    /// CharPosition.Empty when none is shown.
    /// </summary>
    private CharPosition _lastPressedPasswordCaretPosition = CharPosition.Empty;
    private RevealButtonContainer _revealButtonContainer;
    private Timer _showLastPressedPasswordCharTimer;
    private DisplayAlternateTextManager _displayAlternateTextManager;
    private DisplayPanel _displayPanel;
    /// <summary>
    /// Last Value read from the segments. It is compared against Segments.Value after each action,
    /// so ValueChanged fires only on a real change.
    /// </summary>
    private string _value = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="MaskEditor"/> class.
    /// </summary>
    public MaskEditor()
    {
      // The panel must exist before the manager is built, because DisplayAlternateTextManager
      // receives it as an argument.
      this._displayPanel = this.CreateDisplayPane(this);
      this._displayAlternateTextManager = new DisplayAlternateTextManager(this, this._displayPanel);
    }

    /// <summary>
    /// 指定の<see cref="MaskEditor" />に従って<see cref="DisplayPanel"/>を作成します。
    /// </summary>
    /// <param name="maskEditor"><see cref="MaskEditor"/> インスタンスを指定します。</param>
    /// <returns><see cref="DisplayPanel"/>を返します。</returns>
    protected virtual DisplayPanel CreateDisplayPane(MaskEditor maskEditor)
    {
      return new DisplayPanel(maskEditor);
    }

    /// <summary>
    /// Occurs when the <see cref="Value"/> is changed.
    /// </summary>
    public event EventHandler ValueChanged
    {
      add { this.Events.AddHandler(EventValueChanged, value); }
      remove { this.Events.RemoveHandler(EventValueChanged, value); }
    }

    /// <summary>
    /// Raises the ValueChanged event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnValueChanged(EventArgs e)
    {
      if (this._inSetRecommendedValue)
      {
        return;
      }

      // Handlers are read from the shared Events list on each raise. When no handler is attached,
      // the lookup returns null and nothing is invoked.
      var hh = (EventHandler)this.Events[EventValueChanged];
      hh?.Invoke(this, e);
    }

    /// <summary>
    /// テキストの変更直前に発生する
    /// </summary>
    /// <param name="e"></param>
    protected override void OnTextChanging(TextChangingEventArgs e)
    {
      if (this._inSetRecommendedValue)
      {
        return;
      }
      base.OnTextChanging(e);
    }

    /// <summary>
    /// テキストの変更操作後に発生する
    /// </summary>
    /// <param name="e"></param>
    protected override void OnTextChanged(EventArgs e)
    {
      if (this._inSetRecommendedValue)
      {
        return;
      }

      // The button is shown only when the password was empty at focus, the mode is ShowEyeButton,
      // the editor has focus and some password field now holds text. When the password is cleared
      // again while focused, the button is hidden.
      if (this.RevealButtonContainer != null && this.IsSupportPasswordMode())
      {
        if (this.CanShowPasswordEye && this.IsValuedPasswordFieldExist())
        {
          this.RevealButtonContainer.ShowRevealButton();
        }
        else if (this.ContainsFocus)
        {
          this.RevealButtonContainer.HideRevealButton();
        }
      }
      base.OnTextChanged(e);
    }

    internal MaskSegments Segments
    {
      // Returns null if the base segments are not MaskSegments. CreateSegmentsActionExecutor
      // always builds MaskSegments here, so this cast normally succeeds.
      get { return base.Segments as MaskSegments; }
    }

    /// <summary>
    /// <see cref="DisplayAlternateTextManager"/> インスタンスを取得します。
    /// </summary>
    public override DisplayAlternateTextManager DisplayAlternateTextManager
    {
      get { return this._displayAlternateTextManager; }
    }

    /// <summary>
    /// 描画領域として使用される <see cref="DisplayPanel" /> を取得します。
    /// </summary>
    public override DisplayPanel DisplayPanel
    {
      get { return this._displayPanel; }
    }

    /// <summary>
    /// Gets the inner rectangle for editor drawing.
    /// </summary>
    public override Rectangle InnerRectangle
    {
      get
      {
        var bounds = base.InnerRectangle;
        return bounds;
      }
    }

    /// <summary>
    /// フォーカスが入ったときに発生するイベント
    /// </summary>
    /// <param name="e"></param>
    protected override void OnFocusIn(EventArgs e)
    {
      // Runs before base.OnFocusIn, so the empty-password snapshot is ready before any focus
      // handling that may edit the text.
      this.CheckIsEmptyPasswordWhenFocus();
      base.OnFocusIn(e);
    }

    /// <summary>
    /// フォーカス時にパスワード項目が空か判断し<see cref="_isNullPasswordWhenFocus"/> へ値をセットします。
    /// </summary>
    internal void CheckIsEmptyPasswordWhenFocus()
    {
      // With no password field the snapshot is left unchanged, not reset.
      if (this.IsPasswordFieldExist())
      {
        this._isNullPasswordWhenFocus = this.IsNullPasswordWhenFocus();
      }
    }

    /// <summary>
    /// フォーカスアウト時に発生するイベント
    /// </summary>
    /// <param name="e"></param>
    protected override void OnFocusOut(EventArgs e)
    {
      base.OnFocusOut(e);

      if (this.PasswordRevelationMode == PasswordRevelationMode.ShowEyeButton)
      {
        this.RevealButtonContainer?.HideRevealButton();
      }
    }

    /// <summary>
    /// フィールドコレクション内にパスワードフィールドがあるかを判別します
    /// </summary>
    /// <returns></returns>
    internal bool IsPasswordFieldExist()
    {
      // Stops at the first MaskPatternField whose HasPassword is true. Fields of other types are
      // skipped.
      for (var i = 0; i < this.Fields.Count; i++)
      {
        if (this.Fields[i] is MaskPatternField)
        {
          var fld = this.Fields[i] as MaskPatternField;
          if (fld.HasPassword())
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// フィールドコレクション内にパスワードフィールドがあり、且つ、値が入力されているかを判別します
    /// </summary>
    /// <returns></returns>
    private bool IsValuedPasswordFieldExist()
    {
      // Same scan as IsPasswordFieldExist, but the password field must also have a non-empty
      // FilterSegment value. For example, with two password fields where only the second holds
      // "ab", the loop returns true on the second field.
      for (var i = 0; i < this.Fields.Count; i++)
      {
        if (this.Fields[i] is MaskPatternField)
        {
          var fld = this.Fields[i] as MaskPatternField;
          if (fld.HasPassword() &&
              !string.IsNullOrEmpty((fld.Segment as FilterSegment).Value))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// フォーカスされたときにパスワードフィールドの値が空かどうかを判別します。（パスワードフィールドがない場合は「Falsa」）
    /// </summary>
    /// <returns></returns>
    private bool IsNullPasswordWhenFocus()
    {
      // Returns true only when at least one password field exists and none of them has a value.
      if (!this.IsPasswordFieldExist())
      {
        return false;
      }

      if (this.IsValuedPasswordFieldExist())
      {
        return false;
      }
      return true;
    }

    private Timer ShowLastPressedPasswordCharTimer
    {
      get
      {
        // Created lazily on first use. The 1000 ms interval sets how long the last typed password
        // character stays visible before the tick clears it.
        if (this._showLastPressedPasswordCharTimer == null)
        {
          this._showLastPressedPasswordCharTimer = new Timer();
          this._showLastPressedPasswordCharTimer.Interval = 1000;
          this._showLastPressedPasswordCharTimer.Tick += (_showLastPressedPasswordCharTimer_Tick);
        }
        return this._showLastPressedPasswordCharTimer;
      }
    }

    private CharPosition LastPressedPasswordCaretPosition
    {
      get
      {
        return this._lastPressedPasswordCaretPosition;
      }

      set
      {
        // Assigning the same position does nothing, and the timer is not restarted.
        if (this._lastPressedPasswordCaretPosition != value)
        {
          this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
          {
            // The field that showed the previous character gets offset -1, which hides that
            // character again before the new position is recorded.
            if (!this._lastPressedPasswordCaretPosition.IsEmpty)
            {
              var @field = this.Fields[this._lastPressedPasswordCaretPosition.SegmentIndex] as MaskPatternField;
              if (@field != null)
              {
                @field.LastTypedPasswordCharOffset = -1;
              }
            }
            this._lastPressedPasswordCaretPosition = value;

            if (!value.IsEmpty)
            {
              // The position is kept even when the field at SegmentIndex is not a
              // MaskPatternField. Only the field-side offset is skipped.
              var @field = this.Fields[value.SegmentIndex] as MaskPatternField;
              if (@field != null)
              {
                @field.LastTypedPasswordCharOffset = value.Offset;
              }
            }
          });

          // Stop followed by Start restarts the full interval. Typing a new character therefore
          // keeps it visible for another second rather than the rest of the earlier countdown.
          this.ShowLastPressedPasswordCharTimer.Stop();
          this.ShowLastPressedPasswordCharTimer.Start();
        }
      }
    }

    private bool CanShowPasswordEye
    {
      get
      {

        // All three conditions must hold: an empty password at focus time, eye-button mode, and
        // focus inside the editor.
        return this._isNullPasswordWhenFocus &&
            this.PasswordRevelationMode == PasswordRevelationMode.ShowEyeButton &&
            this.ContainsFocus;
      }
    }

    internal bool CanShowLastPressedPasswordChar
    {
      get
      {
        return this.PasswordRevelationMode == PasswordRevelationMode.ShowLastTypedChar;
      }
    }

    internal bool ShowRealPasswordText
    {
      get
      {
        return this._showRealPasswordText;
      }
      set
      {
        if (this._showRealPasswordText != value)
        {
          // The flag is changed inside an executor action, like other display changes, instead of
          // being assigned directly.
          this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
          {
            this._showRealPasswordText = value;
          });
        }
      }
    }

    private RevealButtonContainer RevealButtonContainer
    {
      get
      {
        // Walks up the parent chain until it reaches the root and caches the first
        // RevealButtonContainer it finds. It subscribes to RevealStateChanged only when it caches
        // the container. If no ancestor is a container, the field stays null and the search runs
        // again on the next access.
        if (this._revealButtonContainer == null)
        {
          for (IElement parent = this; parent.Parent != null; parent = parent.Parent)
          {
            if (parent is RevealButtonContainer)
            {
              this._revealButtonContainer = parent as RevealButtonContainer;
              this._revealButtonContainer.RevealStateChanged += (_revealButtonContainer_RevealStateChanged);
              break;
            }
          }
        }
        return this._revealButtonContainer;
      }
    }

    private void _revealButtonContainer_RevealStateChanged(object sender, EventArgs e)
    {
      // Plain password text is shown exactly while the reveal button reports that it is pressed.
      this.ShowRealPasswordText = this.RevealButtonContainer.IsRevealButtonPressed();
    }

    private void _showLastPressedPasswordCharTimer_Tick(object sender, EventArgs e)
    {
      this.ShowLastPressedPasswordCharTimer.Stop();
      // Setting Empty clears the field's LastTypedPasswordCharOffset, so the character is masked
      // again.
      this.LastPressedPasswordCaretPosition = CharPosition.Empty;
    }

    /// <summary>
    /// Value
    /// </summary>
    public virtual string Value
    {
      // Returns the cached value. The setter does not assign _value itself; the executor callbacks
      // refresh it after the action runs.
      get { return this._value; }
      set
      {
        // Null is normalized to an empty string before the mask is applied.
        if (value == null)
        {
          value = string.Empty;
        }

        this.SegmentsActionExecutor.ExecuteAction(
            (segments, operationContext) =>
            {
              operationContext.OperationResult |= (segments as MaskSegments).SetMaskedValue(value);

              // A value the mask rejects sets the Fail bit and throws ArgumentException from
              // inside the action.
              if ((operationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail)
              {
                throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value), "value");
              }
            }, true, true);
      }
    }

    /// <summary>
    /// 推奨値を表示するかどうかを取得または設定します。
    /// </summary>
    /// <value>
    /// true 推奨値を表示するかどうか
    /// </value>
    public bool ShowRecommendedValue
    {
      get { return this._showRecommendedValue; }
      set
      {
        // Layout and repaint happen only on an actual change.
        if (this._showRecommendedValue != value)
        {
          this._showRecommendedValue = value;
          this.PerformLayout();
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// 推奨値を表示可能か
    /// </summary>
    internal virtual bool CanShowRecommendedValue
    {
      // With zero fields there is nothing to suggest, so the editor reports that it cannot show a
      // recommended value even when ShowRecommendedValue is on.
      get { return this.ShowRecommendedValue && this.Fields.Count > 0; }
    }

    /// <summary>
    /// 推奨値
    /// </summary>
    /// <value>The recommend text.</value>
    public string RecommendedValue
    {
      get { return this._recommendedValue; }
      set
      {
        // SetRecommendedValue can throw ArgumentException. In that case no layout or repaint
        // happens.
        this.SetRecommendedValue(value);
        if (this.ShowRecommendedValue)
        {
          this.PerformLayout();
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// Displays the recommend text.
    /// </summary>
    /// <value>The recommend text.</value>
    internal string RecommendedText
    {
      get
      {
        StringBuilder bld = new StringBuilder();

        // Joins the DisplayText of every field in collection order. With no fields the result is
        // an empty string.
        foreach (var fld in this.Fields)
        {
          bld.Append(fld.DisplayText);
        }
        return bld.ToString();
      }
    }

    /// <summary>
    /// パスワードの表示モードを取得、設定する。
    /// </summary>
    public PasswordRevelationMode PasswordRevelationMode
    {
      get { return this._passwordRevelationMode; }
      set
      {
        if (this._passwordRevelationMode != value)
        {
          this._passwordRevelationMode = value;

          // Leaving ShowEyeButton mode hides a visible reveal button at once.
          if (this._passwordRevelationMode != PasswordRevelationMode.ShowEyeButton)
          {
            this.RevealButtonContainer?.HideRevealButton();
          }
        }
      }
    }

    /// <summary>
    /// エンターとしてタブを使用するかどうかの判定値を取得する
    /// </summary>
    protected override bool UseTabKeyAsEnterKey
    {
      get
      {
        if (this.ActiveField is AddressBoxRegionInfoField address && address.DroppedDown)
        {
          // 編集中の住所のドロップダウンボックス表示中のみEnterと同じ動作へ変更し、specialExitモードでの入力操作を有効化する。
          return true;
        }
        else
        {
          return base.UseTabKeyAsEnterKey;
        }
      }
    }

    /// <summary>
    /// 文字キーの入力を処理する
    /// </summary>
    /// <param name="c"></param>
    protected override void ProcessCharKey(char c)
    {
      // One WM_CHAR may stand for a run of queued characters. Each element is processed in turn,
      // and ProcessCharKeyInternal advances i past any extra characters it consumes.
      string allInputText = this.PeekAllInputText(c);

      for (int i = 0; i < allInputText.Length; i++)
      {
        this.ProcessCharKeyInternal(allInputText, ref i);
      }
    }

    /// <summary>
    /// メッセージキューから文字入力の全てを取得する
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    /// <remarks>
    /// ボタン長押しで正しく入力できない不具合等を解消するため、
    /// 高速入力等で入力されたメッセージキュー内に溜まった文字を取得し文字列操作の処理の対象とする。
    /// </remarks>
    private string PeekAllInputText(char c)
    {
      // inputText gathers every character read from the queue. singleInputText is the part that is
      // returned, and it grows only after the matching message has been removed from the queue.
      string inputText = c.ToString();
      string singleInputText = inputText;

      IWin32Window thisAsWin32Window = this.Container as IWin32Window;
      if (thisAsWin32Window != null)
      {
        NativeMethods.MSG msg = new NativeMethods.MSG();
        // Peeks without removing messages in the WM_KEYFIRST to WM_CHAR range for the container's
        // window.
        while (UnsafeNativeMethods.PeekMessage(out msg, thisAsWin32Window.Handle, NativeMethods.WM_KEYFIRST, NativeMethods.WM_CHAR, NativeMethods.PM_NOREMOVE))
        {
          if (msg.Message != NativeMethods.WM_CHAR)
          {
            // A message other than WM_CHAR ends the batch, except when the last collected
            // character is a high surrogate. In that case the message is translated and pulled off
            // with GetMessage so that the following low surrogate can arrive as WM_CHAR.
            if (!char.IsHighSurrogate(inputText[inputText.Length - 1]))
            {
              break;
            }

            // 直前に WM_CHAR を受けた文字が High Surrogate だった
            // > Low Surrogate の WM_CHAR を受けたいので、次のメッセージキューを待つ
            UnsafeNativeMethods.TranslateMessage(ref msg);
            if (!UnsafeNativeMethods.GetMessage(out msg, thisAsWin32Window.Handle, NativeMethods.WM_KEYFIRST, NativeMethods.WM_CHAR))
            {
              break;
            }
          }
          else
          {
            // この処理の戻り値を直接 text に使用してはだめです。
            // UNICODE 文字は複数の文字として戻ってくるため、順々に1文字単位の文字列へ結合する必要があります。
            if (this.IsSpecialInputChar((char)msg.wParam))
            {
              break;
            }
            inputText += new string((char)msg.wParam, 1);

            // The character is kept in the result only if the WM_CHAR is removed from the queue.
            // If removal fails, the loop stops and singleInputText still holds the text collected
            // before it.
            if (!UnsafeNativeMethods.PeekMessage(out msg, thisAsWin32Window.Handle, NativeMethods.WM_KEYFIRST, NativeMethods.WM_CHAR, NativeMethods.PM_REMOVE))
            {
              break;
            }

            singleInputText = inputText;
          }
        }
      }

      // When the container is not an IWin32Window, no queue is read and only the single character
      // c is returned.
      return singleInputText;
    }

    /// <summary>
    /// Windows メッセージキューの取得を停止すべき特殊な制御文字かを取得する
    /// </summary>
    /// <param name="character">制御文字</param>
    /// <returns>Windows メッセージキューの取得を停止すべき制御文字の場合は true、それ以外では false</returns>
    private bool IsSpecialInputChar(char character)
    {
      // Characters in this list stop the queue read in PeekAllInputText. Any other character,
      // control or not, lets the read go on.
      switch (character)
      {
        case '\u0001':
        case '\u0003':
        case '\u0008':
        case '\t':
        case '\n':
        case '\r':
        case '\u0016':
        case '\u0018':
        case '\u001A':
        case '\u007F':
          return true;
      }

      return false;
    }

    /// <summary>
    /// Processes a Character key
    /// </summary>
    /// <param name="allInputText"></param>
    /// <param name="i"></param>
    private void ProcessCharKeyInternal(string allInputText, ref int i)
    {
      char c = allInputText[i];
      // Control characters skip both branches and go to base.ProcessCharKey.
      if (!char.IsControl(c))
      {
        // With AutoConvert on, a halfwidth katakana followed by U+FF9E or U+FF9F (the halfwidth
        // voiced and semi-voiced sound marks) is sent as one two-character command, and i moves
        // past the mark. If the character after it is something else, or the katakana is the last
        // character, control falls through to base.ProcessCharKey with that one character.
        if (this.AutoConvert && CHARHELP.IsKatakana(c) && !CHARHELP.IsFullWidth(c) && i + 1 < allInputText.Length)
        {
          char next = allInputText[i + 1];
          if (next == '\uFF9E' || next == '\uFF9F')
          {
            string ckey = new string(new char[] { c, next });
            new CharKeyCommand(this, ckey).Run();
            i += 1;
            return;
          }
        }
        else
        {
          // Other printable input is taken as a whole text element, such as a surrogate pair. i
          // advances by its length minus one because the caller's loop adds the final one. For
          // example, a two-char element at i = 3 leaves i = 4, and the loop then moves on to 5.
          string ckey = StringInfo.GetNextTextElement(allInputText, i);
          new CharKeyCommand(this, ckey).Run();
          i += (ckey.Length - 1);
          return;
        }
      }
      base.ProcessCharKey(c);
    }

    /// <summary>
    /// フィールドコレクションを作成し返す
    /// </summary>
    /// <returns></returns>
    protected override FieldCollection CreateFields()
    {
      return new MaskFieldCollection(this);
    }

    /// <summary>
    /// Segmentsを作成する
    /// </summary>
    /// <returns></returns>
    protected override SegmentsActionExecutor CreateSegmentsActionExecutor()
    {
      return new SegmentsActionExecutor(new MaskSegments());
    }

    protected override void SegmentsActionExecutor_AfterExecuteAction(object sender, OperationEventArgs e)
    {
      base.SegmentsActionExecutor_AfterExecuteAction(sender, e);

      // Runs only when the action asked to notify a text change or the segment text differs from
      // its text before the action. ValueChanged is then raised only if the value really changed.
      if (e.OperationContext.NotifyTextChanging || e.OperationContext.OriginalText != this.Segments.Text)
      {
        // テキスト値をDP更新する
        string value = this.Segments.Value;
        if (value != this._value)
        {
          this._value = value;
          this.OnValueChanged(e);
        }
      }
    }

    protected override void SegmentsActionExecutor_TextChanged(object sender, EventArgs e)
    {
      bool raiseValueChanged = false;

      // テキスト値をDP更新する
      string value = this.Segments.Value;
      // _value is updated before base.TextChanged runs, so handlers of that event already read the
      // new Value. ValueChanged is raised after the base handler.
      if (value != this._value)
      {
        this._value = value;
        raiseValueChanged = true;
      }

      base.SegmentsActionExecutor_TextChanged(sender, e);

      if (raiseValueChanged)
      {
        this.OnValueChanged(e);
      }
    }

    /// <summary>
    /// Handles the SegmentsActionExecutor's SelectionChanged event.
    /// </summary>        
    protected override void SegmentsActionExecutor_SelectionChanged(object sender, EventArgs e)
    {
      // The IME update follows base selection handling because the caret move may change the
      // reading state.
      base.SegmentsActionExecutor_SelectionChanged(sender, e);

      // Do this AFTER we've been notified that the caret has moved. (since we can
      // determine the Ime state from the Reading value, which will potentially be updated
      // when the caret moves.)
      this.NotifyImeEnableChanged();

      var winImeDevice = this.Container.Ime as WindowsImeDevice;
      // The assistant is repositioned only when the container's IME is a WindowsImeDevice with an
      // active IME. Container coordinates are converted to visual ones for both position and work
      // area.
      if ((winImeDevice != null) && (winImeDevice.Ime.IsActive))
      {
        // Because txtEditor (an edit-time control used by us) is a child of RalraNo,
        // We have to convert from child co-ordinates into parent co-ordinates
        // In a similar way, we convert from child co-ordinates into screen co-ordinates for the IMM stuff
        this._imeAssistant.Position = this.PointContainerToVisual(winImeDevice.Position);
        this._imeAssistant.WorkArea = this.RectangleContainerToVisual(winImeDevice.WorkArea);
        winImeDevice.Ime.CompositionWindow.LogicalFont = winImeDevice.Font;
      }
    }

    /// <summary>
    /// Cuts the selected text.
    /// </summary>
    protected override internal void ProcessCut()
    {
      // Read-only editors neither copy nor remove text on cut.
      if (this.ReadOnly)
      {
        return;
      }

      // We need to know whether the segment cut operation succeeds before we can
      // update the CurrentEditingText, so we set a one-time Action Executed handler.
      // The handler will be automatically removed once its invoked.
      this.SegmentsActionExecutor.ActionExecuted += (InternalSegmentsActionExecutor_ActionExecuted);

      // The clipboard is written before the segments change. If the clipboard throws, the method
      // returns and the cut action never runs, so no text is lost. An empty selection skips the
      // clipboard, but the cut action still runs.
      string copiedText = this.GetCopiedText();
      if ((copiedText != null) && (copiedText.Length > 0))
      {
        try
        {
          // Retries the clipboard up to 10 times, 100 ms apart, and keeps the data after the
          // application exits.
          Clipboard.SetDataObject(copiedText, true, 10, 100);
        }
        catch { return; }
      }

      // Flag12 is set only for the duration of the cut action and cleared right after it, the same
      // pattern used around ApplyRecommendedValue.
      this.Attributes[FLAG.Flag12] = true;
      this.SegmentsActionExecutor.ExecuteAction(new MaskSegments.CutAction(), true, true, true);
      this.Attributes[FLAG.Flag12] = false;
    }

    private void InternalSegmentsActionExecutor_ActionExecuted(object sender, OperationEventArgs e)
    {
      // Unsubscribes first, so the handler runs once per cut.
      this.SegmentsActionExecutor.ActionExecuted -= (InternalSegmentsActionExecutor_ActionExecuted);

      this.NotifyOperatedTextByUIOrMethod(e);
    }

    /// <summary>
    /// Copies the selected text.
    /// </summary>
    protected override internal void ProcessCopy()
    {
      string copiedText = this.GetCopiedText();
      if ((copiedText != null) && (copiedText.Length > 0))
      {
        try
        {
          // Copy failures are swallowed. The editor's state does not depend on the clipboard
          // write.
          Clipboard.SetDataObject(copiedText, true, 10, 100);
        }
        catch
        {
        }
      }
    }

    protected override void NotifyCharsTyped(OperationEventArgs e)
    {
      base.NotifyCharsTyped(e);

      OperationContext context = e.OperationContext;

      // If the operation was canceled, just return
      if (context.CanCanceled && context.Canceled)
      {
        return;
      }

      // If the operation was failed, just return
      if ((context.OperationResult & OperationResult.Fail) == OperationResult.Fail)
      {
        return;
      }

      // Store the position where the typed character was inserted.
      // NOTE: This position is the caret position when Delete or BackSpace key is down.
      if (this.CanShowLastPressedPasswordChar)
      {
        // In ShowLastTypedChar mode this records where the character went and restarts the
        // one-second display timer.
        this.LastPressedPasswordCaretPosition = this.GetLastTypedCharPosition(e);
      }
    }

    protected override internal void ProcessDelete()
    {
      base.ProcessDelete();
      // Deleting, backspacing or undoing hides any password character shown in the clear, since
      // its position may no longer be valid.
      this.ClearLastPressedPasswordCaretPosition();
    }

    private void ClearLastPressedPasswordCaretPosition()
    {
      if (this.CanShowLastPressedPasswordChar)
      {
        this.LastPressedPasswordCaretPosition = CharPosition.Empty;
      }
    }

    protected override void ProcessBackSpaceKey()
    {
      base.ProcessBackSpaceKey();
      this.ClearLastPressedPasswordCaretPosition();
    }

    protected override void ProcessDeleteKey()
    {
      base.ProcessDeleteKey();
      this.ClearLastPressedPasswordCaretPosition();
    }

    protected override internal void ProcessUndo()
    {
      base.ProcessUndo();
      this.ClearLastPressedPasswordCaretPosition();
    }

    private CharPosition GetLastTypedCharPosition(OperationEventArgs e)
    {
      // Simple mode never reveals a typed password character.
      if (this.Segments.IsSimpleMode)
      {
        return CharPosition.Empty;
      }

      var curPos = this.CaretPosition;
      // The character just typed sits at the previous delete position from the caret. If that
      // equals the caret, there is nothing before it, and Empty is returned.
      var posDelete = NavigateUtility.GetPreviousDeletePosition(this.Segments, curPos);

      if (posDelete == curPos)
      {
        return CharPosition.Empty;
      }

      var pattern = this.Fields[posDelete.SegmentIndex] as MaskPatternField;

      // Only characters inside password pattern fields are revealed. Typing into any other field
      // returns Empty.
      if (pattern == null || !pattern.HasPassword())
      {
        return CharPosition.Empty;
      }
      return posDelete;
    }

    internal void NotifyImeEnableChanged()
    {
      GcMask textBoxExt = this.Container as GcMask;
      textBoxExt?.UpdateImeEnabled();
    }

    protected override void OnFontChanged(System.EventArgs e)
    {
      // The panel is told about the font before base handling runs, so its state matches the new
      // font during the base call.
      this._displayPanel.OnParentFontChanged(e);
      base.OnFontChanged(e);
    }

    private void UpdateRecommendedValue()
    {
      try
      {
        // Reassigning the stored value re-applies it to the current field layout. If it no longer
        // fits the fields, the setter throws and the recommended value is reset to empty.
        this.RecommendedValue = this.RecommendedValue;
      }
      catch
      {
        this.RecommendedValue = String.Empty;
      }
    }

    private void SetRecommendedValue(string value)
    {
      // When recommended values are not supported, the value is ignored and _recommendedValue
      // keeps its previous content.
      if (!this.SupportRecommendedValue)
      {
        return;
      }

      if (value == null)
      {
        value = string.Empty;
      }

      var oldRecommendedValue = this._recommendedValue;
      try
      {
        this._inSetRecommendedValue = true;
        // Events are suspended and the flag is set before the action runs. The finally block
        // undoes both even when the action throws.
        this.SegmentsActionExecutor.SuspendRaiseEvents();

        this.SegmentsActionExecutor.ExecuteAction(
          (segments, operationContext) =>
          {
            var msegments = segments as MaskSegments;
            if (msegments.IsShowAlternateText)
            {
              // Alternate text is hidden first so that the masked value is applied to the real
              // segment text.
              msegments.HideAlternateText();
            }

            // Any result other than Success rejects the value. This covers partial results, not
            // only Fail.
            operationContext.OperationResult = msegments.SetMinimumLengthMaskedValue(value);

            if (operationContext.OperationResult != OperationResult.Success)
            {
              throw new ArgumentException(SR.GetString("InvalidArgument", "RecommendedValue", value), "RecommendedValue");
            }

            // The stored recommended value is the normalized Segments.Value, not the raw input
            // string.
            this._recommendedValue = msegments.Value;
            foreach (var fld in this.Fields)
            {
              if (fld is MaskPatternField)
              {
                var pattern = fld as MaskPatternField;
                var segment = (FilterSegment)fld.Segment;
                pattern.RecommendedValue = segment.InnerText.ToString();
              }
              else if (fld is MaskEnumerationField)
              {
                var enumFld = fld as MaskEnumerationField;
                var segment = (EnumSegment)enumFld.Segment;
                // An enumeration field gets a suggestion only when its segment is Full. Otherwise
                // it gets null.
                enumFld.RecommendedValue = segment.Status == SegmentStatus.Full
                      ? segment.Text : null;
              }
            }

            // After the suggestions are captured, the operation result is set to Fail.
            operationContext.OperationResult = OperationResult.Fail;
          },
          true, false);
      }
      catch
      {
        // Any failure restores the previous recommended value and is re-raised as
        // ArgumentException for "value".
        this._recommendedValue = oldRecommendedValue;
        throw new ArgumentException(SR.GetString("InvalidArgument", "RecommendedValue", value), "value");
      }
      finally
      {
        this.SegmentsActionExecutor.ResumeRaiseEvents();
        this._inSetRecommendedValue = false;
      }
    }

    public void ApplyRecommendedValue()
    {
      // Nothing happens unless recommended values are shown and at least one field exists.
      if (this.CanShowRecommendedValue)
      {
        this.Attributes[FLAG.Flag12] = true;
        var result = this.SegmentsActionExecutor.ExecuteAction(
          (segments, context) =>
          {
            var holder = segments as IAlternateTextHolder;
            if (holder?.IsShowAlternateText == true)
            {
              holder.HideAlternateText();
            }

            OperationResult ret = OperationResult.Success;

            foreach (var fld in this.Fields)
            {
              if (fld is MaskPatternField)
              {
                // Results are OR-ed together, so a single field that does not return Success turns
                // the whole action into Fail.
                ret |= (fld as MaskPatternField).ApplyRecommendedValue();
              }
              else if (fld is MaskEnumerationField)
              {
                ret |= (fld as MaskEnumerationField).ApplyRecommendedValue();
              }
            }

            if (ret != OperationResult.Success)
            {
              context.OperationResult = OperationResult.Fail;
            }

            // MEMO: コード補完でキャレット位置を決定できないので;
            var position = NavigateUtility.GetLastPosition(segments, true, false);
            segments.Select(position, position);

          }, true, true);
        this.Attributes[FLAG.Flag12] = false;

        // KeyExit with CharInput is raised only when no Fail bit is set and exiting on the last
        // character is enabled.
        bool wasAllSucess = ((result.OperationResult & OperationResult.Fail) != OperationResult.Fail);
        // コード補完実行時、編集位置が最終文字
        // 入力した文字を元にexitKeyの発火
        if (wasAllSucess && this.CanExitOnLastChar)
        {
          this.OnKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
        }
      }
    }

    internal override void OnFieldsCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
    {
      base.OnFieldsCollectionChanged(sender, e);
      // Adding or removing fields can invalidate the stored suggestion, so it is re-applied or
      // cleared, and the container refreshes its password state.
      this.UpdateRecommendedValue();
      this.UpdateContainerControlAccessibilityState();
    }

    protected override void OnFieldPropertyChanged(FieldPropertyChangedEventArgs args)
    {
      if (args.Field is MaskPatternField)
      {
        var propName = args.PropertyName;
        // Only changes that alter what a pattern field accepts (MaxLength, MinLength, Pattern)
        // cause the recommended value to be re-checked.
        if (propName == nameof(MaskPatternField.MaxLength)
          || propName == nameof(MaskPatternField.MinLength)
          || propName == nameof(MaskPatternField.Pattern))
        {
          this.UpdateRecommendedValue();
        }
      }
      else if (args.Field is MaskEnumerationField)
      {
        var propName = args.PropertyName;
        // For enumeration fields, only a change of Items re-checks the recommended value.
        if (propName == nameof(MaskEnumerationField.Items))
        {
          this.UpdateRecommendedValue();
        }
      }
    }

    internal virtual bool IsSupportPasswordMode()
    {
      return true;
    }

    internal override bool IsSupportFieldDropDown()
    {
      return true;
    }

    internal void NotifyPasswordModeChanged()
    {
      this.UpdateContainerControlAccessibilityState();
    }

    private void UpdateContainerControlAccessibilityState()
    {
      // Only a GcMask container is notified. Other containers are ignored.
      var container = this.Container as GcMask;
      if (container == null)
      {
        return;
      }

      container.UpdatePasswordMode();
    }

    protected override string GetCopiedText()
    {
      // Literals are left out of the copied text when ClipContent is ExcludeLiterals. The result
      // is then adjusted for the AcceptsCrLf and AcceptsTabChar settings.
      string s = this.Segments.GetSelectedText(
        this.ClipContent == ClipContent.ExcludeLiterals,
        true);

      s = EditorView.UpdateCrLfString(s, this.AcceptsCrLf);
      s = EditorView.UpdateStringWithTabCharMode(s, this.AcceptsTabChar);

      return s;
    }

    protected virtual bool SupportRecommendedValue
    {
      get
      {
        return true;
      }
    }
  }
}
