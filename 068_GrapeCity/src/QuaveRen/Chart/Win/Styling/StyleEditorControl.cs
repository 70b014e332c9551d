/*
 * Turns a list box into a style picker for one type. The Type setter fills it with the EDIT_STYLES
 * entry followed by the type's saved style names. Selecting an entry either makes it the current
 * value, opens StyleEditForm, or, for NEW_STYLE, saves ObjectValue under a new name. Type must be
 * set before selections are handled, because these handlers read it, and ValueChanged fires after
 * each selection change.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Styling
{
	internal sealed class StyleEditorControl : ListBox
	{
		private string curValue;
		private EventHandler onValueChanged;
		private Type type;
		private object theObject;
		private bool shouldAddNullToAvailableValues;
		private IWin32Window dialogOwner;
		/// <summary>
		/// NEW_STYLE and EDIT_STYLES are command entries mixed in with style names;
		/// selectedIndexChanged tells them apart by string equality.
		/// </summary>
		private readonly string NEW_STYLE = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bblf;
		private readonly string EDIT_STYLES = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bble;
		public StyleEditorControl ()
		{
			this.BorderStyle = BorderStyle.None;
			this.SelectedIndexChanged += this.selectedIndexChanged;
		}

		public bool ShouldAddNullToAvailableValues
		{
			get
			{
				return shouldAddNullToAvailableValues;
			}
			set
			{
				shouldAddNullToAvailableValues = value;
			}
		}

		public IWin32Window DialogsOwner
		{
			get
			{
				// When no owner has been set, the dialogs are owned by this control.
				return dialogOwner ?? this;
			}
			set
			{
				dialogOwner = value;
			}
		}

		public object ObjectValue
		{
			get {return theObject;}
			set {theObject = value;}
		}

		public string Value
		{
			get
			{
				return curValue;
			}
			set
			{
				curValue = value;
				SelectedItem = value;
				// The NEW_STYLE entry is offered only when the value is the default name. It goes
				// in at index 0, above the EDIT_STYLES entry that the Type setter placed first.
				if (string.Equals (curValue, GrapeCity.QuaveRen.Chart.Styling.StyleManager.DEFAULT_NAME))
					Items.Insert (0, NEW_STYLE);
			}
		}
		public Type Type
		{
			get {return type;}
			set
			{
				type = value;
				this.Items.Clear ();
				this.Items.Add (this.EDIT_STYLES);
				foreach (var value1 in GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetNames (type.Name))
				{
					this.Items.Add (value1);
				}
				// The default name is appended last only when ShouldAddNullToAvailableValues is
				// already true, so that flag must be set before Type.
				if (ShouldAddNullToAvailableValues)
					Items.Add (GrapeCity.QuaveRen.Chart.Styling.StyleManager.DEFAULT_NAME);
			}
		}
		public event EventHandler ValueChanged
		{
			add {onValueChanged += value;}
			remove {onValueChanged -= value;}
		}
		private void selectedIndexChanged (object sender, EventArgs e)
		{
			string selection = this.SelectedItem as string;
			if (string.Equals (selection, NEW_STYLE))
			{
				this.HandleNewStyle ();
			}
			else if (string.Equals (selection, EDIT_STYLES))
			{
				var sef = new StyleEditForm (type);
				sef.ShowDialog (this.DialogsOwner);
				// The value comes from StyleManager.GetName for ObjectValue, because the selection
				// here is the EDIT_STYLES entry and not a style name.
				if (theObject != null)
					this.curValue = GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetName (theObject, null);
			}
			else
			{
				this.curValue = (string)this.SelectedItem;
			}
			if (onValueChanged != null)
				onValueChanged (this, e);
		}
		private void HandleNewStyle ()
		{
			var nameForm = new StyleNameForm ();
			nameForm.ShowDialog (this.DialogsOwner);
			string newStyleName = nameForm.NameFormResult;
			// An empty name saves nothing and leaves the value unchanged, though ValueChanged
			// still fires.
			if (newStyleName.Length != 0)
			{
				DialogResult result = DialogResult.Yes;
				// ask for rewrite if style name already exists
				if (GrapeCity.QuaveRen.Chart.Styling.StyleManager.ContainsValue (this.Type, newStyleName))
				{
					// Answering No keeps result at No, so nothing is saved and curValue keeps its
					// old value. Answering Yes removes the old style before the new one is saved.
					result = MessageBox.Show (this.DialogsOwner, string.Format (GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bblh, newStyleName), GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bblg, MessageBoxButtons.YesNo);
					// remove old style
					if (result == DialogResult.Yes)
						GrapeCity.QuaveRen.Chart.Styling.StyleManager.RemoveValue (Type, newStyleName);
				}
				// rewrite whatever is needed
				if (result == DialogResult.Yes)
				{
					// save new style
					GrapeCity.QuaveRen.Chart.Styling.StyleManager.SaveValue (theObject, newStyleName);
					curValue = newStyleName;
				}
			}
			// Listeners are notified here and again by selectedIndexChanged after this method
			// returns.
			if (onValueChanged != null)
				onValueChanged (this, EventArgs.Empty);
		}
	}
}
