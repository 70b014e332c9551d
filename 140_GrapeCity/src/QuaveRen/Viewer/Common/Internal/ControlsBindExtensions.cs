/*
 * Extension methods that pair a WinForms control with a property of an INotifyPropertyChanged
 * model. Each method picks a ControlAdapter suited to the control. It then passes the control,
 * model, getter expression, setter and adapter to BindingExtensions.TwoWayBind. The IDisposable
 * returned from that call is handed back as the handle for the binding.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public static class ControlsBindExtensions
	{
		/// <summary>
		/// Binds a radio button to a bool property. checkedValue is the property value the button
		/// stands for, so passing false lets a button represent the false state.
		/// </summary>
		public static IDisposable TwoWayBind<TModel>(this TModel model, RadioButton ctrl,
		                                             Expression<Func<TModel, bool>> propertyGetter,
		                                             Action<TModel, bool> propertySetter, bool checkedValue)
				where TModel : INotifyPropertyChanged
		{
			var cAdapter = new RadioAdapterBool(ctrl, checkedValue);
			return BindingExtensions.TwoWayBind<RadioButton, TModel, bool>(ctrl, model, propertyGetter, propertySetter, cAdapter);
		}

		public static IDisposable TwoWayBind<TModel>(this TModel model, TextBox ctrl,
			Expression<Func<TModel, string>> propertyGetter, Action<TModel, string> propertySetter)
			where TModel : INotifyPropertyChanged
		{
			return BindingExtensions.TwoWayBind<TextBox, TModel, string>(ctrl, model, propertyGetter, propertySetter, new TextBoxAdapter(ctrl));
		}

		/// <summary>
		/// Text edits go through DelayedTextBoxAdapter instead of TextBoxAdapter. With no delay,
		/// the adapter's own default constructor is used; otherwise the given TimeSpan is passed to
		/// it.
		/// </summary>
		public static IDisposable LazyTwoWayBind<TModel>(this TModel model,
		                                                 TextBox                 ctrl,
		                                                 Expression<Func<TModel, string>> propertyGetter,
		                                                 Action<TModel, string> propertySetter,
		                                                 TimeSpan? delay = null)
				where TModel : INotifyPropertyChanged
		{
			ControlAdapter<string> adapter = delay == null ? new DelayedTextBoxAdapter(ctrl) : new DelayedTextBoxAdapter(ctrl, delay.Value);
			return BindingExtensions.TwoWayBind<TextBox, TModel, string>(ctrl, model, propertyGetter, propertySetter, adapter);
		}
	}
}
