/*
 * Presenter side of an edit control. It accepts values set from an IEditControlView and converts
 * values to and from display form. It also supplies the label, error messages, a service provider,
 * a UITypeEditor edit and TypeConverter standard-value lists.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal interface IPresenter
	{
		/// <summary>
		/// newValue is passed by ref, so the presenter can replace it, and errorOccured reports
		/// whether the set failed.
		/// </summary>
		bool SetValueFromUI(IEditControlView sender, ref object newValue, out bool errorOccured);

		object ConvertFromSafely(object value, out string errorMessage);
		object ConvertToSafely(object value, Type destinationType);

		string GetUILabel();

		void SetErrorMessage(Exception ex);
		void SetErrorMessage(string message);

		System.IServiceProvider GetServiceProvider();
		object UITypeEditorEditValue(IServiceProvider serviceProvider, object value);
			
		TypeConverter.StandardValuesCollection GetStandardValues();
		bool GetStandardValuesExclusive();
		bool GetStandardValuesSupported();
	}
}
