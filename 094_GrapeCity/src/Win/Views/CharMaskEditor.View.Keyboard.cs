using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Drawing.Imaging;
using System.Text;
#if !GRIDCONTROL
using GrapeCity.Win.Views.Documents;
#else
using GcPresenters = GrapeCity.Win.Spread.InputMan.Views.Presenters;
#endif

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;
    internal partial class CharMaskEditor : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control, ITextEditor,
        GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement, GrapeCity.Framework.Spread.InputMan.CellType.Views.IChaos, ITouchEditor
    {
        #region Key Processing Methods
        internal partial class PasteKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if (Value != null)
                {
                    if (!editor.ReadOnly)
                    {
                        string pastedText = editor.GetPastedText(this.Value);

                        // 前提条件整形
                        pastedText = editor.FilterTextByFormat(editor.FilterTextByAllowSpace(pastedText));
                        pastedText = FilterSpecialChar(pastedText, new char[] { '\r', '\n', '\t' });

                        // 整形後の値を確認
                        if (pastedText.Length > 0)
                        {
                            // プロパティプラス
                            int valueLength = editor.CharacterCount -
                                editor.GetCharBoxesText(editor.SelectionStart, editor.SelectionEnd).Length;
                            var command = new UpdateTextCommand(editor.SelectionStart, editor.SelectionEnd, pastedText);
                            bool result = command.Execute(editor);
                            if (editor.ExitOnLastChar && result)
                            {
                                if ((valueLength > 0 ? valueLength : 0) + pastedText.Length >= editor.InputCapacity)
                                {
                                    editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
                                }
                            }
                            return result;
                        }
                        else
                        {
                            editor.RaiseInvalidInput(new InvalidInputEventArgs(InvalidStatus.InvalidFormat));
                        }
                    }
                }
                return false;
            }

            // 最終インプットボックスを取る。
            private int GetLastInputBoxIndex(CharMaskEditor editor)
            {
                int index = 0;
                for (int i = editor.CharBoxes.Count - 1; i >= 0; i--)
                {
                    if (editor.CharBoxes[i].Inputable)
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }
        }

        internal class DeleteKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if (!editor.ReadOnly)
                {
                    int s;
                    if (editor.InputDirection == CharMaskInputDirection.LeftToRight)
                    {
                        s = 1;
                    }
                    else
                    {
                        s = 0;
                    }
                    var keyInput = (MappingOption)s;
                    if (editor.SelectionEnd - editor.SelectionStart != 0)
                    {
                        // キー操作 Delete

                        // 操作がない場合
                        if (editor.Container.Keyboard.Modifiers == Keys.None || editor.Container.Keyboard.Modifiers == Keys.Control)
                        {
                            int startPosition = editor.SelectionStart;
                            int endPosition = editor.SelectionEnd;

                            if (startPosition > endPosition)
                            {
                                int endWork = startPosition;
                                startPosition = endPosition;
                                endPosition = endWork;
                            }

                            for (int i = startPosition; i <= endPosition - 1; i++)
                            {
                                if (i >= editor.CharBoxes.Count)
                                {
                                    break;
                                }

                                if (editor.CharBoxes[i].Inputable)
                                {
                                    break;
                                }

                                if (i == endPosition - 1)
                                {
                                    return false;
                                }
                            }

                            var command = new UpdateTextCommand(startPosition, endPosition, String.Empty);
                            if (command.Execute(editor))
                            {
                                if (keyInput == MappingOption.Left)
                                {
                                    if (!editor.InsertMode && endPosition == NavigateCommand.GetLastInputableCaretPosition(editor))
                                    {
                                        editor.SelectDefault();
                                    }
                                }
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (editor.Container.Keyboard.Modifiers == Keys.Shift)
                        {
                            return new BackSpaceKeyCommand().Execute(editor);
                        }
                        // CtrlDelete
                        else if (editor.Container.Keyboard.Modifiers == Keys.Control)
                        {
                            var pos = NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount, keyInput);
                            if (editor.SelectionEnd <= pos)
                            {
                                var command = new UpdateTextCommand(editor.SelectionEnd, pos, String.Empty);
                                if (command.Execute(editor))
                                {
                                    return true;
                                }
                            }

                        }
                        // 全消去じゃなく、カーソルが右端に存在しない場合
                        else if (editor.SelectionEnd < NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount, keyInput))
                        {
                            int next = NavigateCommand.InputPositionToSelectionPosition(
                                editor,
                                NavigateCommand.SelectionPositionToInputPosition(editor, editor.SelectionStart, MappingOption.Right),
                                MappingOption.Right);
                            var command = new UpdateTextCommand(next + 1, next, String.Empty);
                            if (command.Execute(editor))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        internal class BackSpaceKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if (editor.ReadOnly)
                {
                    return false;
                }
                // Undo
                if (editor.Container.Keyboard.Modifiers == Keys.Alt)
                {
                    return new UndoCommand().Execute(editor);
                }
                else if ((editor.Container.Keyboard.Modifiers & Keys.Alt) != 0)
                {
                    return false;
                }

                if (editor.Container.Keyboard.Modifiers == (Keys.Shift | Keys.Control))
                {
                    return false; // Shift + Ctrl
                }
                else
                {
                    if (editor.SelectionEnd - editor.SelectionStart != 0)
                    {
                        int startPosition = editor.SelectionStart;
                        int endPosition = editor.SelectionEnd;

                        if (startPosition > endPosition)
                        {
                            int endWork = startPosition;
                            startPosition = endPosition;
                            endPosition = endWork;
                        }

                        for (int i = startPosition; i <= endPosition - 1; i++)
                        {
                            if (i >= editor.CharBoxes.Count)
                            {
                                break;
                            }

                            if (editor.CharBoxes[i].Inputable)
                            {
                                break;
                            }

                            if (i == endPosition - 1)
                            {
                                return false;
                            }
                        }

                        var command = new UpdateTextCommand(editor.SelectionStart, editor.SelectionEnd, String.Empty);
                        if (command.Execute(editor))
                        {
                            if (editor.InputDirection == CharMaskInputDirection.RightToLeft)
                            {
                                // プロパティプラス：右から左への入力
                                if (!editor.InsertMode && endPosition == NavigateCommand.GetLastInputableCaretPosition(editor))
                                {
                                    editor.SelectDefault();
                                }
                            }
                            return true;
                        }
                    }
                    else if (editor.Container.Keyboard.Modifiers == Keys.Control)
                    {
                        int firstCaretPosition = NavigateCommand.GetFirstCaretPosition(editor);

                        // 一番左のところでない場合
                        if (editor.SelectionEnd >= firstCaretPosition)
                        {
                            var command = new UpdateTextCommand(firstCaretPosition, editor.SelectionEnd, String.Empty);
                            if (command.Execute(editor))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        int inputPosition = NavigateCommand.SelectionPositionToInputPosition(editor, editor.SelectionStart
                                                                            , (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0));

                        if (inputPosition > 0)
                        {
                            var option = (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0);
                            int selectionStart = NavigateCommand.InputPositionToSelectionPosition(editor, inputPosition, option);
                            // prevInputPosition
                            int selectionEnd = NavigateCommand.InputPositionToSelectionPosition(editor, inputPosition - 1, option);
                            var command = new UpdateTextCommand(selectionStart, selectionEnd, string.Empty);
                            if (command.Execute(editor))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        internal class UndoCommand : ICharMaskCommand
        {
            public bool Execute(CharMaskEditor editor)
            {
                if (editor.CanUndo())
                {
                    var undoAction = editor.UndoInfo.Pop();
                    int start = undoAction.Start;
                    var option = (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0);
                    int selectionStart = NavigateCommand.InputPositionToSelectionPosition(editor, start, option);
                    int selectionEnd = NavigateCommand.InputPositionToSelectionPosition(editor, start + undoAction.Length, option);
                    UpdateTextCommand command = null;
                    switch (undoAction.Action)
                    {
                        case UndoActionType.Delete:
                            command = new UpdateTextCommand(selectionStart, selectionStart, undoAction.Text);
                            break;
                        case UndoActionType.Insert:
                            command = new UpdateTextCommand(selectionStart, selectionEnd, string.Empty);
                            break;
                        case UndoActionType.Overrite:
                        case UndoActionType.Replace:
                            command = new UpdateTextCommand(selectionStart, selectionEnd, undoAction.Text);
                            break;
                    }
                    if (command.Execute(editor))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal class CutKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if (editor.UsePassword())
                {
                    return false;
                }
                // 選択インデックスが存在する場合
                if (!editor.ReadOnly && editor.SelectionEnd - editor.SelectionStart != 0)
                {
                    int startPosition = editor.SelectionStart;
                    int endPosition = editor.SelectionEnd;

                    if (startPosition > endPosition)
                    {
                        int endWork = startPosition;
                        startPosition = endPosition;
                        endPosition = endWork;
                    }

                    if (editor.ClipContent == ClipContent.IncludeLiterals)
                    {
                        this.SetClipboard(editor.GetCharBoxesText(startPosition, endPosition));
                    }
                    else
                    {
                        int inputStart = NavigateCommand.SelectionPositionToInputPosition(editor, startPosition
                            , (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0));
                        int inputEnd = NavigateCommand.SelectionPositionToInputPosition(editor, endPosition
                            , (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0));
                        this.SetClipboard(editor.GetChars(inputStart, inputEnd));
                    }

                    for (int i = startPosition; i <= endPosition - 1; i++)
                    {
                        if (i >= editor.CharBoxes.Count)
                        {
                            break;
                        }

                        if (editor.CharBoxes[i].Inputable)
                        {
                            break;
                        }

                        if (i == endPosition - 1)
                        {
                            return false;
                        }
                    }

                    var command = new UpdateTextCommand(startPosition, endPosition, String.Empty);
                    if (command.Execute(editor))
                    {
                        return true;
                    }
                }
                return false;
            }

            // クリップボードのセット
            private void SetClipboard(object value)
            {
                try
                {
                    // パスワードでない場合
                    Clipboard.SetText(value.ToString());
                }
                catch
                {
                }
            }
        }

        internal class LeftKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if ((editor.Container.Keyboard.Modifiers & Keys.Alt) == 0)
                {
                    bool isMoveFocus = false;
                    int position = editor.SelectionEnd - 1;
                    int offset = 0; // 検索位置の増分
                    var option = (MappingOption)(editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode ? 0 : 1);
                    while (true)
                    {

                        int charBoxIndex = editor.SelectionPositionToCharBoxIndex(position + offset, option);

                        // カーソル位置が最大位置を超過している場合は処理を抜ける
                        if (charBoxIndex < 0 || charBoxIndex >= editor.CharBoxes.Count)
                        {
                            break;
                        }

                        // Shiftキーが押されている場合、選択可能な位置を取得する
                        if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                        {
                            // プロパティプラス：右から左の入力
                            if ((editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode) && (charBoxIndex < editor.CharBoxes.Count - 1))
                            {
                                charBoxIndex++;
                            }

                            if (editor.CharBoxes[charBoxIndex].Selectable)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (editor.CharBoxes[charBoxIndex].Inputable ||
                                editor.InputDirection == CharMaskInputDirection.RightToLeft && !editor.InsertMode
                                && position >= NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Left)
                                && charBoxIndex - 1 > 0
                                && editor.CharBoxes[charBoxIndex - 1].Inputable)
                            {
                                break;
                            }
                        }
                        offset--;
                    }
                    position += offset;

                    int rightEdgePosition = NavigateCommand.InputPositionToSelectionPosition(editor, Int32.MinValue, MappingOption.Right);

                    bool isNoSelectableCharBox = true;
                    for (int i = 0; i < editor.CharBoxes.Count; i++)
                    {
                        if (editor.CharBoxes[i].Selectable)
                        {
                            isNoSelectableCharBox = false;
                            break;
                        }
                    }
                    if (isNoSelectableCharBox)
                    {
                        return false;
                    }

                    if (editor.InputDirection == CharMaskInputDirection.RightToLeft && !editor.InsertMode
                        && position == rightEdgePosition && editor.CharacterCount == 0)
                    {
                        if (editor.SelectionStart == editor.SelectionEnd)
                        {
                            ProcessExitOnLeftRightKey(editor, true);
                            return false;
                        }
                        else
                        {
                            position = editor.SelectionEnd;
                        }
                    }

                    // プロパティプラス：右から左への入力
                    if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode && position <= rightEdgePosition &&
                        position != -1 && editor.SelectionStart == editor.SelectionEnd &&
                        (editor.Container.Keyboard.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        for (int i = editor.SelectionPositionToCharBoxIndex(position, MappingOption.Right); i < editor.CharBoxes.Count; i++)
                        {
                            var box = editor.CharBoxes[i];
                            if (box is InputBox && box.DisplayText == string.Empty)
                            {
                                ProcessExitOnLeftRightKey(editor, true);
                                return false;
                            }
                        }
                    }

                    if (position < rightEdgePosition || rightEdgePosition == Int32.MinValue)
                    {
                        int leftPosition = NavigateCommand.GetFirstCaretPosition(editor);
                        if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.ValueIsFull && editor.SelectionEnd == leftPosition)
                        {
                            isMoveFocus = true;
                        }

                        // SelectEnd が SelectionStart と同じかつ SelectEnd がセルの左端の場合の、フォーカス移動のフラグを制御
                        if (position < leftPosition && editor.SelectionStart == editor.SelectionEnd && editor.SelectionEnd == leftPosition)
                        {
                            isMoveFocus = true;
                        }

                        // 左から右への編集
                        if (editor.InputDirection == CharMaskInputDirection.LeftToRight ||
                            (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.ValueIsFull))
                        {
                            if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != Keys.Shift)
                            {
                                position = leftPosition;
                            }
                        }
                        else
                        {
                            if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != Keys.Shift)
                            {
                                position = rightEdgePosition;
                            }
                        }
                    }

                    // シフトキーが押されている場合
                    if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        if (position != editor.SelectionEnd && position >= NavigateCommand.GetFirstCaretPosition(editor))
                        {
                            new MouseNavigateCommand(editor.SelectionStart, position).Execute(editor);
                        }
                    }
                    else
                    {
                        // キーが押された前の選択文字数が、0以上の場合
                        if (editor.SelectionEnd - editor.SelectionStart != 0)
                        {
                            int min = Math.Min(editor.SelectionStart, editor.SelectionEnd);
                            new MouseNavigateCommand(min, min).Execute(editor);
                        }
                        else
                        {
                            // 次に選択する文字数をセットして、入力オブジェクトをアクティブにする
                            if (position == NavigateCommand.GetFirstCaretPosition(editor))
                            {
                                editor.SelectWithStartEnd(position, position);
                            }
                            else
                            {
                                new NavigateCommand(position, position).Execute(editor);
                            }

                            ProcessExitOnLeftRightKey(editor, isMoveFocus);
                        }
                    }
                    // カーソルが表示されるようにスクロールを行う
                    editor.ScrollToCaret();
                    // キャレットを再作成する
                    editor.RefreshCaret();

                    return true;
                }
                return false;
            }
            // 左右キー「←/→」を押下した際の挙動の調整
            private void ProcessExitOnLeftRightKey(CharMaskEditor editor, bool isMoveFocus)
            {
                if (editor.ExitOnLeftRightKey == ExitOnLeftRightKey.Both
                    || editor.ExitOnLeftRightKey == ExitOnLeftRightKey.Left)
                {
                    if (isMoveFocus)
                    {
                        if ((editor.Container.Keyboard.Modifiers & Keys.Control) == 0)
                        {
                            editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.Left));
                        }
                        else
                        {
                            editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.CtrlLeft));
                        }
                    }
                }
            }
        }

        internal class RightKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if ((editor.Container.Keyboard.Modifiers & Keys.Alt) == 0)
                {
                    bool isMoveFocus = false;
                    int position = editor.SelectionEnd + 1;
                    int rightPosition = NavigateCommand.GetLastCaretPosition(editor);
                    if (rightPosition < 0)
                    {
                        return false;
                    }
                    int offset = 0; // 検索位置の増分
                    while (true)
                    {
                        int charBoxIndex = editor.SelectionPositionToCharBoxIndex(position + offset, (MappingOption)(editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode ? 0 : 1));

                        // カーソル位置が最大位置を超過している場合は処理を抜ける
                        if (charBoxIndex < 0 || charBoxIndex >= editor.CharBoxes.Count)
                        {
                            break;
                        }

                        // Shiftキーが押されている場合、選択可能な位置を取得する
                        if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                        {
                            // プロパティプラス：右から左の入力
                            if (editor.InputDirection == CharMaskInputDirection.LeftToRight || (editor.InputDirection == CharMaskInputDirection.RightToLeft && !editor.InsertMode))
                            {
                                if (charBoxIndex > 0)
                                {
                                    charBoxIndex -= 1;
                                }
                            }

                            if (editor.CharBoxes[charBoxIndex].Selectable || position == rightPosition)
                            {
                                break;
                            }

                            if (position > rightPosition)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (editor.CharBoxes[charBoxIndex].Inputable ||
                                editor.InputDirection == CharMaskInputDirection.RightToLeft && !editor.InsertMode
                                && position == NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Left))
                            {
                                break;
                            }
                        }

                        offset++;
                    }
                    position += offset;

                    const int MaxPos = int.MaxValue;
                    int rightEdgePosition = NavigateCommand.InputPositionToSelectionPosition(editor, MaxPos,
                        (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0));

                    if (position > rightEdgePosition || position == int.MaxValue)
                    {
                        if (editor.InputDirection == CharMaskInputDirection.LeftToRight && !editor.ValueIsFull)
                        {
                            isMoveFocus = true;
                        }

                        if (position > rightPosition && editor.SelectionStart == editor.SelectionEnd && editor.SelectionEnd == rightPosition)
                        {
                            isMoveFocus = true;
                        }

                        if (editor.InputDirection == CharMaskInputDirection.RightToLeft || (editor.InputDirection == CharMaskInputDirection.LeftToRight && editor.ValueIsFull))
                        {
                            // Shift Not Pressed
                            if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != Keys.Shift)
                            {
                                position = rightPosition;
                            }
                        }
                        else
                        {
                            position = rightEdgePosition;
                        }
                    }

                    // シフトキーが押されている場合
                    if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        if (position != editor.SelectionEnd && position <= rightPosition
                            && position >= NavigateCommand.GetFirstCaretPosition(editor))
                        {
                            new MouseNavigateCommand(editor.SelectionStart, position).Execute(editor);
                        }
                    }
                    else
                    {
                        // キーが押された前の選択文字数が、0以上の場合
                        if (editor.SelectionEnd - editor.SelectionStart != 0)
                        {
                            int max = Math.Max(editor.SelectionStart, editor.SelectionEnd);
                            new MouseNavigateCommand(max, max).Execute(editor);
                        }
                        else
                        {
                            // 次に選択する文字数をセットして、入力オブジェクトをアクティブにする
                            if (position != editor.SelectionEnd)
                            {
                                editor.SelectWithStartEnd(position, position);
                            }

                            ProcessExitOnLeftRightKey(editor, isMoveFocus);
                        }
                    }

                    // 右へスクロール
                    editor.ScrollToCaret();
                    // キャレットを再作成する
                    editor.RefreshCaret();

                    return true;
                }
                return false;
            }

            private void ProcessExitOnLeftRightKey(CharMaskEditor editor, bool isMoveFocus)
            {
                if (editor.ExitOnLeftRightKey == ExitOnLeftRightKey.Both
                    || editor.ExitOnLeftRightKey == ExitOnLeftRightKey.Right)
                {
                    if (isMoveFocus)
                    {
                        if ((editor.Container.Keyboard.Modifiers & Keys.Control) == 0)
                        {
                            editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.Right));
                        }
                        else
                        {
                            editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.CtrlRight));
                        }
                    }
                }
            }
        }

        internal class HomeKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if ((editor.Container.Keyboard.Modifiers & Keys.Alt) == 0)
                {
                    int position = editor.SelectionEnd;
                    int leftPosition;
                    if (!editor.ValueIsFull && editor.InputDirection == CharMaskInputDirection.RightToLeft)
                    {
                        leftPosition = NavigateCommand.InputPositionToSelectionPosition(editor, 0
                            , (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0));
                    }
                    else
                    {
                        leftPosition = NavigateCommand.GetFirstCaretPosition(editor);
                    }

                    if (leftPosition < 0)
                    {
                        return false;
                    }

                    if (position > leftPosition)
                    {
                        position = leftPosition;
                    }

                    bool isMove = false;
                    // Shiftキーが押されている場合
                    if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        if (position != editor.SelectionEnd)
                        {
                            editor.SelectWithStartEnd(editor.SelectionStart, position);
                            isMove = true;
                        }
                    }
                    else
                    {
                        if (position != editor.SelectionEnd || editor.SelectionStart != editor.SelectionEnd)
                        {
                            editor.SelectWithStartEnd(position, position);
                            isMove = true;
                        }
                    }

                    // カーソルが表示されるようにスクロールを行う
                    if (isMove)
                    {
                        editor.ScrollToCaret();
                        // キャレットを再作成する
                        editor.RefreshCaret();
                    }
                    return true;
                }
                return false;
            }
        }

        internal class EndKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if ((editor.Container.Keyboard.Modifiers & Keys.Alt) == 0)
                {
                    int position = editor.SelectionEnd;
                    int rightPosition;
                    if (editor.ValueIsFull || editor.InputDirection == CharMaskInputDirection.RightToLeft)
                    {
                        rightPosition = NavigateCommand.GetLastCaretPosition(editor);
                    }
                    else
                    {
                        rightPosition = NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount,
                            (MappingOption)(editor.InputDirection == CharMaskInputDirection.LeftToRight ? 1 : 0));
                    }

                    if (rightPosition < 0)
                    {
                        return false;
                    }

                    if (position < rightPosition)
                    {
                        position = rightPosition;
                    }

                    bool isMove = false;
                    // Shiftキーが押されている場合
                    if ((editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        if (position != editor.SelectionEnd)
                        {
                            editor.SelectWithStartEnd(editor.SelectionStart, position);
                            isMove = true;
                        }
                    }
                    else
                    {
                        if (position != editor.SelectionEnd || editor.SelectionStart != editor.SelectionEnd)
                        {
                            editor.SelectWithStartEnd(position, position);
                            isMove = true;
                        }
                    }

                    // カーソルが表示されるようにスクロールを行う
                    if (isMove)
                    {
                        editor.ScrollToCaret();
                        // キャレットを再作成する
                        editor.RefreshCaret();
                    }
                    return true;
                }
                return false;
            }
        }

        internal class EnterKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                return true;
            }
        }

        internal class CopyKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                if (editor.UsePassword())
                {
                    return false;
                }
                // 選択インデックスが存在する場合
                if (editor.SelectionEnd - editor.SelectionStart != 0)
                {
                    string clip = editor.GetCopiedText();
                    if (string.IsNullOrEmpty(clip))
                    {
                        return false;
                    }

                    // コピー
                    this.SetClipboard(clip);

                    return true;
                }
                return false;
            }

            // クリップボードのセット
            private void SetClipboard(object value)
            {
                try
                {
                    // パスワードでない場合
                    Clipboard.SetText(value.ToString());
                }
                catch
                {
                }
            }
        }

        internal class InsertKeyCommand : ICharMaskCommand
        {

            public virtual bool Execute(CharMaskEditor editor)
            {
                // INSERTキーのみを押された場合
                if ((editor.Container.Keyboard.Modifiers) == 0)
                {
                    if (editor.EditMode != EditMode.FixedInsert && editor.EditMode != EditMode.FixedOverwrite)
                    {
                        editor.InsertMode = !editor.InsertMode;
                    }

                    // プロパティプラス：右から左の入力
                    if (editor.InputDirection == CharMaskInputDirection.RightToLeft)
                    {
                        new MouseNavigateCommand(editor.SelectionStart, editor.SelectionEnd).Execute(editor);
                    }

                    return true;
                }
                return false;
            }
        }

        internal class PageUpKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                return true;
            }
        }

        internal class PageDownKeyCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                return true;
            }

        }

        internal partial class DoubleClickCommand : ICharMaskCommand
        {
            private Point _mousePoint = Point.Empty;
            public DoubleClickCommand(Point mousePoint)
            {
                _mousePoint = mousePoint;
            }
        }
        #endregion

    }


}
