using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using C1.Util.Licensing;
using Microsoft.Win32;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Represents a control that enables the user to select a file.
	/// </summary>
	[StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
	[TemplatePart(Name = TextElementName, Type = typeof(C1TextBoxBase))]
	[TemplatePart(Name = BrowseElementName, Type = typeof(Button))]
	#region Template States

	[TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
	[TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
	[TemplateVisualState(GroupName = "CommonStates", Name = "Disabled")]
	[TemplateVisualState(GroupName = "FocusStates", Name = "Focused")]
	[TemplateVisualState(GroupName = "FocusStates", Name = "Unfocused")]
	[TemplateVisualState(GroupName = "ValidationStatesStates", Name = "Valid")]
	[TemplateVisualState(GroupName = "ValidationStatesStates", Name = "InvalidFocused")]
	[TemplateVisualState(GroupName = "ValidationStatesStates", Name = "InvalidUnfocused")]
	#endregion
	[LicenseProvider]
	public class C1FilePicker : Control, INotifyPropertyChanged
	{
		/// <summary>
		/// Name of the Text template part.
		/// </summary>
		internal const string TextElementName = "Text";

		/// <summary>
		/// Name of the Browse template part.
		/// </summary>
		internal const string BrowseElementName = "Browse";

		/// <summary>
		/// Created once in the constructor and reused, so it keeps the last accepted selection,
		/// Filter, FilterIndex and Multiselect between Browse calls. SafeFileName, SafeFileNames
		/// and OpenFile read from it whenever the SelectedFile/SelectedFiles properties were not
		/// set.
		/// </summary>
		private OpenFileDialog _fileDialog;
		/// <summary>
		/// Set only after the dialog is accepted, even when building FileInfo threw a
		/// SecurityException. Cleared only by ClearSelection.
		/// </summary>
		private bool _hasSelectedFiles;

        /// <summary>
        /// Occurs when the selected file changes.
        /// </summary>
		public event EventHandler SelectedFilesChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		internal C1TextBoxBase _elementText;
		internal Button _elementBrowse;

		private void SetCustomDefaultValues()
		{
			// Licensing runs before the dialog is created, as part of construction.
			LicenseHelper.License(typeof(C1FilePicker), this);
			this._fileDialog = new OpenFileDialog();
		}

		/// <summary>
		/// Called from applying template when the Text template part is found.
		/// </summary>
		private void InitializeTextPart()
		{
			this._elementText.KeyDown += this.ElementText_KeyDown;
			this.UpdateText();
		}

		/// <summary>
		/// Called from applying template when the Browse template part is found.
		/// </summary>
		private void InitializeBrowsePart()
		{
			this._elementBrowse.Click += this.ElementBrowse_Click;
		}

		/// <summary>
		/// Called after legacy version of the template is applied.
		/// </summary>
		private void OnAfterApplyTemplate()
		{
			// Making the box read-only means its text changes only through Browse, ClearSelection
			// and UpdateText.
			this._elementText.IsReadOnly = true;
		}

        /// <summary>
        /// Called when the <see cref="Multiselect"/> property is changed.
        /// </summary>
        /// <param name="oldValue">The old value of the <see cref="Multiselect"/> property.</param>
		private void OnMultiselectChanged(bool oldValue)
		{
			// Keeps the dialog in step for the next Browse. The text is rebuilt because the single
			// and multiple display formats differ.
			this._fileDialog.Multiselect = this.Multiselect;
			this.UpdateText();
		}

        /// <summary>
        /// Called when the <see cref="Filter"/> property is changed.
        /// </summary>
        /// <param name="oldValue">The old value of the <see cref="Filter"/> property.</param>
		private void OnFilterChanged(string oldValue)
		{
			// Copied to the dialog as is. The dialog only uses it on the next Browse.
			this._fileDialog.Filter = this.Filter;
		}

        /// <summary>
        /// Called when the <see cref="FilterIndex"/> property is changed.
        /// </summary>
        /// <param name="oldValue">The old value of the <see cref="FilterIndex"/> property.</param>
		private void OnFilterIndexChanged(int oldValue)
		{
			// OpenFileDialog numbers filters from one, so a value of 1 selects the first filter
			// pair in Filter.
			this._fileDialog.FilterIndex = this.FilterIndex;
		}

		private string GetTextValue()
		{
			// Reads the template's text box rather than TextProperty, so it needs an applied
			// template.
			return this._elementText.Text;
		}

        /// <summary>
        /// Raises the <see cref="SelectedFilesChanged"/> event.
        /// </summary>
		protected virtual void OnSelectedFilesChanged(EventArgs e)
		{
			if (this.SelectedFilesChanged != null)
			{
				this.SelectedFilesChanged(this, e);
			}
		}

		/// <summary>
		/// Opens the selected file.
		/// </summary>
		/// <returns>Returns the opened stream.</returns>
		public Stream OpenRead()
		{
			// A FileInfo is preferred when one was stored. Otherwise the dialog opens its own
			// current file, which covers multiselect and the SecurityException path.
			if (this.SelectedFile != null)
				return this.SelectedFile.OpenRead();
			return this._fileDialog.OpenFile();
		}

		/// <summary>
		/// Gets a string containing the file name and the file extension of the selected file without the path.
		/// </summary>
		public string SelectedFileName
		{
			get
			{
				// Falls back to the dialog's SafeFileName when no FileInfo is stored, so a name
				// can still appear after a SecurityException.
				return (this.SelectedFile != null
					? this.SelectedFile.Name
					: this._fileDialog.SafeFileName);
			}
		}

		private List<string> SelectedFileNames
		{
			get
			{
				var names = new List<string>();
				// Each name is wrapped in double quotes so names containing spaces stay
				// distinguishable once joined.
				foreach (var name in this._fileDialog.SafeFileNames)
				{
					names.Add("\"" + name + "\"");
				}
				return names;
			}
		}

		/// <summary>
		/// Returns a value indicating whether the user has selected at least one valid file.
		/// </summary>
		/// <remarks>
		/// This property is used to hide the watermark. 
		/// Note that a valid selection will be true even when a security exception ocurs.
		/// </remarks>
		public bool HasSelectedFiles
		{
			get { return this._hasSelectedFiles; }
		}

		/// <summary>
		/// Clears the selected file.
		/// </summary>
		public void ClearSelection()
		{
			this._hasSelectedFiles = false;
			this.SelectedFile = null;
			this.SelectedFiles = null;
			// Must come after the two property resets. Setting SelectedFile to null runs
			// UpdateText, which would refill the box from the dialog's remembered file name. This
			// line overwrites that text with an empty string.
			if (this._elementText != null)
				this._elementText.Text = string.Empty;

			// Raised once, after every piece of state has been reset.
			this.OnSelectedFilesChanged(new EventArgs());
		}

		private void Browse()
		{
			// ShowDialog returns a nullable bool, and Value reads it directly. Cancelling gives
			// false, which leaves the selection, text and flag untouched and raises no event.
			if (this._fileDialog.ShowDialog().Value)
			{
				// Placed before the try/catch so an accepted dialog counts as a selection whether
				// or not a SecurityException occurred, and listeners see the new value.
				this._hasSelectedFiles = true;

				try
				{
					if (this.Multiselect)
					{
						// Takes a snapshot with one FileInfo per returned path, in dialog order.
						// Assigning it runs OnSelectedFilesChanged, which updates the text and
						// raises HasSelectedFiles.
						this.SelectedFiles = new ReadOnlyCollection<FileInfo>(this._fileDialog.FileNames.Select(f => new FileInfo(f)).ToList());
					}
					else
					{
						// Assigning runs OnSelectedFileChanged, which refreshes the text and
						// raises PropertyChanged for HasSelectedFiles and SelectedFileName.
						this.SelectedFile = new FileInfo(this._fileDialog.FileName);
					}
				}
				catch (SecurityException)
				{
					// FileInfo construction failed, so neither property setter ran and their
					// change callbacks did not refresh the text. Refresh it here from the names
					// the dialog still holds.
					this.UpdateText();
				}

				this.OnSelectedFilesChanged(new EventArgs());
			}
		}

		private void ElementBrowse_Click(object sender, RoutedEventArgs e)
		{
			this.Browse();
		}

		private void ElementText_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete is the only key handled here. Every other key leaves the selection as it is.
			if (e.Key == Key.Delete)
			{
				this.ClearSelection();
			}
		}

		private void OnSelectedFileChanged(FileInfo oldValue)
		{
			this.UpdateText();
			this.RaisePropertyChanged("HasSelectedFiles");
			this.RaisePropertyChanged("SelectedFileName");
		}

		private void OnSelectedFilesChanged(IEnumerable<FileInfo> oldValue)
		{
			this.UpdateText();
			this.RaisePropertyChanged("HasSelectedFiles");
		}

		private void UpdateText()
		{
			// UpdateText can run before a template is applied, for example when Multiselect is set
			// in markup. In that case there is no box to write to yet.
			if (this._elementText != null)
			{
				if (this.Multiselect)
				{
					// Names are joined with single spaces. For example, a.txt and my file.txt
					// display as "a.txt" "my file.txt".
					this._elementText.Text = string.Join(" ", this.SelectedFileNames.ToArray());
				}
				else
				{
					this._elementText.Text = this.SelectedFileName;
				}
			}
		}

		#region NotifyPropertyChanged

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event with the supplied property.
		/// </summary>
		/// <param name="propertyName">The changed property.</param>
		protected void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion NotifyPropertyChanged

		#region Common State
		/// <summary>
		/// Change to the correct visual state for the Common states.
		/// </summary>
		/// <param name="useTransitions">
		/// True to use transitions when updating the visual state,
		/// otherwise false.
		/// </param>
		protected void ChangeVisualStateCommon(bool useTransitions)
		{
			// States are applied in sequence, and the last call made wins. A disabled control ends
			// in Disabled. An enabled control first goes to MouseOver and then drops to Normal
			// unless the pointer is over it or ForceMouseOver is set.
			if (!this.IsEnabled)
			{
				VisualStateHelper.GoToState(this, "Disabled", useTransitions);
			}

			if (this.IsEnabled)
			{
				VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
			}

			if (this.IsEnabled && !this.IsMouseOver && !this.ForceMouseOver)
			{
				VisualStateHelper.GoToState(this, "Normal", useTransitions);
			}
		}

		/// <summary>
		/// Change to the correct visual state for the Focus states.
		/// </summary>
		/// <param name="useTransitions">
		/// True to use transitions when updating the visual state,
		/// otherwise false.
		/// </param>
		protected void ChangeVisualStateFocus(bool useTransitions)
		{
			// Exactly one of the two focus states is applied on each call.
			if (!this.IsFocused)
			{
				VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
			}

			if (this.IsFocused)
			{
				VisualStateHelper.GoToState(this, "Focused", useTransitions);
			}
		}
		#endregion

		#region public TextAlignment TextAlignment
		/// <summary>
		/// Gets or sets the horizontal alignment of the text in the control.
		/// </summary>
		public TextAlignment TextAlignment
		{
			get
			{
				return (TextAlignment)GetValue(TextAlignmentProperty);
			}
			set
			{
				SetValue(TextAlignmentProperty, value);
			}
		}

		/// <summary>
		/// Identifies the <see cref="TextAlignment"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextAlignmentProperty =
			DependencyProperty.Register(
				"TextAlignment",
				typeof(TextAlignment),
				typeof(C1FilePicker),
				new PropertyMetadata(TextAlignment.Left));
		#endregion public TextAlignment TextAlignment

		#region internal string Text
		/// <summary>
		/// Gets the text value of the of the selected file.
		/// </summary>
		internal string Text
		{
			get
			{
				// The getter reflects the box content, while the setter writes only TextProperty.
				// The two can therefore differ.
				return this.GetTextValue();
			}

			set
			{
				SetValue(TextProperty, value);
			}
		}

		internal static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(
				"Text",
				typeof(string),
				typeof(C1FilePicker),
				null);

		#endregion Text property

		#region internal bool IsFocused

		/// <summary>
		/// Called when <see cref="UIElement.IsFocusedProperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			target.ChangeVisualStateFocus(true);
		}
		#endregion
		#region Watermark

		/// <summary>
		/// Identifies the <see cref="Watermark"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty WatermarkProperty =
			DependencyProperty.Register(
				"Watermark",
				typeof(object),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the watermark of the control.
		/// </summary>
		public object Watermark
		{
			get
			{
				return this.GetValue(C1FilePicker.WatermarkProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.WatermarkProperty, value);
			}
		}

		#endregion Watermark

		#region BrowseContent

		/// <summary>
		/// Identifies the <see cref="BrowseContent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BrowseContentProperty =
			DependencyProperty.Register(
				"BrowseContent",
				typeof(object),
				typeof(C1FilePicker),
				new PropertyMetadata("···"));

		/// <summary>
		/// Gets or sets the content of the Browse button.
		/// </summary>
		public object BrowseContent
		{
			get
			{
				return this.GetValue(BrowseContentProperty);
			}
			set
			{
				this.SetValue(BrowseContentProperty, value);
			}
		}

		#endregion BrowseContent

		#region public bool Multiselect
		/// <summary>
		/// Identifies the <see cref="Multiselect"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MultiselectProperty =
			DependencyProperty.Register(
				"Multiselect",
				typeof(bool),
				typeof(C1FilePicker),
				new PropertyMetadata(OnMultiselectPropertyChanged));

		/// <summary>
		/// Gets or sets a value indicating whether several files can be chosen in the Open dialog box.
		/// </summary>
		public bool Multiselect
		{
			get
			{
				return (bool)this.GetValue(MultiselectProperty);
			}
			set
			{
				this.SetValue(MultiselectProperty, value);
			}
		}

		/// <summary>
		/// Called when <see cref="MultiselectProperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnMultiselectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			// Multiselect is a bool property, so the old value is always a boxed bool and this
			// cast cannot meet null.
			bool oldValue = (bool)e.OldValue;
			target.OnMultiselectChanged(oldValue);
		}
		#endregion public bool Multiselect

		#region public string Filter
		/// <summary>
		/// Identifies the <see cref="Filter"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FilterProperty =
			DependencyProperty.Register(
				"Filter",
				typeof(string),
				typeof(C1FilePicker),
				new PropertyMetadata(OnFilterPropertyChanged));

		/// <summary>
		/// Gets or sets the filter string that determines the files shown in the Open dialog box.
		/// </summary>
		public string Filter
		{
			get
			{
				return (string)this.GetValue(C1FilePicker.FilterProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.FilterProperty, value);
			}
		}

		/// <summary>
		/// Called when <see cref="FilterProperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnFilterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			string oldValue = (string)e.OldValue;
			target.OnFilterChanged(oldValue);
		}
		#endregion public string Filter

		#region public int FilterIndex
		/// <summary>
		/// Identifies the <see cref="FilterIndex"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FilterIndexProperty =
			DependencyProperty.Register(
				"FilterIndex",
				typeof(int),
				typeof(C1FilePicker),
				new PropertyMetadata(OnFilterIndexPropertyChanged));

		/// <summary>
		/// Gets or sets the selected filter in the file dialog box.
		/// </summary>
		public int FilterIndex
		{
			get
			{
				return (int)this.GetValue(C1FilePicker.FilterIndexProperty);
			}
			set
			{
				this.SetValue(FilterIndexProperty, value);
			}
		}

		/// <summary>
		/// Called when <see cref="FilterIndexProperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnFilterIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			int oldValue = (int)e.OldValue;
			target.OnFilterIndexChanged(oldValue);
		}
		#endregion public int FilterIndex

		#region public FileInfo SelectedFile
		/// <summary>
		/// Identifies the <see cref="SelectedFile"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedDradeVoperty =
			DependencyProperty.Register(
				"SelectedFile",
				typeof(FileInfo),
				typeof(C1FilePicker),
				new PropertyMetadata(OnSelectedDradeVopertyChanged));

		/// <summary>
		/// Gets the selected file. If no file has been selected, null is returned.
		/// </summary>
		public FileInfo SelectedFile
		{
			get
			{
				return (FileInfo)this.GetValue(C1FilePicker.SelectedDradeVoperty);
			}
			set
			{
				this.SetValue(C1FilePicker.SelectedDradeVoperty, value);
			}
		}

		/// <summary>
		/// Called when <see cref="SelectedDradeVoperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnSelectedDradeVopertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			FileInfo oldValue = (FileInfo)e.OldValue;
			target.OnSelectedFileChanged(oldValue);
		}
		#endregion public FileInfo SelectedFile

		#region public IEnumerable<FileInfo> SelectedFiles
		/// <summary>
		/// Identifies the <see cref="SelectedFiles"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedFilesProperty =
			DependencyProperty.Register(
				"SelectedFiles",
				typeof(IEnumerable<FileInfo>),
				typeof(C1FilePicker),
				new PropertyMetadata(OnSelectedFilesPropertyChanged));

		/// <summary>
		/// Gets the selected files. If no file has been selected, null is returned.
		/// </summary>
		public IEnumerable<FileInfo> SelectedFiles
		{
			get
			{
				return (IEnumerable<FileInfo>)this.GetValue(C1FilePicker.SelectedFilesProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.SelectedFilesProperty, value);
			}
		}

		/// <summary>
		/// Called when <see cref="SelectedFilesProperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnSelectedFilesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			IEnumerable<FileInfo> oldValue = (IEnumerable<FileInfo>)e.OldValue;
			target.OnSelectedFilesChanged(oldValue);
		}
		#endregion public IEnumerable<FileInfo> SelectedFiles

		#region public CornerRadius CornerRadius
		/// <summary>
		/// Identifies the <see cref="CornerRadius"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register(
				"CornerRadius",
				typeof(CornerRadius),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the radius for the corners of the border.
		/// </summary>
		public CornerRadius CornerRadius
		{
			get
			{
				return (CornerRadius)this.GetValue(CornerRadiusProperty);
			}
			set
			{
				this.SetValue(CornerRadiusProperty, value);
			}
		}
		#endregion public CornerRadius CornerRadius


		#region public Visibility FocusCuesVisibility
		/// <summary>
		/// Identifies the <see cref="FocusCuesVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FocusCuesVisibilityProperty =
			DependencyProperty.Register(
				"FocusCuesVisibility",
				typeof(Visibility),
				typeof(C1FilePicker),
				new PropertyMetadata(Visibility.Visible));

		/// <summary>
		/// Gets or sets the visibility of the focus cues.
		/// </summary>
		public Visibility FocusCuesVisibility
		{
			get
			{
				return (Visibility)this.GetValue(FocusCuesVisibilityProperty);
			}
			set
			{
				this.SetValue(FocusCuesVisibilityProperty, value);
			}
		}
		#endregion public Visibility FocusCuesVisibility

		#region public Visibility DisabledCuesVisibility
		/// <summary>
		/// Identifies the <see cref="DisabledCuesVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DisabledCuesVisibilityProperty =
			DependencyProperty.Register(
				"DisabledCuesVisibility",
				typeof(Visibility),
				typeof(C1FilePicker),
				new PropertyMetadata(Visibility.Visible));

		/// <summary>
		/// Gets or sets the visibility of the disabled cues.
		/// </summary>
		public Visibility DisabledCuesVisibility
		{
			get
			{
				return (Visibility)this.GetValue(DisabledCuesVisibilityProperty);
			}
			set
			{
				this.SetValue(DisabledCuesVisibilityProperty, value);
			}
		}
		#endregion public Visibility DisabledCuesVisibility

		#region public event PropertyChangedEventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged
		/// <summary>
		/// Gates IsMouseOverChanged. It starts true.
		/// </summary>
		private bool _throwIsMouseOverChanged = true;
		/// <summary>
		/// Occurs when the <see cref="UIElement.IsMouseOver"/> value is changed.
		/// </summary>
		public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

		/// <summary>
		/// Called when <see cref="UIElement.IsMouseOverProperty"/> is changed.
		/// </summary>
		/// <param name="d"><see cref="C1FilePicker"/> on which
		/// the property has been changed.</param>
		/// <param name="e">Event data that represents property changes.</param>
		private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			// The event is raised only when handlers exist and the gate field is true. The visual
			// state is updated in either case.
			if (target.IsMouseOverChanged != null && target._throwIsMouseOverChanged)
			{
				target.IsMouseOverChanged(
					target, 
					new PropertyChangedEventArgs<bool>() 
					{ 
						OldValue = (bool)e.OldValue,
						NewValue = (bool)e.NewValue
					});
			}
			// Runs even when no handler is attached, so hover always updates the common state.
			target.ChangeVisualStateCommon(true);
		}
		#endregion

		#region internal bool ForceMouseOver
		internal bool ForceMouseOver
		{
			get
			{
				return (bool)GetValue(ForceMouseOverProperty);
			}
			set
			{
				SetValue(ForceMouseOverProperty, value);
			}
		}
		internal static readonly DependencyProperty ForceMouseOverProperty = DependencyProperty.Register(
			"ForceMouseOver",
			typeof(bool),
			typeof(C1FilePicker),
			new PropertyMetadata(OnForceMouseOverPropertyChanged));

		private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var target = d as C1FilePicker;
			Debug.Assert(target != null);
			// Forcing MouseOver on keeps the MouseOver state while the pointer is away. Clearing
			// it lets the state fall back to Normal.
			target.ChangeVisualStateCommon(true);
		}
		#endregion internal bool ForceMouseOver

		#region public Style ValidationDecoratorStyle
		/// <summary>
		/// Identifies the <see cref="ValidationDecoratorStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValidationDecoratorStyleProperty =
			DependencyProperty.Register(
				"ValidationDecoratorStyle",
				typeof(Style),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the Style for the C1ValidationDecorator.
		/// </summary>
		public Style ValidationDecoratorStyle
		{
			get
			{
				return (Style)this.GetValue(C1FilePicker.ValidationDecoratorStyleProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.ValidationDecoratorStyleProperty, value);
			}
		}
		#endregion public Style ValidationDecoratorStyle

		#region public Brush MouseOverBrush
		/// <summary>
		/// Identifies the <see cref="MouseOverBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MouseOverBrushProperty =
			DependencyProperty.Register(
				"MouseOverBrush",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the Brush to use for the mouse-over indication.
		/// </summary>
		public Brush MouseOverBrush
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.MouseOverBrushProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.MouseOverBrushProperty, value);
			}
		}
		#endregion public Brush MouseOverBrush

		#region public Brush SelectionBackground
		/// <summary>
		/// Identifies the <see cref="SelectionBackground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectionBackgroundProperty =
			DependencyProperty.Register(
				"SelectionBackground",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the background of selected text.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Brush SelectionBackground
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.SelectionBackgroundProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.SelectionBackgroundProperty, value);
			}
		}
		#endregion public Brush SelectionBackground

		#region public Brush SelectionForeground
		/// <summary>
		/// Identifies the <see cref="SelectionForeground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectionForegroundProperty =
			DependencyProperty.Register(
				"SelectionForeground",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the foreground of selected text.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Brush SelectionForeground
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.SelectionForegroundProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.SelectionForegroundProperty, value);
			}
		}
		#endregion public Brush SelectionForeground

		#region public Brush PressedBrush
		/// <summary>
		/// Identifies the <see cref="PressedBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PressedBrushProperty =
			DependencyProperty.Register(
				"PressedBrush",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the Brush to use for the pressed indication.
		/// </summary>
		public Brush PressedBrush
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.PressedBrushProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.PressedBrushProperty, value);
			}
		}
		#endregion public Brush PressedBrush

		#region public Brush FocusBrush
		/// <summary>
		/// Identifies the <see cref="FocusBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FocusBrushProperty =
			DependencyProperty.Register(
				"FocusBrush",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the Brush to use for the focus indication.
		/// </summary>
		public Brush FocusBrush
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.FocusBrushProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.FocusBrushProperty, value);
			}
		}
		#endregion public Brush FocusBrush

		#region public Brush ButtonBackground
		/// <summary>
		/// Identifies the <see cref="ButtonBackground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ButtonBackgroundProperty =
			DependencyProperty.Register(
				"ButtonBackground",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the Brush to use for button background.
		/// </summary>
		public Brush ButtonBackground
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.ButtonBackgroundProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.ButtonBackgroundProperty, value);
			}
		}
		#endregion public Brush ButtonBackground

		#region public Brush ButtonForeground
		/// <summary>
		/// Identifies the <see cref="ButtonForeground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ButtonForegroundProperty =
			DependencyProperty.Register(
				"ButtonForeground",
				typeof(Brush),
				typeof(C1FilePicker),
				null);

		/// <summary>
		/// Gets or sets the Brush to use for button foreground.
		/// </summary>
		public Brush ButtonForeground
		{
			get
			{
				return (Brush)this.GetValue(C1FilePicker.ButtonForegroundProperty);
			}
			set
			{
				this.SetValue(C1FilePicker.ButtonForegroundProperty, value);
			}
		}
		#endregion public Brush ButtonForeground

		/// <summary>
		/// Initializes a new instance of the <see cref="C1FilePicker"/> class.
		/// </summary>
		public C1FilePicker()
		{
			// The control starts with no selection, so HasSelectedFiles reads false until a dialog
			// is accepted.
			this._hasSelectedFiles = false;

			// Required to initialize shared state.
			this.DefaultStyleKey = typeof(C1FilePicker);

			// Required to initialize common visual state,
			// guaranteed after the first layout pass.
			this.Loaded += (param0, param1) =>
				{
					// Runs without transitions so the first display shows the final state
					// immediately instead of animating into it.
					this.ChangeVisualStateCommon(false);
					this.ChangeVisualStateFocus(false);
				};

			// Required to change visual states when dealing 
			// with animations and transitions.
			this.IsEnabledChanged += (s, a) =>
			this.ChangeVisualStateCommon(true);

			// Required to initialize variant and customized default values.
			SetCustomDefaultValues();
		}

		/// <summary>
		/// Builds the visual tree for the C1FilePicker control when a new template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Both template lookups append their problems to this one string, and the result is
			// checked once after both parts have been tried.
			string errors = string.Empty;

			base.OnApplyTemplate();

			// Handle the required text template part.
			this._elementText = this.GetTemplateChild<C1TextBoxBase>(TextElementName, true, ref errors);
			if (this._elementText != null)
				this.InitializeTextPart();

			// Handle the required browse template part.
			this._elementBrowse = this.GetTemplateChild<Button>(BrowseElementName, true, ref errors);
			if (this._elementBrowse != null)
				this.InitializeBrowsePart();

			// Extra validation for applying the template.
			if (!string.IsNullOrEmpty(errors))
			{
				// White box for design mode.
				if (this.Template == null)
					return;
				// A broken template throws only at run time. In design mode the control is left
				// partly initialised instead.
				if (!PlatformIndependent.IsInDesignMode(this))
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,"Template cannot be applied to C1FilePicker.\nDetails: {0}", errors));
			}
			else
			{
				// Initialize to the appropriate visual state.
				this.ChangeVisualStateCommon(false);
				// Visual states and read-only mode are applied only when both parts were found,
				// because OnAfterApplyTemplate uses the text part.
				this.ChangeVisualStateFocus(false);

				// Called anytime legacy template is applied.
				this.OnAfterApplyTemplate();
			}
		}
		/// <summary>
		/// Verifies a named template child against type T and its required flag, adding any problem
		/// to errors. Returns null when the child is missing or of the wrong type.
		/// </summary>
		private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
		{
			DependencyObject child = base.GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
			return child as T;
		}
		/// <summary>
		/// Works like GetTemplateChild, but for an entry in root's resource dictionary.
		/// </summary>
		private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
		{
			object resource = root.Resources[resourceName];
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
			return resource as T;
		}
		private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
		{
			return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
		}

		/// <summary>
		/// Responds to change in property value.
		/// </summary>
		/// <param name="e">Event arguments containing the changed value.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// The base implementation runs first so the new IsFocused or IsMouseOver value is
			// already in effect when visual states are recomputed.
			base.OnPropertyChanged(e);

			// Update visual state required IsFocused change.
			if (e.Property == UIElement.IsFocusedProperty)
				OnIsFocusedPropertyChanged(this, e);
			// Update visual state required for IsMouseOver changes.
			else if (e.Property == UIElement.IsMouseOverProperty)
				OnIsMouseOverPropertyChanged(this, e);
		}
	}
}
