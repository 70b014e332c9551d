using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Provides a drop-down UI for setting style of a component/object.
	/// </summary>
	public class BaseUIDropEditor : UITypeEditor
	{
		private ControlUI _UIEditor;
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
					provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					// A new control is created on every edit; Editor has to name a ControlUI type
					// with a constructor that takes this editor.
					_UIEditor = (ControlUI)Activator.CreateInstance(this.Editor, new object[] { this });
					ControlUI control = _UIEditor;
					if (control != null)
					{
						control.Start(edSvc, value);
						edSvc.DropDownControl(control);
						// The value is read whenever the drop-down closes, so this editor has no
						// separate cancel path; the control must restore the value itself.
						value = control.Value;
						control.End();
					}
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}


		public virtual Type Editor
		{
			get
			{
				return typeof(object);
			}
		}

		/// <summary>
		/// Represents UI of <see cref="BaseUIDropEditor"/>.
		/// </summary>
		protected abstract class ControlUI : Control
		{
			/// <summary>
			/// When overridden in a derived class, gets or sets the value stored in this UI.
			/// </summary>
			public virtual object Value
			{
				get
				{
					return _value;
				}
				set
				{
					_value = value;
				}
			}

			/// <summary>
			/// When overridden in a derived class, initializes this UI and sets resource of value.
			/// </summary>
			/// <param name="editorService">Editor service.</param>
			/// <param name="value">Value.</param>
			public virtual void Start(IWindowsFormsEditorService editorService, object value)
			{
				_editorService = editorService;
				_value = value;
			}

			/// <summary>
			/// When overridden in a derived class, releases resource.
			/// </summary>
			public virtual void End()
			{
				_editorService = null;
				_value = null;
			}

			/// <summary>
			/// When overridden in a derived class, close ControlUI.
			/// </summary>
			protected virtual void TearDown()
			{
				// Valid only between Start and End; after End the service is null and this call
				// throws.
				_editorService.CloseDropDown();
			}

			/// <summary>
			/// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
			/// </summary>
			/// <param name="keyData">One of the <see cref="Keys"/> values. Bitwise combinations of the values are not a valid input.</param>
			/// <returns>
			/// true if the specified key is a regular input key; otherwise, false.
			/// </returns>
			protected override bool IsInputKey(Keys keyData)
			{
				switch (keyData)
				{
					case Keys.Right:
					case Keys.Left:
					case Keys.Up:
					case Keys.Down:
						// Arrow keys are not treated as input keys here, so they go to dialog-key
						// processing and do not reach the control's key events.
						return false;
				}
				return base.IsInputKey(keyData);
			}


			private IWindowsFormsEditorService _editorService;
			private object _value;
		}
	}
}
