using System;
using System.ComponentModel;

///<summary>
///文本编辑事件参数。
///</summary>
internal class TextChangingEventArgs : CancelEventArgs
{
    private readonly string _result;
    private readonly bool _canBeCanceled;

    /// <summary>
    /// 构造函数，结果为空文本，事件可以被取消
    /// </summary>
    public TextChangingEventArgs()
    {
        // The default has an empty result and can be cancelled.
        _result = string.Empty;
        _canBeCanceled = true;
    }

    /// <summary>
    /// 文本编辑引发事件参数
    /// </summary>
    /// <param name="result">要求更改的文本，若为<b>null</b>，则视为<see cref="String.Empty"/></param>
    /// <param name="canBeCanceled">指示此事件是否可以被取消</param>
    public TextChangingEventArgs(string result, bool canBeCanceled)
    {
        // A null result is stored as empty, so Result is never null.
        _result = (result == null) ? string.Empty : result;
        _canBeCanceled = canBeCanceled;
    }

    /// <summary>
    /// 要求更改的文本
    /// </summary>
    public string Result
    {
        get
        {
            return _result;
        }
    }

    /// <summary>
    /// 指示此事件是否可以被取消
    /// </summary>
    public bool CanBeCanceled
    {
        get
        {
            return _canBeCanceled;
        }
    }
}

namespace GrapeCity.Framework.Views.Controls.Documents
{
    /// <summary>
    /// Handler of SingleLineEditor's TextChanging event (151's global TextChangingEventArgs). In the
    /// namespace of TextChanging, which SingleLineEditor imports: a global delegate would hide 094's
    /// TextChangingEventHandler in 094's files.
    /// </summary>
    internal delegate void TextChangingEventHandler(object sender, global::TextChangingEventArgs e);
}
