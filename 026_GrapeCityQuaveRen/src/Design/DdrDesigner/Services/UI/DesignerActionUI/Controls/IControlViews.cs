using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal interface IEditControlView
    {
        /// <summary>
        /// The "displayed" UI value, e.g., a string displayed by a TextBox.
        /// </summary>
        object DisplayedUIValue { get; set; }

        /// <summary>
        /// The type of the displayed value.
        /// </summary>
        Type DisplayedUIValueType { get; }

        /// <summary>
        /// The control that is used by the view.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// The amount of height desired for the view.
        /// </summary>
        int DesiredHeight { get; }

        void SetErrorState(bool errorOccured);
    }

    internal interface IErrorMessageProvider
    {
        string GetErrorMessage(Exception ex);
    }

    internal interface IPresenter
    {
        /// <summary>
        /// newValue is ref, so the presenter may replace it, for instance with a converted value.
        /// errorOccured reports a failed set separately from the bool result.
        /// </summary>
        bool SetValueFromUI(IEditControlView sender, ref object newValue, out bool errorOccured);

        /// <summary>
        /// Reports conversion trouble through errorMessage instead of throwing.
        /// </summary>
        object ConvertFromSafely(object value, out string errorMessage);

        object ConvertToSafely(object value, Type destinationType);

        string GetUILabel();
        void SetErrorMessage(Exception ex);

        void SetErrorMessage(string message);

        System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues();

        bool GetStandardValuesExclusive();

        bool GetStandardValuesSupported();

        IServiceProvider GetServiceProvider();

        object UITypeEditorEditValue(IServiceProvider serviceProvider, object value);
    }

    public interface IUserMessageProvider
    {
        void SetMessage(UserMessage message);
        event EventHandler MessageClosed;
    }

    internal enum LayoutStyle
    {
        NoLabel,
        LabelAbove,
    }

    /// <summary>
    /// None is 0, so a default MessageKind carries no warning or error.
    /// </summary>
    public enum MessageKind
    {
        None,
        Warning,
        Error
    }
}
