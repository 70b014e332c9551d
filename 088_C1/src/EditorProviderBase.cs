using System.Windows.Automation;
using System.Windows.Automation.Provider;

using C1.Win.Input.Base;
using C1.Win.Input.UIAutomation;

/// <summary>
/// UI Automation provider of a text-box based editor (C1TextBoxBase.CreateUiaControl): offers the
/// Value pattern over the editor's text; derived providers (NumericEditorProvider) add their own
/// patterns and value conversion.
/// </summary>
internal class EditorProviderBase : UiaControl, IValueProvider
{
    private readonly C1TextBoxBase _editor;

    internal EditorProviderBase(C1TextBoxBase editor) : base(editor)
    {
        _editor = editor;
    }

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == ValuePatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return null;
    }

    public bool IsReadOnly
    {
        get { return _editor.ReadOnly; }
    }

    public virtual void SetValue(string value)
    {
        _editor.Text = value;
    }

    public virtual string Value
    {
        get { return _editor.Text; }
    }
}
