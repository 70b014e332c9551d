namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Represents a text box in a ribbon.
	/// </summary>
	public sealed class RibbonTextBox : RibbonIconItem
	{
		bool handlerAttached;

		/// <summary>
		/// Creates a new instance of the <see cref="RibbonTextBox"/> class.
		/// </summary>
		public RibbonTextBox()
		{
			var item = new global::RibbonTextBoxItem();
			item.Tag = this;
			Core = item;
		}

		internal RibbonTextBox(string name) : this()
		{
			Core.Name = name;
		}

		/// <summary>
		/// Gets or sets the contents of the text box.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string Text {
			get { return Core.Text; }
			set { Core.Text = value; }
		}

		internal override void OnCommandNameSet()
		{
			base.OnCommandNameSet();
			var ctrl = Core;
			// HookEvents subscribes only ChangeCommitted. UnhookEvents also removes a LostFocus
			// handler, which is a no-op when that handler is not attached.
			ctrl.ChangeCommitted += OnChangeCommitted;
		}

		internal override void OnCommandNameCleared()
		{
			base.OnCommandNameCleared();
			var ctrl = Core;
			ctrl.ChangeCommitted -= OnChangeCommitted;
			ctrl.LostFocus -= OnChangeCommitted;
		}

		internal global::RibbonTextBoxItem Core { get; private set; }

		internal bool HandlerAttached { get { return handlerAttached; } set { handlerAttached = value; } }

		internal override global::C1.Win.Ribbon.ImageRibbonItem NativeIcon { get { return Core; } }

		/// <summary>
		/// Copies the current text into CommandParameter before OnNativeClick runs, so the command receives
		/// the text as committed.
		/// </summary>
		void OnChangeCommitted(object sender, EventArgs e)
		{
			CommandParameter = Text;
			OnNativeClick(sender, e);
		}
	}
}
