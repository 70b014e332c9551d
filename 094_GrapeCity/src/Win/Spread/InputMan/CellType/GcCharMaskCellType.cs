using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Win.Spread.InputMan.CellType.FormatHelper;
using Appearance = FarPoint.Win.Spread.Appearance;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Represents the functionality to display a text box that has individual boundaries.
	/// </summary>
	[Serializable]
	public class GcCharMaskCellType : InputManCellTypeBase, IFormatter2, IDeserializationCallback
	{
		// Fields
		private bool _shouldSerializeCharBoxes;
		[ThreadStatic]
		static GcCharMaskPaintHelperPool _gcCharMaskPaintHelperPool;

		private CrLfMode _acceptsCrLf;
		private bool _showRecommendedValue;

		private AllowSpace _allowSpace = AllowSpace.Both;
		private bool _autoConvert = true;
		private CharBoxInfoCollection _charBoxes;
		private CharMaskInputDirection _inputDirection;

		private string _recommendedValue = string.Empty;
		private int _charBoxSpacing = -1;
		private string _formatString = string.Empty;
		private char _passwordChar;
		private bool _useSystemPasswordChar;
		private EditorBaseFocusCursorPosition _focusPosition;
		private ClipContent _clipContent;
		private const int _saveVersion = 0;
		private List<CharBoxInfo> _serializedBoxes;

		#region Constractor

		/// <summary>
		/// Initializes a new instance of the GcCharMaskCellType class.
		/// </summary>
		public GcCharMaskCellType()
		{
			// The constructor builds the boxes from GetDefaultCharMaskBoxes, which is virtual, so
			// a subclass override runs before the subclass constructor has run.
			if (_charBoxes == null)
			{
				_charBoxes = new CharBoxInfoCollection();
				CharBoxInfo[] charBoxInfoArray = GetDefaultCharMaskBoxes();
				if (charBoxInfoArray != null)
				{
					_charBoxes.AddRange(charBoxInfoArray);
				}
				this._charBoxes.FieldPropertyChanged += new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
				_charBoxes.CollectionChanged += new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
			}
		}
		/// <summary>
		/// Any edit to a box property marks the boxes to be written out, even if the value is set
		/// back to its default later.
		/// </summary>
		private void _charBoxes_FieldPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_shouldSerializeCharBoxes = true;
		}

		/// <summary>
		/// Initializes a new instance of the GcCharMaskCellType class from serialized data.
		/// </summary>
		/// <param name="info">A <see cref="SerializationInfo"/> that holds the serialized object data.</param>
		/// <param name="context">A <see cref="StreamingContext"/> that contains the source and destination of the serialized stream.</param>
		protected GcCharMaskCellType(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			int saveVersion = info.GetInt32("GcCharMaskCellType_saveVersion");
			_acceptsCrLf = (CrLfMode)info.GetValue("_acceptsCrLf", typeof(CrLfMode));
			_allowSpace = (AllowSpace)info.GetValue("_allowSpace", typeof(AllowSpace));
			_autoConvert = (bool)info.GetValue("_autoConvert", typeof(bool));
			_serializedBoxes = (List<CharBoxInfo>)info.GetValue("_charBoxes", typeof(List<CharBoxInfo>));
			_charBoxSpacing = (int)info.GetValue("_charBoxSpacing", typeof(int));
			_clipContent = (ClipContent)info.GetValue("_clipContent", typeof(ClipContent));
			_focusPosition = (EditorBaseFocusCursorPosition)info.GetValue("_focusPosition", typeof(EditorBaseFocusCursorPosition));
			_formatString = (string)info.GetValue("_formatString", typeof(string));
			_inputDirection = (CharMaskInputDirection)info.GetValue("_inputDirection", typeof(CharMaskInputDirection));
			_passwordChar = (char)info.GetValue("_passwordChar", typeof(char));
			_recommendedValue = (string)info.GetValue("_recommendedValue", typeof(string));
			_showRecommendedValue = (bool)info.GetValue("_showRecommendedValue", typeof(bool));
			_useSystemPasswordChar = (bool)info.GetValue("_useSystemPasswordChar", typeof(bool));
		}
		#endregion

		/// <summary>
		/// Binary deserialization leaves the boxes in _serializedBoxes; they are moved into the
		/// live collection here, once the object graph is complete. The handlers are taken off
		/// before Clear and put back after AddRange, so the reload itself does not mark the boxes
		/// as changed or trim the recommended value.
		/// </summary>
		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
		{
			if (_serializedBoxes != null)
			{
				if (_charBoxes != null)
				{
					_charBoxes.FieldPropertyChanged -= new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
					_charBoxes.CollectionChanged -= new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
					_charBoxes.Clear();
				}
				else
				{
					_charBoxes = new CharBoxInfoCollection();
				}
				_charBoxes.AddRange(_serializedBoxes.ToArray());
				_charBoxes.FieldPropertyChanged += new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
				_charBoxes.CollectionChanged += new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
			}
			// The list is always released, so a second callback cannot add the same boxes again.
			_serializedBoxes = null;
		}

		// Methods for Property

		/// <summary>
		/// This property is not used.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool BaseClearCollection
		{
			get
			{
				return true;
			}
			set
			{
				CharBoxes.Clear();
				ShortcutKeys.Clear();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this cell should be the custom drawn by the Label control.
		/// </summary>
		[DefaultValue(false), CellTypeSRDescription("InputManCellTypeBase.PaintByControl")]
		public bool PaintByControl
		{
			get { return base.PaintByControlInternal; }
			set { base.PaintByControlInternal = value; }
		}



		/// <summary>
		/// Shows the sub editor of the cell.
		/// </summary>
		public override void ShowSubEditor()
		{
			base.ShowSubEditor();
		}


		/// <summary>
		/// Gets or sets the position of the focus cursor.
		/// </summary>
		[DefaultValue(EditorBaseFocusCursorPosition.Inherit), CellTypeSRDescription("InputManCellTypeBase.FocusPosition")]
		public EditorBaseFocusCursorPosition FocusPosition
		{
			get { return _focusPosition; }
			set { _focusPosition = value; }
		}

		/// <summary>
		///     Formats the value for Excel file export.  setting null will be disabled this feature.
		/// </summary>
		/// <returns>The custom format settings for Excel file export.</returns>
		public override string ExcelExportFormat
		{
			get { return base.ExcelExportFormat; }
			set
			{
				// The single-letter formats in the blacklist are refused with an exception; null
				// or empty clears the export format.
				if (!string.IsNullOrEmpty(value))
				{
					if (ExcelExportFormatBlacklist.Contains(value))
						throw new ArgumentOutOfRangeException("ExcelExportFormat");
				}
				base.ExcelExportFormat = value;
			}
		}

		/// <summary>
		///     Gets ExcelExportFormatBlacklist.
		/// </summary>
		[ThreadStatic]
		private static List<string> _excelExportFormatBlacklist = null;
		private static List<string> ExcelExportFormatBlacklist
		{
			get
			{
				// The blacklist is thread-static and built lazily, so each thread makes its own
				// copy on first use.
				if (_excelExportFormatBlacklist == null)
				{
					_excelExportFormatBlacklist = new List<string>();

					_excelExportFormatBlacklist.Add("E");
					_excelExportFormatBlacklist.Add("N");
					_excelExportFormatBlacklist.Add("n");
				}
				return _excelExportFormatBlacklist;
			}
		}

		// Properties for bool

		/// <summary>
		/// Gets or sets whether to automatically format the input value as the user enters the value.
		/// </summary>
		[SRCategory("Category.Behavior")]
		[DefaultValue(true)]
		[SRDescription("GcCharMask.AutoConvert")]
		public bool AutoConvert
		{
			get { return _autoConvert; }
			set { _autoConvert = value; }
		}


		/// <summary>
		/// Gets a collection that contains the CharBox objects that specify the settings associated with the character in each position of the cell.
		/// <para lang="ja">セルの各位置における文字に関連づけられた設定条件を指示するCharBoxオブジェクトを保持するコレクションを取得します。</para>
		/// </summary>
		[SRCategory("Category.Data"), SRDescription("GcCharMask.CharBoxes")]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CharBoxInfoCollection CharBoxes
		{
			get { return _charBoxes; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Charboxes");
				}
				// The handlers come off the old collection before it is replaced, so edits to a
				// dropped collection can no longer reach this cell type.
				_charBoxes.CollectionChanged -= new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
				_charBoxes.FieldPropertyChanged -= new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
				_charBoxes = value;
				_charBoxes.FieldPropertyChanged += new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
				_charBoxes.CollectionChanged += new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
				// A Refresh is raised by hand because swapping the whole collection raises no
				// change event of its own, and the recommended value must be cut again for the new
				// boxes.
				_charBoxes_CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}
		}

		void _charBoxes_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			//update RecommendedValue;
			this.RecommendedValue = this.RecommendedValue;
		}


		/// <summary>
		/// Gets or sets the distance between each letter within a mask.
		/// </summary>
		[SRCategory("Category.Appearance")]
		[DefaultValue(-1), SRDescription("GcCharMask.CharBoxSpacing")]
		public int CharBoxSpacing
		{
			get { return _charBoxSpacing; }
			set { _charBoxSpacing = value; }
		}

		/// <summary>
		/// Gets or sets whether the separator is copied to the clipboard when copying to the clipboard.
		/// </summary>
		[SRCategory("Category.Behavior")]
		[DefaultValue(ClipContent.IncludeLiterals)]
		[SRDescription("GcCharMask.ClipContent")]
		public ClipContent ClipContent
		{
			get { return _clipContent; }
			set
			{
				if (!Enum.IsDefined(typeof(ClipContent), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(ClipContent));
				}
				_clipContent = value;
			}
		}

		/// <summary>
		/// Gets or sets the format of the string.
		/// </summary>
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.CharMaskFormatTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
		[SRCategory("Category.Format")]
		[SRDescription("GcCharMask.Format")]
		public string FormatString
		{
			get { return _formatString; }
			set
			{
				if (value== null)
				{
					value = "";
				}
				FormatHelper.FormatHelper.ValidateFormat(value);
				if (value != null)
				{
					if (value.IndexOf('Ｔ') != -1 ||
						value.IndexOf('Ｖ') != -1)
					{
						throw new ArgumentException(SR.GetString("Exception.TextFilter.Format.Invalid"));
					}
				}
				_formatString = value;

				//update RecommendedValue;
				this.RecommendedValue = this.RecommendedValue;

			}
		}

		internal bool ShouldSerializeFormatString()
		{
			if (!string.IsNullOrEmpty(_formatString))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// CharBoxes are written to XML if a box property was edited and the collection is not
		/// empty; otherwise only if the count or the box types differ from the defaults, or the
		/// collection reports its own change. If a property was edited but the collection is empty,
		/// nothing is written.
		/// </summary>
		internal bool ShouldSerializeCharBoxesInternal()
		{
			// charBoxesのshouldSerializeCharBoxesの結果
			if (_shouldSerializeCharBoxes && _charBoxes.Count > 0)
			{
				return true;
			}
			// クラス型からインスタンスが生成されているかの結果
			else if (!_shouldSerializeCharBoxes)
			{
				if (CheckChangeTypeDefaultCharboxes())
				{
					return true;
				}
				else
				{
					return _charBoxes.ShouldSerializeSelf();
				}
			}
			return false;
		}
		/// <summary>
		/// Compares only the count and the runtime type of each box against a new default set, not
		/// their property values.
		/// </summary>
		private bool CheckChangeTypeDefaultCharboxes()
		{
			CharBoxInfo[] defaultBoxes = GetDefaultCharMaskBoxes();
			CharBoxInfoCollection defaultCharBoxes = new CharBoxInfoCollection(defaultBoxes);
			if (_charBoxes.Count != defaultBoxes.Length)
			{
				return true;
			}
			for (int i = 0; i < _charBoxes.Count; i++)
			{
				if (_charBoxes[i].GetType() != defaultCharBoxes[i].GetType())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the direction of data input.
		/// </summary>
		[SRCategory("Category.Behavior")]
		[DefaultValue(CharMaskInputDirection.LeftToRight)]
		[SRDescription("GcCharMask.InputDirection")]
		public CharMaskInputDirection InputDirection
		{
			get { return _inputDirection; }
			set
			{
				if (!Enum.IsDefined(typeof(CharMaskInputDirection), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CharMaskInputDirection));
				}
				_inputDirection = value;
			}
		}

		/// <summary>
		/// Gets or sets the character to display instead of the actual entry value.
		/// </summary>
		[DefaultValue('\0')]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcCharMask.PasswordChar")]
		public char PasswordChar
		{
			get
			{
				// When UseSystemPasswordChar is on, the getter returns the system character, but
				// _passwordChar keeps the value that was set and is the one serialized.
				if (this.UseSystemPasswordChar)
				{
					return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemPasswordChar;
				}
				return _passwordChar;
			}
			set { _passwordChar = value; }
		}
		/// <summary>
		/// Gets or sets the value that is displayed as a recommendation.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcCharMask.RecommendedValue")]
		public string RecommendedValue
		{
			get { return _recommendedValue; }
			set { _recommendedValue = this.GetRecommendedTextSegment(value); }
		}
		
		
		
		/// <summary>
		/// Gets or sets whether a carriage return or a line feed code can be input.
		/// </summary>
		[DefaultValue(CrLfMode.NoControl)]
		[SRCategory("Category.Behavior")]
		[SRDescription("EditBase.AcceptsCrLf")]
		public CrLfMode AcceptsCrLf
		{
			get { return _acceptsCrLf; }
			set { _acceptsCrLf = value; }
		}

		/// <summary>
		/// Gets or sets whether a space can be input.
		/// </summary>
		[DefaultValue(AllowSpace.Both)]
		[SRCategory("Category.Format")]
		[SRDescription("GcCharMask.AllowSpace")]
		public AllowSpace AllowSpace
		{
			get { return _allowSpace; }
			set
			{
				if (!(Enum.IsDefined(typeof(AllowSpace), value)))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSpace));
				}
				_allowSpace = value;

				//update RecommendedValue;
				this.RecommendedValue = this.RecommendedValue;

			}
		}

		/// <summary>
		/// Gets or sets whether to display the recommended value.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcCharMask.ShowRecommendedValue")]
		public bool ShowRecommendedValue
		{
			get { return _showRecommendedValue; }
			set { _showRecommendedValue = value; }

		}

		/// <summary>
		/// Gets or sets whether to use the system password character for the password string display character instead of the <see cref="PasswordChar"/>.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcCharMask.UseSystemPassword")]
		public bool UseSystemPasswordChar
		{
			get
			{
				return _useSystemPasswordChar;
			}
			set
			{
				_useSystemPasswordChar = value;
			}
		}

		/// <summary>
		/// Gets the editor control that displays the cell.
		/// </summary>
		/// <param name="appearance">A <see cref="Appearance"/> that indicates the appearance of the Cell.</param>
		/// <param name="zoomFactor">The display zoom ratio.</param>
		/// <returns>A <see cref="GcCharMaskEditingControl"/> that is used to edit the data in the cell.</returns>
		public override Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
			editBox = new GcCharMaskEditingControl();
			InitializeEditorControl(editBox, appearance, zoomFactor);
			return editBox;
		}

		/// <summary>
		/// Gets the actual data that is displayed in the editing control.
		/// </summary>
		/// <returns>The actual data entered in the editing control.</returns>
		public override object GetEditorValue()
		{
			// An empty editor value comes back as null, not "", so a cleared cell holds no value.
			if (editBox != null && !editBox.IsDisposed)
			{
				string value = (editBox as GcCharMask).Value;
				if (!String.IsNullOrEmpty(value))
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the actual data that is displayed in the editing control.
		/// </summary>
		/// <param name="value">The actual data to enter in the editing control.</param>
		public override void SetEditorValue(object value)
		{
			if (editBox != null && !editBox.IsDisposed)
			{
 				if (IsValid(value))
				{
                    (editBox as GcCharMask).Value = value == null ? null : value.ToString();
					// Setting null is flagged as a change, so clearing the value is committed when
					// editing ends.
					if (value == null)
					{
						editBox.Modified = true;
					}
				}
			}
		}

		/// <summary>
		/// Determines whether an editing control can be reused.
		/// </summary>
		/// <param name="control">The control to check.</param>
		/// <returns>True if the editing control can be reused; otherwise, false.</returns>
		public override bool IsReusable(Control control)
		{
			return control is GcCharMask;
		}


		/// <summary>
		/// Initializes the in-place editing control with the current style attributes for the cell.
		/// </summary>
		/// <param name="control">The control to initialize.</param>
		/// <param name="appearance">A <see cref="Appearance"/> that indicates the appearance of the Cell.</param>
		/// <param name="zoomFactor">The display zoom ratio.</param>
		public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
		{
			GcCharMaskEditingControl gcCharMaskEditingControl = control as GcCharMaskEditingControl;
			if (gcCharMaskEditingControl == null)
			{
				return;
			}
			gcCharMaskEditingControl.AcceptsArrowKeys = this.AcceptsArrowKeys;
			gcCharMaskEditingControl.AcceptsCrLf = _acceptsCrLf;
			gcCharMaskEditingControl.AllowSpace = _allowSpace;
			gcCharMaskEditingControl.AutoConvert = _autoConvert;
			this.CharBoxes.InitializeEditingControl(gcCharMaskEditingControl.CharBoxes);
			gcCharMaskEditingControl.CharBoxSpacing = _charBoxSpacing;
			gcCharMaskEditingControl.ClipContent = _clipContent;
			gcCharMaskEditingControl.FocusPosition = _focusPosition;
			gcCharMaskEditingControl.Format = _formatString;
			gcCharMaskEditingControl.InputDirection = _inputDirection;
			gcCharMaskEditingControl.PasswordChar = _passwordChar;
			gcCharMaskEditingControl.ShowRecommendedValue = _showRecommendedValue;
			// The recommended value is set after the boxes, format, space rule and
			// ShowRecommendedValue, because the control may trim or check it against those
			// settings; moving this line earlier can change what it keeps.
			gcCharMaskEditingControl.RecommendedValue = _recommendedValue;	// 変更する順番に注意
			gcCharMaskEditingControl.UseSystemPasswordChar = _useSystemPasswordChar;
			base.InitializeEditorControl(control, appearance, zoomFactor);
		}

		/// <summary>
		/// Gets a map that contains the default shortcut keys and their actions for the editor control. 
		/// </summary>
		/// <returns>A map that contains the default shortcut keys and their actions.</returns>
		protected override Dictionary<Keys, string> GetDefaultShortcuts()
		{
			Dictionary<Keys, string> shortcuts = new Dictionary<Keys, string>();

			shortcuts.Add(Keys.F2, "ShortcutClear");
			shortcuts.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");

			return shortcuts;
		}

		internal override Type EditType
		{
			get { return typeof(GcCharMaskEditingControl); }
		}

		/// <summary>
		/// Starts an edit session with the editing control.
		/// </summary>
		/// <param name="e"> An <see cref="EventArgs"/> that indicates the event arguments of the enabled event.</param>
		/// <param name="selectAll">true if the cell should select all its content when edit mode is enabled; otherwise, false.</param>
		/// <param name="autoClipboard">true if the cell can access and update the system clipboard directly; otherwise, false.</param>
		public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
		{
			GcCharMaskEditingControl gcCharMaskEditingControl = editBox as GcCharMaskEditingControl;
			if (gcCharMaskEditingControl == null)
			{
				return;
			}
			gcCharMaskEditingControl.AllowClipboard = autoClipboard;

			// Inherit means the grid decides: SelectAll when the grid asks to select all,
			// otherwise the caret goes where the mouse was clicked.
			if (this.FocusPosition == EditorBaseFocusCursorPosition.Inherit)
			{
				if (selectAll)
				{
					gcCharMaskEditingControl.FocusPosition = EditorBaseFocusCursorPosition.SelectAll;
				}
				else
				{
					gcCharMaskEditingControl.FocusPosition = EditorBaseFocusCursorPosition.MouseLocation;
				}
			}
			else
			{
				gcCharMaskEditingControl.FocusPosition = this.FocusPosition;
			}

			base.StartEditing(e, selectAll, autoClipboard);
		}

		/// <summary>
		/// Stops the editing session.
		/// </summary>
		public override bool StopEditing()
		{
			return base.StopEditing();
		}

		/// <summary>
		/// Converts data values into valid display string based on the specified value type, value, member data, and the style of the row or column containing the cell being formatted.
		/// </summary>
		/// <param name="obj">An object that contains the data.</param>
		/// <returns>
		/// The string that is formatted to valid display string.
		/// </returns>
		public override string Format(object obj)
		{
			return GetDisplayText(obj);
		}

		/// <summary>
		/// Converts text into a value.
		/// </summary>
		/// <param name="s">The string of the display text that is to be computed.</param>
		/// <returns>The string that is converted from the text.</returns>
		public override object Parse(string s)
		{
			// Text that fails IsValid, or that makes the helper throw when set as Text, parses to
			// null, never to an exception.
			if (!IsValid(s))
			{
				return null;
			}
			GcCharMask editbase = GetGcPaintHelper() as GcCharMask;
			InitialPropertyForPaint(editbase, null, null, 1.0f, true);
			try
			{
				editbase.Text = s;
			}
			catch (Exception)
			{
				return null;
			}
			return editbase.Value;
		}

		/// <summary>
		/// Gets the formatted value.
		/// </summary>
		/// <param name="obj">The cell value.</param>
		/// <returns>The formatted cell value.</returns>
		public string FormatToClipboard(object obj)
		{
			GcCharMask editbase = GetGcPaintHelper() as GcCharMask;
			string text = (obj == null ? "" : obj.ToString());
			if (!IsValid(text))
			{
				text = null;
			}
			InitialPropertyForPaint(editbase, text, null, 1.0f, true);

			// IncludeLiterals copies the whole display text. Otherwise only the input boxes' text
			// is copied, and with no boxes the whole text is returned.
			if (this.ClipContent == ClipContent.IncludeLiterals)
			{
				return editbase.Text;
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				if (editbase.CharBoxes.Count == 0)
					return editbase.Text;
				for (int i = 0; i < editbase.CharBoxes.Count; i++)
				{
					CharBox cb = editbase.CharBoxes[i];
					if (!(cb is LiteralBox))
					{
						sb.Append(cb.DisplayText);
					}
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// When the value is masked with a password character, ShouldExportFormattedValue and
		/// ContainsPassword both return true.
		/// </summary>
		bool IFormatter2.ShouldExportFormattedValue
		{
			get { return this.UseSystemPasswordChar || PasswordChar != '\0'; }
		}

		bool IFormatter2.ContainsPassword
		{
			get { return this.UseSystemPasswordChar || PasswordChar != '\0'; }
		}


		/// <summary>
		/// The helpers come from a thread-static pool, so each UI thread keeps its own set.
		/// </summary>
		internal override EditBase GetGcPaintHelper()
		{
			return GcCharMaskPaintHelperPool.GetPaintHelper(this);
		}

		static GcCharMaskPaintHelperPool GcCharMaskPaintHelperPool
		{
			get
			{
				if (_gcCharMaskPaintHelperPool == null)
				{
					_gcCharMaskPaintHelperPool = new GcCharMaskPaintHelperPool();
				}
				return _gcCharMaskPaintHelperPool;
			}
		}

		/// <summary>
		/// The boxes are copied before the format and the other settings, then the value is set
		/// last, so it is parsed under this cell type's settings and not under the ones the pooled
		/// helper last had.
		/// </summary>
		internal override void InitialPropertyForPaint(EditBase paintHelper, object value, Appearance appearance, float zoomFactor, bool forText)
		{
			GcCharMask editbase = paintHelper as GcCharMask;
			if (editbase == null)
			{
				return;
			}
			base.InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, forText);
			CharBoxes.InitializePaintHelper(editbase.CharBoxes, forText, appearance == null ? false : appearance.IsGrayscale);
			editbase.AutoConvert = _autoConvert;
			editbase.AllowSpace = _allowSpace;
			editbase.Format = _formatString;
			editbase.CharBoxSpacing = _charBoxSpacing;
			editbase.PasswordChar = _passwordChar;
			editbase.UseSystemPasswordChar = _useSystemPasswordChar;
			editbase.InputDirection = _inputDirection;

			if (value != null)
			{
				(editbase.TextEditor as GrapeCity.Win.Views.CharMaskEditor).Value = value.ToString();
			}
			else
			{
				(editbase.TextEditor as GrapeCity.Win.Views.CharMaskEditor).Value = null;
			}
		}

		/// <summary>
		/// Gets a representation of the object appropriate for display.
		/// </summary>
		/// <param name="value"> The object to represent for display.</param>
		/// <returns>The text that is displayed for the value.</returns>
		public override string GetDisplayText(object value)
		{
			if (value == null)
			{
				return "";
			}
			if (!IsValid(value))
			{
				return "";
			}
			GcCharMask editbase = GetGcPaintHelper() as GcCharMask;
			InitialPropertyForPaint(editbase, value, null, 1.0f, true);
			return editbase.Text;
		}

		/// <summary>
		/// The string worked out here does not affect the result; the base method decides the
		/// colour.
		/// </summary>
		internal override Color GetPaintForeground(object value, Color foreColor, bool isGrayScale)
		{
			string str;
			if ((((value == null) || (value == DBNull.Value)) || ((value is string) && (((string)value).Length == 0))))
			{
				str = null;
			}
			else
			{
				try
				{
					if (value is string)
					{
						str = value.ToString();
					}
					else
					{
						str = ((string)SuperConverter.Convert(value, null, typeof(string), null, null, null));
					}
				}
				catch
				{
					str = null;
				}
			}
			return base.GetPaintForeground(value, foreColor, isGrayScale);
		}

		/// <summary>
		/// Gets the ideal size for the cell when the cell type is used for the specified cell.
		/// </summary>
		/// <param name="g"> The graphics used to measure the layout.</param>
		/// <param name="size">The size of the cell.</param>
		/// <param name="appearance">A <see cref="Appearance"/> that indicates the appearance of the Cell.</param>
		/// <param name="value">The object to which the cell type is bound.</param>
		/// <param name="zoomFactor">The display zoom ratio.</param>
		/// <returns>A <see cref="Size"/> that represents the ideal size for the cell when cell type is used.</returns>
		public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
		{
			string displayText = GetDisplayText(value);
			// From here on, size is the content area inside the cell padding, with the zoom
			// applied.
			size = GetContentRectangle(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
			int num = appearance.TextIndent > 0 ? appearance.TextIndent : 0;
			Size size2 = Size.Empty;

			IntPtr hdc = g.GetHdc();
			// Checks GetDeviceCaps index 2 on the device context. When that is 1, the scale is
			// measured against the Graphics DPI; otherwise against 96.
			bool highDPIMode = FarPoint.Win.VisualStyle.GetDeviceCaps(hdc, 2) == 1;
			g.ReleaseHdc(hdc);

			// Example: a current DPI of 144 with a 96 base gives 1.5, and measured sizes are
			// divided by 1.5 to get back to cell units.
			float scaleFactor = (FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width / (highDPIMode ? g.DpiX : 96));

			if (PaintByControl)
			{
				GcCharMask editbase = GetGcPaintHelper() as GcCharMask;
				string text;
				if (value != null)
				{
					CalcError? error = value as CalcError?;
					if (error != null)
						text = FormulaEngine.UnparseError(error.Value);				
					else
						text = value.ToString();
				}
				else
				{
					text = "";
				}
				
				if (!IsValid(text))
				{
					text = null;
				}
				InitialPropertyForPaint(editbase, text, appearance, 1.0f, false);
				// The zoom package is disposed after measuring, which puts the shared helper's
				// fonts and box sizes back and frees the zoomed fonts.
				using (CreateZoomPackage(editbase, zoomFactor, appearance.ScaleDimensionX, false, appearance.TouchDropDownScale))
				{
					GrapeCity.Win.Views.CharMaskEditor ssCharMaskEditor = editbase.TextEditor as GrapeCity.Win.Views.CharMaskEditor;
					editbase.ResumeInnerVisualLayout(true);
					if (this.CharBoxes.Count > 0)
					{
						size2 = GetBoxesSize(editbase.CharBoxes, editbase.CharBoxSpacing, editbase.Padding, appearance.RightToLeft == RightToLeft.Yes, scaleFactor);
					}
					else
					{
						List<CharBox> charboxList = new List<CharBox>();
						for (int index = 0; index < editbase.CharBoxes.Count; index++)
						{
							charboxList.Add(editbase.CharBoxes[index]);
						}
						size2 = GetBoxesSize(charboxList, editbase.CharBoxSpacing, editbase.Padding, appearance.RightToLeft == RightToLeft.Yes, scaleFactor);
					}
					editbase.SuspendInnerVisualLayout();
				}

				if (scaleFactor != 1)
				{
					size2.Height = (int)(size2.Height / scaleFactor);
					size2.Width = (int)(size2.Width / scaleFactor);
				}

				if (size2.Width > 0 && size2.Height > 0)
				{
					// Adds the text indent to the width and 2 pixels to the height; if either side
					// is zero, the result is Size.Empty.
					size2 = new Size(size2.Width + num, size2.Height + 2);
				}
				else
				{
					size2 = Size.Empty;
				}
			}
			else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed 
				  || appearance.HorizontalAlignment == CellHorizontalAlignment.Justify 
				  || appearance.VerticalAlignment == CellVerticalAlignment.Distributed
				  || appearance.VerticalAlignment == CellVerticalAlignment.Justify)
			{
				(PaintHelper as IPaintHelper).FormatText = displayText;
				CellPadding cellPadding = new CellPadding(appearance.CellPadding);
				// Padding and indent are cleared while the renderer measures, and put back after,
				// so the appearance object is left as it was.
				appearance.CellPadding = null;
				int num2 = appearance.TextIndent;
				int num3 = 0;
				if (appearance.TextIndent != 0)
				{
					if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.General || appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
					{
						num3 = appearance.TextIndent;
					}
				}
				size.Width -= num3;
				appearance.TextIndent = 0;
				size2 = ((IEnhancedRenderer)PaintHelper).GetPreferredSize(g, size, appearance, displayText, zoomFactor, this.ExtraRendererSettings);
				size2.Width += num3;
				appearance.CellPadding = cellPadding;
				appearance.TextIndent = num2;
			}
			else
			{
				// Guards against int overflow when scaling up: any width over int.MaxValue / scale
				// becomes int.MaxValue.
				if (scaleFactor > 1.0f && size.Width > (int.MaxValue / scaleFactor))
					size.Width = int.MaxValue;
				else if (scaleFactor != 1.0f)
					size.Width = (int)Math.Ceiling((double)(size.Width * scaleFactor));

				if (scaleFactor > 1.0f && size.Height > (int.MaxValue / scaleFactor))
					size.Height = int.MaxValue;
				else if (scaleFactor != 1.0f)
					size.Height = (int)Math.Ceiling((double)(size.Height * scaleFactor));

				if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
				{
					num = 0;
				}

				size.Width = Math.Max(0, size.Width - num);
				// Height is taken from size2, which is still Size.Empty on this path, so the
				// proposed height is always 0 here.
				size.Height = Math.Max(0, size2.Height - 2);
				size2 = GetPreferredSize(displayText, appearance.Font, size, zoomFactor);

				if (scaleFactor != 1)
				{
					size2.Height = (int)(size2.Height / scaleFactor);
					size2.Width = (int)(size2.Width / scaleFactor);
				}

				if (size2.Width > 0 && size2.Height > 0)
				{
					size2 = new Size(size2.Width + num, size2.Height + 2);
				}
				else
				{
					size2 = Size.Empty;
				}
			}


			size = new Size(size2.Width, size2.Height);
			size = GetIncludeCellPaddingPreferredSize(size, appearance.CellPadding, zoomFactor);

			ExtraRendererSettings extraRenderer = this.ExtraRendererSettings;
			if (extraRenderer != null)
			{
				IPrePaintTextConditionalFormattingRule con = extraRenderer.PrePaintTextDecorator;
				if (con != null)
				{
					size = con.GetPreferredSize(g, size, appearance, value, zoomFactor, con.ShowConditionalFormatOnly);
				}
			}
			return size;
		}

		/// <summary>
		/// Formats the text with the current format string, space rule and auto-convert setting,
		/// removes CR, LF and tab, then cuts it to the number of input boxes. With 6 input boxes
		/// and a formatted "ABCDEFGH", the result is "ABCDEF"; literal boxes are not counted.
		/// </summary>
		private string GetRecommendedTextSegment(string text)
		{
			string result = string.Empty;
			if (string.IsNullOrEmpty(text))
			{
				return "";
			}
			
			// GetPreferSizeで模擬表示されるの文字数所を設定
			string formatString = this.FormatString;
			bool autoConvert =  this.AutoConvert;
			bool isParsingSucceeded;
			result = FormatHelper.FormatHelper.FormatText(formatString, _allowSpace, text, autoConvert, out isParsingSucceeded);
			result = FormatHelper.FormatHelper.FilterSpecialChar(result, new char[] { '\r', '\n', '\t' });

			int boxCount = 0;
			for (int i = 0; i < this.CharBoxes.Count; i++)
			{
				CharBoxInfo charBox = this.CharBoxes[i];
				if (charBox is InputBoxInfo)
				{
					boxCount++;
				}
			}

			// Keeps the Substring length within the string, so a result shorter than the box count
			// is returned whole, and zero input boxes gives an empty string.
			int recommondTextLength = result.Length > boxCount? boxCount: result.Length;
			return result.Substring(0, recommondTextLength);
		}

		private Size GetPreferredSize(string displayText, Font font, Size proposedSize, float zoomFacter)
		{
			ZoomService zoomService = new ZoomService(zoomFacter);
			if (displayText == null)
			{
				displayText = string.Empty;
			}
			Font zoomedFont = zoomService.Zoom(font);
			// Measured with Left and Center flags and an empty proposed size, so the text is
			// measured on one line whatever the cell's alignment.
			Size size2 = TextRenderer.MeasureText(displayText, zoomedFont, Size.Empty, base.CreateGdiTextFormatFlags(CellHorizontalAlignment.Left, CellVerticalAlignment.Center));
			// The zoomed font is disposed only if ZoomService created a new one; the caller's font
			// is left open.
			if (zoomedFont != font)
			{
				zoomedFont.Dispose();
			}
			return size2;
		}

		/// <summary>
		/// Gets the ideal size of the specified editing control.
		/// </summary>
		/// <param name="editor">The editing control for which the ideal size can be calculated.</param>
		/// <returns>A <see cref="Size"/> that represents the ideal size for the editing control.</returns>
		public override Size GetPreferredSize(Control editor)
		{

			if (editor is GcCharMask)
			{
				GcCharMask gcCharMask = (GcCharMask)editor;
				Graphics g = gcCharMask.CreateGraphics();
				string text = gcCharMask.Text;

				Size idealSize = Size.Empty;

				GrapeCity.Win.Views.CharMaskEditor ssCharMaskEditor = gcCharMask.TextEditor as GrapeCity.Win.Views.CharMaskEditor;
				Font font = gcCharMask.Font;
				List<CharBox> charboxList = new List<CharBox>();
				for (int index = 0; index < gcCharMask.CharBoxes.Count; index++)
				{
					charboxList.Add(gcCharMask.CharBoxes[index]);
				}
				// The live editor is measured at scale 1, because its boxes already have their
				// final size.
				idealSize = GetBoxesSize(charboxList, gcCharMask.CharBoxSpacing, gcCharMask.Padding, gcCharMask.RightToLeft == RightToLeft.Yes, 1);
				
				idealSize = new Size(idealSize.Width, idealSize.Height);

				g.Dispose();

				return new Size(idealSize.Width, idealSize.Height);
			}
			return base.GetPreferredSize(editor);
		}

		/// <summary>
		/// Sums the boxes left to right: each adds its width, its horizontal margin and the
		/// spacing, except the last, which adds 1 in place of the spacing; height is the tallest
		/// box plus its vertical margin, and the padding is added once at the end. Two boxes 20
		/// wide with 2+2 margin and spacing 3 give 20+4+3 + 20+4+1 = 52 before padding.
		/// </summary>
		internal static Size GetBoxesSize(IList charBoxes, int charBoxSpacing, Padding cellTypePadding, bool isRightToLeft, float scaleFactor)
		{
			Size idealSize = Size.Empty;
			int width = 0;
			int height = 0;

			for (int index = 0; index < charBoxes.Count; index++)
			{
				bool isLastCharBox = (index == (charBoxes.Count - 1));
				Padding margin;
				Size size;

				// 縮尺を変更するにあたって、peddingはscale値の影響を受けないものとする
				CharBox charBox = charBoxes[index] as CharBox;
				CharBoxInfo charBoxInfo = charBoxes[index] as CharBoxInfo;
				if (charBox != null)
				{
					margin = charBox.Margin;
					size = charBox.Size;
					// Boxes sized automatically are taken as they stand; only fixed sizes are
					// scaled, and margins and padding are never scaled.
					if (!charBox.AutoSize && scaleFactor != 1)
					{
						size = new Size((int)(size.Width * scaleFactor), (int)(size.Height * scaleFactor));
					}
				}
				else
				{
					margin = charBoxInfo.Margin;
					size = charBoxInfo.Size;
					if (!charBoxInfo.AutoSize && scaleFactor != 1)
					{
						size = new Size((int)(size.Width * scaleFactor), (int)(size.Height * scaleFactor));
					}
				}

				// The spacing only goes between boxes, so the last box takes a fixed 1 instead; a
				// spacing of -1 subtracts one pixel per gap.
				int horizontal = margin.Horizontal + (isLastCharBox ? 1 : charBoxSpacing);
				int vertical = margin.Vertical;
				width += (size.Width + horizontal);
				height = ((size.Height + vertical) > height) ? (size.Height + vertical) : height;
			}
			// 子CharBoxの子padding
			width += (cellTypePadding.Right + cellTypePadding.Left);
			height += (cellTypePadding.Top + cellTypePadding.Bottom);
			idealSize = new Size(width, height);
			return idealSize;
		}

		internal override IDisposable CreateZoomPackage(object wraperObj, float zoomFactor, float downScaleFactor, bool isEditor, float touchDropDownScale)
		{
			return new ZoomPackage(wraperObj as GcCharMask, zoomFactor, downScaleFactor, isEditor, touchDropDownScale);
		}

		/// <summary>
		/// Determines the cell value is valid or invalid.
		/// </summary>
		/// <param name="value">The cell value to check.</param>
		/// <returns>True if the cell value is valid; otherwise, false.</returns>
		public override bool IsValid(object value)
		{
			// Null, DBNull and the empty string are always valid.
			if (value == null || value == DBNull.Value || ((value is string) && (((string)value).Length == 0)))
			{
				return true;
			}

			GcCharMask gcCharMask = GetGcPaintHelper() as GcCharMask;
			InitialPropertyForPaint(gcCharMask, null, null, 1, false);
			string text = gcCharMask.Text;
			// A value equal to the empty editor's text is valid without trying to parse it.
			if (object.Equals(value, text)) return true;

			// The shared pooled helper is used as a test editor, so its previous value is put back
			// in finally, whether the assignment fails or not.
			string saveValue = gcCharMask.Value;
			try
			{
				// Any exception thrown on assignment is taken to mean the value does not fit the
				// format.
				gcCharMask.Value = value.ToString();
			}
			catch
			{
				return false;
			}
			finally
			{
				// Restore the previous value
				gcCharMask.Value = saveValue;
			}

			return true;
		}


		/// <summary>
		/// Create a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A copy of the current instance.</returns>
		public override object Clone()
		{
			GcCharMaskCellType result = base.Clone() as GcCharMaskCellType;
			result._acceptsCrLf = this._acceptsCrLf;
			result._allowSpace = this._allowSpace;
			result._autoConvert = this._autoConvert;
			if (_charBoxes != null)
			{
				// The boxes are cloned and hooked to the clone's own handlers, so box edits on the
				// copy never touch the original's flags or recommended value.
				result._charBoxes = this._charBoxes.Clone();
				result._charBoxes.FieldPropertyChanged += new CharBoxInfoCollection.FieldPropertyChangeEventHandler(result._charBoxes_FieldPropertyChanged);
				result._charBoxes.CollectionChanged += new CollectionChangeEventHandler(result._charBoxes_CollectionChanged);
			}
			result._charBoxSpacing = _charBoxSpacing;
			result._focusPosition = _focusPosition;
			result._formatString = _formatString;
			result._inputDirection = _inputDirection;
			result._passwordChar = _passwordChar;
			result._recommendedValue = _recommendedValue;
			result._showRecommendedValue = _showRecommendedValue;
			result._useSystemPasswordChar = _useSystemPasswordChar;
			result.PaintByControl = this.PaintByControl;
			return result;
		}

		/// <summary>
		/// Populates the specified System.Runtime.Serialization.SerializationInfo with the data needed to serialize a target object.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
		/// <param name="context">The destination for this serialization</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("GcCharMaskCellType_saveVersion", _saveVersion);
			info.AddValue("_acceptsCrLf", _acceptsCrLf);
			info.AddValue("_allowSpace", _allowSpace);
			info.AddValue("_autoConvert", _autoConvert);
			if (_charBoxes != null)
			{
				// The boxes are saved as a plain List. The same list is then reused as
				// _serializedBoxes, and the next OnDeserialization on this instance clears it.
				_serializedBoxes = new List<CharBoxInfo>();
				for (int i = 0; i < _charBoxes.Count; i++)
				{
					_serializedBoxes.Add(_charBoxes[i]);
				}
				info.AddValue("_charBoxes", _serializedBoxes);
			}
			else
			{
				info.AddValue("_charBoxes", _charBoxes);
			}
			info.AddValue("_charBoxSpacing", _charBoxSpacing);
			info.AddValue("_clipContent", _clipContent);
			info.AddValue("_focusPosition", _focusPosition);
			info.AddValue("_formatString", _formatString);
			info.AddValue("_inputDirection", _inputDirection);
			info.AddValue("_passwordChar", _passwordChar);
			info.AddValue("_recommendedValue", _recommendedValue);
			info.AddValue("_showRecommendedValue", _showRecommendedValue);
			info.AddValue("_useSystemPasswordChar", _useSystemPasswordChar);
		}

		/// <summary>
		/// Writes the properties of the celltype to an XmlTextWriter.
		/// </summary>
		/// <param name="w">The <see cref="XmlTextWriter" /> that receives the properties of the celltype.</param>
		public override bool Serialize(XmlTextWriter w)
		{
			// Base member
			base.Serialize(w);

			SerializeHelper.Serialize(w, _acceptsCrLf, "AcceptsCrLf");
			SerializeHelper.Serialize(w, _allowSpace, "AllowSpace");
			SerializeHelper.Serialize(w, _autoConvert, "AutoConvert");
			if (this.ShouldSerializeCharBoxesInternal())
			{
				SerializeHelper.Serialize(w, _charBoxes, "CharBoxes");
			}
			SerializeHelper.Serialize(w, _charBoxSpacing, "CharBoxSpacing");
			SerializeHelper.Serialize(w, _clipContent, "ClipContent");
			SerializeHelper.Serialize(w, _focusPosition, "FocusPosition");
			SerializeHelper.Serialize(w, _formatString, "FormatString");
			SerializeHelper.Serialize(w, _inputDirection, "InputDirection");
			// A '\0' PasswordChar means no mask, and is left out of the XML.
			if ('\0' != _passwordChar)
			{
				SerializeHelper.Serialize(w, _passwordChar, "PasswordChar");
			}
			SerializeHelper.Serialize(w, _recommendedValue, "RecommendedValue");
			SerializeHelper.Serialize(w, _showRecommendedValue, "ShowRecommendedValue");
			SerializeHelper.Serialize(w, _useSystemPasswordChar, "UseSystemPasswordChar");
			SerializeHelper.Serialize(w, this.PaintByControl, "PaintByControl");
			return true;
		}

		/// <summary>
		/// Reads the properties of the celltype from an XmlNodeReader.
		/// </summary>
		/// <param name="r">The <see cref="XmlNodeReader"/> from which to read the values of the celltype.</param>
		/// <returns>Returns true if successful; otherwise returns false.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			// Base member
			base.Deserialize(r);
			List<CharBoxInfo> charboxList = new List<CharBoxInfo>();
			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						string nodeName = r.Name;
						switch (nodeName)
						{
							case "AcceptsCrLf":
								_acceptsCrLf = SerializeHelper.DeserializeSimpleType<CrLfMode>(r);
								break;
							case "AllowSpace":
								_allowSpace = SerializeHelper.DeserializeSimpleType<AllowSpace>(r);
								break;
							case "AutoConvert":
								_autoConvert = SerializeHelper.DeserializeSimpleType<bool>(r);
								break;
							case "CharBoxes":
								SerializeHelper.DeserializeList(r, charboxList, nodeName);
								break;
							case "CharBoxSpacing":
								_charBoxSpacing = SerializeHelper.DeserializeSimpleType<int>(r);
								break;
							case "ClipContent":
								_clipContent = SerializeHelper.DeserializeSimpleType<ClipContent>(r);
								break;
							case "FocusPosition":
								_focusPosition = SerializeHelper.DeserializeSimpleType<EditorBaseFocusCursorPosition>(r);
								break;
							case "FormatString":
								// FormatString goes through its setter, so the format is checked.
								// RecommendedValue is read as stored and cut after the loop, once
								// the stored boxes have been applied.
								this.FormatString = SerializeHelper.DeserializeSimpleType<string>(r);
								break;
							case "InputDirection":
								_inputDirection = SerializeHelper.DeserializeSimpleType<CharMaskInputDirection>(r);
								break;
							case "PasswordChar":
								_passwordChar = SerializeHelper.DeserializeSimpleType<char>(r);
								break;
							case "RecommendedValue":
								_recommendedValue = SerializeHelper.DeserializeSimpleType<string>(r);
								break;
							case "ShowRecommendedValue":
								_showRecommendedValue = SerializeHelper.DeserializeSimpleType<bool>(r);
								break;
							case "UseSystemPasswordChar":
								_useSystemPasswordChar = SerializeHelper.DeserializeSimpleType<bool>(r);
								break;
							case "PaintByControl":
								this.PaintByControl = SerializeHelper.DeserializeSimpleType<bool>(r);
								break;
						}
						break;

					case XmlNodeType.Text:
						break;

					case XmlNodeType.EndElement:
						break;
				}
			}
			// Stored boxes replace the current ones only if the XML holds at least one; with none,
			// the default boxes built by the constructor stay in place.
			if (charboxList.Count != 0)
			{
				if (_charBoxes != null)
				{
					_charBoxes.FieldPropertyChanged -= new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
					_charBoxes.CollectionChanged -= new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
					_charBoxes.Clear();
				}
				else
				{
					_charBoxes = new CharBoxInfoCollection();
				}
				_charBoxes.AddRange(charboxList.ToArray());
				_charBoxes.FieldPropertyChanged += new CharBoxInfoCollection.FieldPropertyChangeEventHandler(_charBoxes_FieldPropertyChanged);
				_charBoxes.CollectionChanged += new CollectionChangeEventHandler(_charBoxes_CollectionChanged);
			}
			this.RecommendedValue = this.RecommendedValue;
			return true;
		}

		/// <summary>
		/// Gets the default CharBoxInfo instance collection.
		/// </summary>
		/// <returns>The CharBoxInfo instance collection that represents the default CharBox settings.</returns>
		protected virtual CharBoxInfo[] GetDefaultCharMaskBoxes()
		{
			// 規定数
			CharBoxInfo[] charBathes = new CharBoxInfo[6];
			// 規定数に基づいて、inputbox生成
			for (int i = 0; i < 6; i++)
			{
				charBathes[i] = new InputBoxInfo();
			}
			return charBathes;
		}

		#region IFormatter2 Members

		bool IFormatter2.CanEditFormula
		{
			// Formulas cannot be entered in this cell type.
			get { return false; }
		}

		/// <summary>
		/// Standard number format strings are not supported.
		/// </summary>
		bool IFormatter2.SupportStandardFormatString
		{
			get { return false; }
		}

		#endregion

		/// <summary>
		/// Scales a shared GcCharMask for one measurement and undoes it on Dispose. When both zoom
		/// and down-scale are 1, it records nothing, and Dispose does nothing.
		/// </summary>
		class ZoomPackage : IDisposable
		{
			GcCharMask _gcCharMask;
			List<InitCharBox> _initCharBoxes = new List<InitCharBox>();
			List<Font> _zoomedFont = new List<Font>();

			bool _isEditor;
			Font _initFont;
			float _touchDropDownScale;
			struct InitCharBox
			{
				private Font _font;
				private Padding _padding;
				private Padding _margin;
				private Size _size;
				private Size _separatorSize;
				internal InitCharBox(Font font, Padding padding, Padding margin, Size size, Size separatorSize)
				{
					_font = font;
					_padding = padding;
					_margin = margin;
					_size = size;
					_separatorSize = separatorSize;
				}
				internal Font Font
				{
					get { return _font; }
				}
				internal Padding Padding
				{
					get { return _padding; }
				}
				internal Padding Margin
				{
					get { return _margin; }
				}
				internal Size Size
				{
					get { return _size; }
				}
				internal Size SeparatorSize
				{
					get { return _separatorSize; }
				}
			}
			public ZoomPackage(GcCharMask gcCharMask, float zoomFactor, float downScaleFactor, bool isEditor, float touchDropDownScale)
			{
				if (zoomFactor == 1.0f && downScaleFactor == 1.0f)
				{
					return;
				}
				_touchDropDownScale = touchDropDownScale;
				_isEditor = isEditor;
				_gcCharMask = gcCharMask;

				// initialize
				_initFont = gcCharMask.Font;
				CharBoxCollection charBoxes = gcCharMask.CharBoxes;
				for (int i = 0; i < charBoxes.Count; i++)
				{
					Font initFont = null;
					CharBox charBox = charBoxes[i];
					// Only a font set on the box itself is saved and scaled; boxes with an
					// inherited font keep following the control's font.
					if (charBox.ShouldSerializeFont())
					{
						initFont = charBox.Font;
					}
					Size separatorSize = (charBox is SeparatorBox)
										? (charBox as SeparatorBox).SeparatorSize
										: new Size(0, 0);
					_initCharBoxes.Add(new InitCharBox(initFont, charBox.Padding, charBox.Margin, charBox.Size, separatorSize));
				}
				Zoom(gcCharMask, zoomFactor, downScaleFactor, isEditor);
			}

			void Zoom(GcCharMask gcCharMask, float zoomFactor, float downScaleFactor, bool isEditor)
			{
				ZoomService zoomService = new ZoomService(zoomFactor);
				ZoomService zoomService2;
				// Box fonts use zoom divided by down-scale; sizes, padding and margins use the
				// plain zoom. Zoom 2 with down-scale 1.25 gives fonts at 1.6.
				if (downScaleFactor > 0)
				{
					zoomService2 = new ZoomService(zoomFactor / downScaleFactor);
				}
				else
				{
					zoomService2 = zoomService;
				}

				// The font is set to null before being set to the zoomed font.
				gcCharMask.Font = null;
				gcCharMask.Font = zoomService.Zoom(_initFont);
				if (!zoomService.IsDefault)
				{
					// A default (1.0) zoom hands back the original font, which is not ours to
					// dispose, so only fonts created by the zoom are tracked.
					_zoomedFont.Add(gcCharMask.Font);
				}

				CharBoxCollection charBoxes = gcCharMask.CharBoxes;
				for (int i = 0; i < _initCharBoxes.Count; i++)
				{
					CharBox charBox = charBoxes[i];
					if (_initCharBoxes[i].Font != null)
					{
						charBox.Font = null;
						charBox.Font = zoomService2.Zoom(_initCharBoxes[i].Font);
						if (!zoomService2.IsDefault)
						{
							_zoomedFont.Add(charBox.Font);
						}
					}
					charBox.Padding = zoomService.Zoom(_initCharBoxes[i].Padding);
					charBox.Margin = zoomService.Zoom(_initCharBoxes[i].Margin);

					charBox.Size = zoomService.Zoom(_initCharBoxes[i].Size);
					
					if (charBox is SeparatorBox)
					{
						(charBox as SeparatorBox).SeparatorSize = zoomService.Zoom(_initCharBoxes[i].SeparatorSize);
					}
				}
			}
			/// <summary>
			/// Restores the control font to Control.DefaultFont, not to the saved _initFont, and
			/// the same goes for each box that had its own font. Padding, margin and sizes go back
			/// to their saved values.
			/// </summary>
			void Rollback(GcCharMask gcCharMask)
			{

				// Change from initial value Font to Font standard
				gcCharMask.Font = null;
				gcCharMask.Font = Control.DefaultFont;

				CharBoxCollection charBoxes = gcCharMask.CharBoxes;
				for (int i = 0; i < _initCharBoxes.Count; i++)
				{
					CharBox charBox = charBoxes[i];
					if (_initCharBoxes[i].Font != null)
					{
						charBox.Font = null;
						charBox.Font = Control.DefaultFont;
					}
					charBox.Padding = _initCharBoxes[i].Padding;
					charBox.Margin = _initCharBoxes[i].Margin;
					charBox.Size = _initCharBoxes[i].Size;
					if (charBox is SeparatorBox)
					{
						(charBox as SeparatorBox).SeparatorSize = _initCharBoxes[i].SeparatorSize;
					}
				}
				// Zoomed fonts are disposed only after the boxes have moved off them, so no box is
				// left holding a disposed font.
				for (int i = 0; i < _zoomedFont.Count; i++)
				{
					_zoomedFont[i].Dispose();
				}
				_zoomedFont.Clear();
			}


			public void Dispose()
			{
				if (_gcCharMask == null)
				{
					return;
				}
				Rollback(_gcCharMask);
				_initCharBoxes.Clear();
			}
		}
	}
}
