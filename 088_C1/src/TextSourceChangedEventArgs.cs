/*
 * Carries one reported text change as filled in by RaiseTextSourceChanged. It holds the snapshot
 * text and the current text, the changed range as common prefix length and removed length, and the
 * removed and inserted text. Every property is a plain read-write pass-through to its field.
 */
using System;

/// <summary>
/// 텍스트 소스 변경 이벤트의 EventArgs
/// </summary>
internal class TextSourceChangedEventArgs : EventArgs
{
    string _confirmedText;
    string _confirmedReading;

    int _selectionStart;
    int _selectionLength;

    string _pendingText;
    string _pendingReading;

    public string ConfirmedText
    {
        get { return this._confirmedText; }
        set { this._confirmedText = value; }
    }

    public string ConfirmedReading
    {
        get { return this._confirmedReading; }
        set { this._confirmedReading = value; }
    }

    public int SelectionStart
    {
        get { return this._selectionStart; }
        set { this._selectionStart = value; }
    }

    public int SelectionLength
    {
        get { return this._selectionLength; }
        set { this._selectionLength = value; }
    }

    public string PendingText
    {
        get { return this._pendingText; }
        set { this._pendingText = value; }
    }

    public string PendingReading
    {
        get { return this._pendingReading; }
        set { this._pendingReading = value; }
    }
}
