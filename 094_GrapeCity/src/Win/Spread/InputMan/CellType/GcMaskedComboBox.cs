/*
 * Implements a Windows Forms combo box whose text area is a masked-field editor. Almost all state
 * lives in a MaskedComboBoxElement, which is the control's top-level element, and most properties
 * forward to that element, its ListData (items, columns and binding) or its editor. Many setters
 * close the auto filter before they change anything that the filter depends on. Element and
 * binding events are subscribed in RegisterEvents and re-raised as control events through the
 * Events list; LogoutEvents removes the same handlers. BeginUpdate and EndUpdate form a counted
 * pair that suspends redraw and list layout, and painting draws through a back buffer that starts
 * as a copy of the window's current pixels.
 */
using System;
using static GrapeCity.Win.MultiTouch.User32;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Security.Authentication;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Core;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(GcMaskedComboBox), "GcMaskedComboBox.png")]
	[SRDescription("ToolboxItemDescription.GcMaskedComboBox")]
	[DefaultEvent("SelectedIndexChanged")]
	[DefaultProperty("Items")]
	[ComplexBindingProperties("DataSource", "DataMember")]
	[DefaultBindingProperty("Text")]
	[Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcMaskedComboBoxDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
	[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.MaskedComboBoxControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor))]
	internal partial class GcMaskedComboBox : FieldsEditorControl
	{
		#region GcMaskedComboBoxAccessibleObject
		/// <summary>
		/// Accessibility wrapper for the control. It reports the ComboBox role, adds the ReadOnly
		/// state when the control is read-only, and maps Value to the control's Text. Its children
		/// are either the side buttons or, in Simple style, the children of the inline list.
		/// </summary>
		private class GcMaskedComboBoxAccessibleObject : GcControlAccessibleObject
		{
			public GcMaskedComboBoxAccessibleObject(GcMaskedComboBox maskedComboBox)
				: base(maskedComboBox)
			{
				
			}

			/// <summary>
			/// The owning control, cast from Owner. Every other member of this class reads the
			/// control through this property.
			/// </summary>
			private GcMaskedComboBox GcMaskedComboBox
			{
				get
				{
					return this.Owner as GcMaskedComboBox;
				}
			}

			public override AccessibleStates State
			{
				get
				{
					// Begins with the base states and only adds ReadOnly, so any focus or
					// visibility flags from the base are kept.
					AccessibleStates states = base.State;
					if (this.GcMaskedComboBox.ReadOnly)
					{
						states |= AccessibleStates.ReadOnly;
					}
					return states;
				}
			}

			/// <summary>
			/// Reads and writes go through the control's Text property. A write from an
			/// accessibility client therefore takes the same path as code: it closes the auto
			/// filter and ignores a value equal to the current text.
			/// </summary>
			public override string Value
			{
				get
				{
					return this.GcMaskedComboBox.Text;
				}
				set
				{
					this.GcMaskedComboBox.Text = value;
				}
			}

			protected override AccessibleRole GetAccessibleRoleImpl()
			{
				return AccessibleRole.ComboBox;
			}
			/// <summary>
			/// By default the children are the side buttons. In Simple style the list is part of
			/// the control, so the list frame helper's count replaces the button count rather than
			/// adding to it.
			/// </summary>
			public override int GetChildCount()
			{
				int count = this.GcMaskedComboBox.SideButtons.Count;
				if (this.GcMaskedComboBox.DropDownStyle == ComboBoxStyle.Simple)
				{
					count = ComboBaseElement.ComboListFrameAccessibleObjectHelper.GetChildCount(this.GcMaskedComboBox.MaskedComboElement);
				}
				return count;
			}
			/// <summary>
			/// Resolves a child by index with the same split as GetChildCount. In the non-Simple
			/// case the index is checked against SideButtons.Count, so with 2 buttons, index 2 or
			/// -1 returns null.
			/// </summary>
			protected override AccessibleObject GetChildCore(int index)
			{
				if (this.GcMaskedComboBox.DropDownStyle == ComboBoxStyle.Simple)
				{
					return ComboBaseElement.ComboListFrameAccessibleObjectHelper.GetChild(this.GcMaskedComboBox.MaskedComboElement, index);
				}
				else if (index >= 0 && index < this.GcMaskedComboBox.SideButtons.Count)
				{
					// The inner button is cast with 'as'. If it is not a framework Control,
					// control is null and the method falls through to return null.
					GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control control = this.GcMaskedComboBox.SideButtons[index].InnerButton as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
					// Spin buttons are named from the owner's name and the child index. For
					// example, owner "combo1" at index 1 gives "combo1_1". The invariant culture
					// keeps the digits independent of the current locale.
					if (control is SpinButtonView)
                        control.AccessibilityObject.Name = (base.Owner.Name + "_" + index.ToString(CultureInfo.InvariantCulture));
                    if (control != null) return control.AccessibilityObject;
				}
				return null;

			}

		}
		#endregion
		/// <summary>
		/// Nesting depth of BeginUpdate calls. Redraw is switched off and on, and layout is
		/// flushed, only when the counter moves between 0 and 1.
		/// </summary>
		private int _updateCounter;
		/// <summary>
		/// Identity key for SelectedValueChanged handlers in the Events list. Static, so one key
		/// serves every instance.
		/// </summary>
		private static readonly object SelectedValueChangedKey = new object();
		/// <summary>
		/// Value given to DropDown.AllowResize by the public constructors and to
		/// DropDown.DEFAULT_ALLOW_RESIZE in InitializeComponents.
		/// </summary>
		private const bool _defaultAllowResize = true;
		/// <summary>
		/// Backing field for the AutoSize override. It holds the control's own value instead of the
		/// base value.
		/// </summary>
		private bool _autoSize;

		/// <summary>Start region "GcMaskedComboBox related implement"</summary>
		#region GcMaskedComboBox related define

		private int _valueSubItemIndex;

		/// <summary>
		/// Derived value: the Value of the selected item's sub item at ValueSubItemIndex. The
		/// setter looks up the item whose sub item in that column matches the value and assigns the
		/// index it finds to SelectedIndex, so a selection change raises the usual events.
		/// </summary>
		[Bindable(true)]
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("Category.Data")]
		[SRDescription("GcMaskedComboBox.SelectedValue")]
		public object SelectedValue
		{
			get
			{
				object selectedValue = null;
				// Returns null when there is no selection, when ValueSubItemIndex is -1, or when
				// the selected item has too few sub items. For example, with ValueSubItemIndex 2
				// and an item that has 2 sub items, the result is null.
				if (this.SelectedItem != null && this.ValueSubItemIndex > -1 && this.ValueSubItemIndex < this.SelectedItem.SubItems.Count)
				{
					selectedValue = this.SelectedItem.SubItems[this.ValueSubItemIndex].Value;
				}
				return selectedValue;
			}
			set
			{
				// The object != operator compares references. The auto filter is closed only when
				// the incoming object is not the same reference as the current value.
				if (value != this.SelectedValue)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}
				// The search covers only the ValueSubItemIndex column. The index FindObject
				// returns is assigned as is.
				int index = this.Items.FindObject(value, -1, this.ValueSubItemIndex);
				this.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Column used to read SelectedValue. The value -1 is allowed and makes SelectedValue null.
		/// There is no upper bound check here; a too-large index also yields null in the getter.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcMaskedComboBox.ValueSubItemIndex")]
		public int ValueSubItemIndex
		{
			get
			{
				return _valueSubItemIndex;
			}
			set
			{
				// Values below -1 throw before any state changes. For example, -2 is rejected and
				// -1 is accepted.
				if (value < -1)
				{
					throw new ArgumentOutOfRangeException("ValueSubItemIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ValueSubItemIndex", value, -1));
				}
				// SelectedValueChanged is raised only on a real change, because the derived
				// SelectedValue may now read a different column.
				if (_valueSubItemIndex != value)
				{
					_valueSubItemIndex = value;
					OnSelectedValueChanged(EventArgs.Empty);
				}
			}
		}

		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.SelectedValueChanged")]
		public event EventHandler SelectedValueChanged
		{
			add { Events.AddHandler(SelectedValueChangedKey, value); }
			remove { Events.RemoveHandler(SelectedValueChangedKey, value); }
		}

		/// <summary>
		/// Raises SelectedValueChanged with this control as sender. It is called when
		/// ValueSubItemIndex changes and by the element forwarders.
		/// </summary>
		protected virtual void OnSelectedValueChanged(EventArgs e)
		{
			EventHandler handler = Events[SelectedValueChangedKey] as EventHandler;
			if (handler != null)
				handler(this, e);
		}
 		#endregion GcMaskedComboBox related define
		/// <summary>End region "GcMaskedComboBox related implement"</summary>

		/// <summary>Start region "ComboBaseElement and MaskedComboBoxElement related define"</summary>
		#region ComboBaseElement and MaskedComboBoxElement related define
		GrapeCity.Win.Views.MaskedComboBoxElement _maskedComboBoxElement;

		/// <summary>
		/// The element returned by CreateTopLevelElement in the other part of this class. It is
		/// null if TopLevelElement is of some other type, and nearly every property below depends
		/// on it.
		/// </summary>
		internal GrapeCity.Win.Views.MaskedComboBoxElement MaskedComboElement
		{
			get
			{
				return this.TopLevelElement as GrapeCity.Win.Views.MaskedComboBoxElement;
			}
		}

		/// <summary>
		/// Supplies the nested accessible object, so accessibility clients see combo box semantics
		/// instead of the generic control's.
		/// </summary>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new GcMaskedComboBoxAccessibleObject(this);
		}
		/// <summary>
		/// Column auto-generation is stored in the list's binding data. The setter raises
		/// AutoGenerateColumnsChanged only when the value actually changes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(true)]
		[Browsable(false)]
		public bool AutoGenerateColumns
		{
			get { return MaskedComboElement.ListData.BindingData.AutoGenerateColumns; }
			set
			{
				// The comparison uses the getter, so the event fires only after a real change.
				if (value != this.AutoGenerateColumns)
				{
					MaskedComboElement.ListData.BindingData.AutoGenerateColumns = value;
					OnAutoGenerateColumnsChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Null handlers are ignored on both add and remove, as in the other events of this
		/// control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public event EventHandler AutoGenerateColumnsChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(AutoGenerateColumnsChangedEventKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(AutoGenerateColumnsChangedEventKey, value);
				}
			}
		}
		/// <summary>
		/// Static identity key for AutoGenerateColumnsChanged in the Events list.
		/// </summary>
		private static readonly object AutoGenerateColumnsChangedEventKey = new object();

		protected virtual void OnAutoGenerateColumnsChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[AutoGenerateColumnsChangedEventKey];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Forwards directly to the element, with no change check or event at this level.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.AutoSelect")]
		[DefaultValue(false)]
		public bool AutoSelect
		{
			get
			{
				return this.MaskedComboElement.AutoSelect;
			}
			set
			{
				this.MaskedComboElement.AutoSelect = value;
			}
		}

		/// <summary>
		/// The control keeps its own AutoSize flag. On a change it first applies the size style
		/// through ProcessAutoSize and only then raises AutoSizeChanged, so handlers see the new
		/// height rules.
		/// </summary>
		public override bool AutoSize
		{
			get
			{
				return _autoSize;
			}
			set
			{
				if (value != _autoSize)
				{
					// The field is updated first because ProcessAutoSize reads this.AutoSize.
					_autoSize = value;
					this.ProcessAutoSize();
					this.OnAutoSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// A preferred height applies only when AutoSize is on and the style is not Simple. Simple
		/// style shows the list inline, so its height is not a single-line height.
		/// </summary>
		internal override bool UsePreferedHeight
		{
			get
			{
				return this.AutoSize && this.DropDownStyle != ComboBoxStyle.Simple;
			}
		}

		/// <summary>
		/// Returns true when the point counts as non-client. Styles other than Simple use the base
		/// rule; Simple style has its own test because the list area is inside the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal override bool NonclientHitTest(Point point)
		{
			bool processed = false;
			if (this.DropDownStyle != ComboBoxStyle.Simple)
			{
				processed = base.NonclientHitTest(point);
			}
			else
			{
				processed = this.NonclientHitTestForSimpleStyle(point);
			}
			return processed;
		}

		/// <summary>
		/// A point counts as client when it lies in the editor's client rectangle (converted to
		/// container coordinates) or in a list area that the list controller does not report as
		/// non-client. The list is tested only when the editor test fails. Any other point returns
		/// true, meaning it is non-client.
		/// </summary>
		private bool NonclientHitTestForSimpleStyle(Point point)
		{
			bool bClient = false;
			bool bList = false;
			bool processed = false;
			GrapeCity.Win.Views.MaskedComboBoxElement element = this.MaskedComboElement;
			GrapeCity.Win.Views.MaskedComboBoxEditor editor = element.Editor as GrapeCity.Win.Views.MaskedComboBoxEditor;
			Rectangle clientArea = editor.ClientRectangle;
			//点がコンボエディタのクライアント領域に含まれているかどうか
			bClient = editor.RectangleVisualToContainer(clientArea).Contains(point);
			// Converts the point into list element coordinates and asks the list controller
			// whether that spot is non-client; the result is negated into bList.
			if (!bClient)//リスト領域内にあるかどうか
			{
				bList = !element.ListController.IsNC(element.ListSandBox.PointToElement(point));
			}
			// Client areas return false so normal client mouse handling applies; everything else
			// is reported as non-client.
			if (bClient || bList)
			{
				processed = false;
			}
			else
			{
				processed = true;
			}

			return processed;
		}

		/// <summary>
		/// After base handling, forwards the move to the list controller so it can react to
		/// non-client parts of the list with the current cursor. e.Location is converted with
		/// PointToClient, so it is treated as a screen point, and then mapped into list element
		/// coordinates.
		/// </summary>
		internal override void OnNonclientMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnNonclientMouseMove(e);
			GrapeCity.Win.Views.MaskedComboBoxElement element = this.MaskedComboElement;
			GrapeCity.Win.Views.ListController controller = this.MaskedComboElement.ListController;
			Sandbox sandbox = element.ListSandBox;
			// Two conversions are needed: screen to client, and client to list sandbox element
			// coordinates.
			controller.ProcessNCMouseMove(sandbox.PointToElement(this.PointToClient(e.Location)), this.Cursor);
		}

		/// <summary>
		/// BackColor is stored on the control and copied to the element, so painting by the element
		/// matches what the control reports.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// ELEMENT
				this.MaskedComboElement.BackColor = value;
			}
		}

		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				// ELEMENT
				this.MaskedComboElement.ForeColor = value;
			}
		}

		/// <summary>
		/// The same image is given both to the editor and to the list data, so the text area and
		/// the list share one background.
		/// </summary>
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				// Set on the base first so the getter, which reads base, reports the new image
				// even though drawing uses the element copies.
				base.BackgroundImage = value;
				// ELEMENT
				this.MaskedComboElement.Editor.BackgroundImage = value;
				this.MaskedComboElement.ListData.BackgroundImage = value;
			}
		}

		public override ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
				this.MaskedComboElement.BackgroundImageLayout = value;
			}
		}

		/// <summary>
		/// The value lives only in the element. Undefined enum values throw
		/// InvalidEnumArgumentException before the element is touched.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.BorderStyle")]
		[DefaultValue(BorderStyle.Fixed3D)]
		public override BorderStyle BorderStyle
		{
			get { return this.MaskedComboElement.BorderStyle; }
			set
			{
				// Enum.IsDefined rejects values outside the declared members, for example a value
				// cast from an integer that no member uses.
				if (!Enum.IsDefined(typeof(BorderStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
				}
				this.MaskedComboElement.BorderStyle = value;
			}
		}

		/// <summary>
		/// In DropDownList style the text cannot be edited, so undo is reported as unavailable
		/// whatever the base editor says.
		/// </summary>
		[Browsable(false)]
		[SRDescription("ComboPlus.CanUndo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool CanUndo
		{
			get
			{
				bool flag = false;
				// The DropDownList check comes first; base.CanUndo is consulted only for the
				// editable styles.
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					flag = false;
				}
				else
				{
					flag = base.CanUndo;
				}
				return flag;
			}
		}

		/// <summary>
		/// Data source of the list, held in the list's binding data. When the new source differs by
		/// reference, the auto filter is closed before the switch so the filter does not act on
		/// items that are being replaced.
		/// </summary>
		[SRCategory("Category.Data")]
		[SRDescription("ComboPlus.DataSource")]
		[AttributeProvider(typeof(IListSource))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public object DataSource
		{
			get
			{
				return this.MaskedComboElement.ListData.BindingData.DataSource;
			}
			set
			{
				if (value != this.DataSource)
				{
					//在data source 切换前关闭 auto filter
					this.MaskedComboElement.PerformCloseAutoFilter();
				}
				this.MaskedComboElement.ListData.BindingData.DataSource = value;
			}
		}

		/// <summary>
		/// Drop-down settings object from the element. The designer serializes its content, using
		/// ShouldSerializeDropDown and ResetDropDown below.
		/// </summary>
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.DropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComboDropDown DropDown
		{
			get { return MaskedComboElement.DropDown as ComboDropDown; }
		}
		/// <summary>
		/// No DefaultValue attribute; the designer uses ShouldSerializeDropDownMaxHeight and
		/// ResetDropDownMaxHeight to decide whether to save it.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategory("Category.Layout")]
		[SRDescription("ComboPlus.DropDownMaxHeight")]
		public int DropDownMaxHeight
		{
			get { return this.MaskedComboElement.DropDownMaxHeight; }
			set { this.MaskedComboElement.DropDownMaxHeight = value; }
		}

		/// <summary>
		/// Accepted range is 1 to 100 inclusive. For example, 0 and 101 throw
		/// ArgumentOutOfRangeException, while 1 and 100 are stored.
		/// </summary>
		[SRCategory("Category.Layout")]
		[SRDescription("MaskedComboElement.MaxDropDownItems")]
		[DefaultValue(8)]
		public int MaxDropDownItems
		{
			get { return this.MaskedComboElement.MaxDropDownItems; }
			set
			{
				if (value <= 0
					|| value > 100)
				{
					throw new ArgumentOutOfRangeException("value", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDropDownItems", value, 1, 100));
				}
				this.MaskedComboElement.MaxDropDownItems = value;
			}
		}

		/// <summary>
		/// Opens or closes the list through the element; SwitchDropDown toggles this property.
		/// </summary>
		[Browsable(false)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.DroppedDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DroppedDown
		{
			get
			{
				return this.MaskedComboElement.DroppedDown;
			}
			set
			{
				this.MaskedComboElement.DroppedDown = value;
			}
		}

		/// <summary>
		/// Same rule as DataSource: a different string closes the auto filter before the member
		/// changes.
		/// </summary>
		[SRCategory("Category.Data")]
		[SRDescription("ComboPlus.DataMember")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DefaultValue("")]
		public string DataMember
		{
			get
			{
				return this.MaskedComboElement.ListData.BindingData.DataMember;
			}
			set
			{
				if (value != this.DataMember)
				{
					//在data source 切换前关闭 auto filter
					this.MaskedComboElement.PerformCloseAutoFilter();
				}
				this.MaskedComboElement.ListData.BindingData.DataMember = value;
			}
		}

		/// <summary>
		/// Transparent is rejected with ArgumentException; every other color goes to the element.
		/// </summary>
		public override Color DisabledBackColor
		{
			get
			{
				return this.MaskedComboElement.DisabledBackColor;
			}
			set
			{
				if (value == Color.Transparent)
				{
					throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "DisabledBackColor"));
				}
				MaskedComboElement.DisabledBackColor = value;
			}
		}

		public override Color DisabledForeColor
		{
			get
			{
				return this.MaskedComboElement.DisabledForeColor;
			}
			set
			{
				this.MaskedComboElement.DisabledForeColor = value;
			}
		}

		/// <summary>
		/// Changing the style closes the auto filter. ProcessAutoSize runs on every set, because
		/// the FixedHeight style depends on whether the style is Simple.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.DropDownStyle")]
		[DefaultValue(typeof(ComboBoxStyle), "DropDown")]
		public ComboBoxStyle DropDownStyle
		{
			get { return this.MaskedComboElement.DropDownStyle; }
			set
			{
				// Filter closing depends on a real change, but the assignment and ProcessAutoSize
				// below run even when the value is unchanged.
				if (value != this.DropDownStyle)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}
				this.MaskedComboElement.DropDownStyle = value;
				this.ProcessAutoSize();
			}
		}

		/// <summary>
		/// Undefined values are rejected. After a valid set, AdjustSize runs because the flat style
		/// can change the control's size.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.FlatStyle")]
		[DefaultValue(FlatStyleEx.Standard)]
		public override FlatStyleEx FlatStyle
		{
			get { return this.MaskedComboElement.FlatStyle; }
			set
			{
				if (!Enum.IsDefined(typeof(FlatStyleEx), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FlatStyleEx));
				}
				this.MaskedComboElement.FlatStyle = value;
				this.AdjustSize();
			}
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ImageAlign")]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment ImageAlign
		{
			get
			{
				return this.MaskedComboElement.ImageAlign;
			}
			set
			{
				this.MaskedComboElement.ImageAlign = value;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.ImageList")]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			get
			{
				return this.MaskedComboElement.ImageList;
			}
			set
			{
				this.MaskedComboElement.ImageList = value;
			}
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ImageWidth")]
		[DefaultValue(16)]
		public int ImageWidth
		{
			get { return this.MaskedComboElement.ImageWidth; }
			set { this.MaskedComboElement.ImageWidth = value; }
		}

		/// <summary>
		/// Live item collection of the list data. Changes made through it apply to the list
		/// directly.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Data")]
		[SRDescription("ComboPlus.Items")]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(null)]
		public ListItemCollection Items
		{
			get { return this.MaskedComboElement.ListData.Items; }
		}
		/// <summary>
		/// Column definitions of the list. Dispose also disposes this collection.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory("Category.Data")]
		[SRDescription("ComboPlus.ListColumns")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListColumnCollection ListColumns
		{
			get { return this.MaskedComboElement.ListData.Columns; }
		}

		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListDefaultColumn")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DefaultListColumn ListDefaultColumn
		{
			get { return this.MaskedComboElement.ListData.DefaultColumn; }
			set { this.MaskedComboElement.ListData.DefaultColumn = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.ListDescriptionSubItemIndex")]
		[DefaultValue(0)]
		public int ListDescriptionSubItemIndex
		{
			get { return this.MaskedComboElement.ListData.DescriptionSubItemIndex; }
			set { this.MaskedComboElement.ListData.DescriptionSubItemIndex = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListDisabledItemStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemStyle ListDisabledItemStyle
		{
			get { return this.MaskedComboElement.ListDisabledItemStyle; }
		}

		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListGradientEffect")]
		[DefaultValue(null)]
		public GradientEffect ListGradientEffect
		{
			get { return this.MaskedComboElement.ListData.GradientEffect; }
			set { this.MaskedComboElement.ListData.GradientEffect = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListGridLines")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListGridLines ListGridLines
		{
			get { return this.MaskedComboElement.ListData.GridLines; }
			set { this.MaskedComboElement.ListData.GridLines = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListHeaderPane")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListHeaderPane ListHeaderPane
		{
			get { return MaskedComboElement.ListData.ListHeaderPane; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListItemTemplates")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemTemplateCollection ListItemTemplates
		{
			get { return this.MaskedComboElement.ListData.ItemTemplates; }
			set { this.MaskedComboElement.ListData.ItemTemplates = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ListSelectedItemStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemStyle ListSelectedItemStyle
		{
			get { return this.MaskedComboElement.ListSelectedItemStyle; }
		}

		/// <summary>
		/// Read-only index reported by the element's list. It is kept apart from SelectedIndex and
		/// has its own change event, ListSelectedItemIndexChanged.
		/// </summary>
		[Browsable(false)]
		[SRDescription("ComboPlus.ListSelectedItemIndex")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(-1)]
		public int ListSelectedItemIndex
		{
			get { return this.MaskedComboElement.ListSelectedItemIndex; }
		}

		/// <summary>
		/// Sub item column used for the text. A change closes the auto filter before the list data
		/// is updated.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.TextSubItemIndex")]
		[DefaultValue(0)]
		public int TextSubItemIndex
		{
			get { return this.MaskedComboElement.ListData.TextSubItemIndex; }
			set
			{
				if (value != this.TextSubItemIndex)
				{
					//在data source 切换前关闭 auto filter
					this.MaskedComboElement.PerformCloseAutoFilter();
				}
				this.MaskedComboElement.ListData.TextSubItemIndex = value;
			}
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ScrollBarMode")]
		[DefaultValue(ScrollBarMode.Automatic)]
		public ScrollBarMode ScrollBarMode
		{
			get
			{
				return this.MaskedComboElement.ScrollBarMode;
			}
			set
			{
				this.MaskedComboElement.ScrollBarMode = value;
			}
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ScrollBars")]
		[DefaultValue(ScrollBars.Vertical)]
		public ScrollBars ScrollBars
		{
			get
			{
				return this.MaskedComboElement.ScrollBars;
			}
			set
			{
				this.MaskedComboElement.ScrollBars = value;
			}
		}
		/// <summary>
		/// Selection index from the element. The setter closes the auto filter only on a change and
		/// brackets the assignment with BeginSetProperty and EndSetProperty on the element.
		/// </summary>
		[Browsable(false)]
		[SRDescription("ComboPlus.SelectedIndex")]
		[DefaultValue(-1)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get
			{
				return this.MaskedComboElement.SelectedIndex;
			}
			set
			{
				if (value != this.SelectedIndex)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}

				// The Begin and End calls stay paired around the single assignment; EndSetProperty
				// is not reached if the assignment throws.
				MaskedComboElement.BeginSetProperty();
				this.MaskedComboElement.SelectedIndex = value;
				MaskedComboElement.EndSetProperty();
			}
		}

		/// <summary>
		/// The getter maps index -1 to null and otherwise reads Items at that index. The setter
		/// maps null to index -1, looks up any other item by IndexOf, and leaves the selection
		/// unchanged when the item is not in Items.
		/// </summary>
		[Browsable(false)]
		[SRDescription("ComboPlus.SelectedItem")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public ListItem SelectedItem
		{
			get
			{
				// -1 is the no-selection value, which SelectedValue and the SelectedItem setter
				// also use.
				if (this.SelectedIndex == -1)
				{
					return null;
				}
				return this.Items[this.SelectedIndex];
			}
			set
			{
				if (value != this.SelectedItem)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}

				if (value == null)
				{
					this.SelectedIndex = -1;
					return;
				}
				// Items not in the collection give -1 here and are skipped, but the auto filter
				// may already have been closed above.
				int index = this.Items.IndexOf(value);
				if (index != -1)
				{
					this.SelectedIndex = index;
				}
			}
		}

		/// <summary>
		/// In DropDownList style the getter returns null, not an empty string, and the setter does
		/// nothing beyond the filter check. The other styles defer to the base editor.
		/// </summary>
		public override string SelectedText
		{
			get
			{
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					return null;
				}
				else
				{
					return base.SelectedText;
				}
			}
			set
			{
				if (value != this.SelectedText)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}

				// The filter is closed before this check, so a set in DropDownList style can still
				// close it.
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					return;
				}
				else
				{
					base.SelectedText = value;
				}
			}
		}

		/// <summary>
		/// In DropDownList style, setting the selection length is silently ignored; reading it
		/// still returns the base value.
		/// </summary>
		public override int SelectionLength
		{
			get
			{
				return base.SelectionLength;
			}
			set
			{
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					return;
				}
				else
				{
					base.SelectionLength = value;
				}
			}
		}

		/// <summary>
		/// Same rule as SelectionLength: sets are dropped in DropDownList style.
		/// </summary>
		public override int SelectionStart
		{
			get
			{
				return base.SelectionStart;
			}
			set
			{
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					return;
				}
				else
				{
					base.SelectionStart = value;
				}
			}
		}

		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ShowItemTip")]
		[DefaultValue(false)]
		public bool ShowItemTip
		{
			get { return this.MaskedComboElement.ListData.ShowItemTip; }
			set { this.MaskedComboElement.ListData.ShowItemTip = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ShowListBoxImage")]
		[DefaultValue(false)]
		public bool ShowListBoxImage
		{
			get { return this.MaskedComboElement.ListData.ShowItemImage; }
			set { this.MaskedComboElement.ListData.ShowItemImage = value; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.ShowOverflowTip")]
		[DefaultValue(false)]
		public bool ShowOverflowTip
		{
			get { return this.MaskedComboElement.ShowOverflowTip; }
			set { this.MaskedComboElement.ShowOverflowTip = value; }
		}

		/// <summary>
		/// Transparent is rejected with ArgumentException, as for DisabledBackColor.
		/// </summary>
		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.SingleBorderColor")]
		[DefaultValue(typeof(Color), "WindowFrame")]
		public Color SingleBorderColor
		{
			get { return this.MaskedComboElement.SingleBorderColor; }
			set
			{
				if (value == Color.Transparent)
				{
					throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "SingleBorderColor"));
				}
				this.MaskedComboElement.SingleBorderColor = value;
			}
		}

		[Browsable(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.SortColumnIndex")]
		[DefaultValue(-1)]
		public int ListSortColumnIndex
		{
			get { return this.MaskedComboElement.ListData.SortColumnIndex; }
			set { this.MaskedComboElement.ListData.SortColumnIndex = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.StatusBar")]
		public StatusBar StatusBar
		{
			get { return MaskedComboElement.StatusBar; }
		}

		[Browsable(true)]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.TextBoxStyle")]
		[DefaultValue(TextBoxStyle.TextOnly)]
		public TextBoxStyle TextBoxStyle
		{
			get { return this.MaskedComboElement.TextBoxStyle; }
			set { this.MaskedComboElement.TextBoxStyle = value; }
		}

		[Browsable(true)]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageIndexEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[TypeConverter(typeof(ImageIndexConverter))]
		[ImageListMemberInfo()]
		[SRCategory("Category.Appearance")]
		[SRDescription("ComboPlus.UnSelectedImageIndex")]
		[DefaultValue(-1)]
		public int UnSelectedImageIndex
		{
			get { return this.MaskedComboElement.UnSelectedImageIndex; }
			set { this.MaskedComboElement.UnSelectedImageIndex = value; }
		}

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted.
		/// </summary>
		/// <param name="proposedSize"></param>
		/// <returns></returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			// In Simple style the current size is returned whatever proposedSize is, so layout
			// does not shrink a control that shows its list inline. Other styles use the base
			// calculation.
			if (this.DropDownStyle == ComboBoxStyle.Simple)
			{
				return base.Size;
			}
			return base.GetPreferredSize(proposedSize);
		}

		/// <summary>
		/// Starts a batch of list changes. Only the outermost call stops list updates, sends
		/// WM_SETREDRAW with a zero wParam (which turns redraw off) when a window handle exists,
		/// and clears the cached scroll target. Every call increments the counter and suspends list
		/// layout, so each call needs a matching EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			if (_updateCounter == 0)
			{
				MaskedComboElement.ListData.IsNeedUpdate = false;
				///notify the list that we are entering in update mode
				if (this.IsHandleCreated == true)
				{
					// Skipped before the handle exists, because Handle would otherwise force
					// window creation.
					UnsafeNativeMethods.SendMessage(this.Handle, UnsafeNativeMethods.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
				}
				MaskedComboElement.ListRender.ClearScrollToCache();
			}
			// The counter is incremented after the first-call work, so the zero test above sees
			// the state before this call.
			_updateCounter++;
			MaskedComboElement.ListData.SuspendLayout();
		}

		/// <summary>
		/// Ends one BeginUpdate. Each call resumes list layout once. When the counter reaches 0, it
		/// performs the full layout, enables list updates, scrolls to the cached item, and turns
		/// redraw back on with a refresh. For example, Begin, Begin, End leaves the counter at 1
		/// with nothing redrawn; the next End lays out and repaints.
		/// </summary>
		public void EndUpdate()
		{
			_updateCounter--;
			// Extra EndUpdate calls are clamped at 0 instead of going negative, so a later
			// BeginUpdate still counts as the outermost call.
			if (_updateCounter < 0)
			{
				_updateCounter = 0;
			}
			MaskedComboElement.ListData.ResumeLayout();
			// Bound lists use the data-binding layout path; unbound lists use the plain layout.
			if (_updateCounter == 0)
			{
				if (MaskedComboElement.ListData.IsBinding)
				{
					MaskedComboElement.ListData.PerformLayoutForDataBinding();
				}
				else
				{
					MaskedComboElement.ListData.PerformLayout();
				}
				MaskedComboElement.ListData.IsNeedUpdate = true;
				// Runs after IsNeedUpdate is restored, so scrolling works on the freshly laid-out
				// items.
				MaskedComboElement.ListRender.ScrollToCachedItem();
				if (this.IsHandleCreated == true)
				{
					// With the auto filter on, the small triangle above the size grip is
					// invalidated as well, so it repaints with the list.
					if (this.AutoFilter.Enabled)
					{
						MaskedComboElement.InvalidateTriangleAboveSizeGrip();
					}
					// A non-zero wParam turns redraw back on. Turning redraw on does not repaint
					// by itself, which is why Refresh follows.
					UnsafeNativeMethods.SendMessage(this.Handle, UnsafeNativeMethods.WM_SETREDRAW, new IntPtr(-1), IntPtr.Zero);
					//supress flicker
					this.Refresh();
				}
			}
		}

		#region Search string-Index 关系对应

		/// <summary>
		/// 搜索指定范围的文字匹配项、并返回
		/// </summary>
		/// <param name="s">指定要搜索的文字</param>
		/// <param name="findTargetColumnIndex">指定搜索结果返回的列。-1为匹配所有列。</param>
		public MatchedComboItemCollection FindString(string s, int findTargetColumnIndex)
		{
			// Collects every item whose text matches s, in column findTargetColumnIndex or in all
			// columns for -1, and wraps the matched list items in a MatchedComboItemCollection.
			MatchedListItemCollection tmp = MaskedComboElement.ListData.Items.FindAllString(s, findTargetColumnIndex);
			MatchedComboItemCollection returnValue = new MatchedComboItemCollection(tmp._listItems);
			return returnValue;
		}

		/// <summary>
		/// 指定从字段 startIndex 开始搜索字符串参数 s，搜索指定范围的文字匹配项，然后返回匹配项的第一项的索引。
		/// </summary>
		/// <param name="s">指定要搜索的文字</param>
		/// <param name="startIndex">指定第一次搜索的起始字段</param>
		/// <param name="findTargetColumnIndex">指定搜索结果返回的列。-1为匹配所有列。</param>
		/// <returns>与上述条件匹配的第一项的索引；如果搜索失败，为一个非法的索引（小于0或大于MaskedComboBox的数量）</returns>
		public int FindString(string s, int startIndex, int findTargetColumnIndex)
		{
			// Forwards to the item collection and returns its first-match index unchanged,
			// including its result for no match.
			return MaskedComboElement.ListData.Items.FindString(s, startIndex, findTargetColumnIndex);
		}

		/// <summary>
		/// 搜索指定范围的文字匹配项、并返回
		/// </summary>
		/// <param name="s">指定要搜索的文字</param>
		/// <param name="findTargetColumnIndex">指定搜索结果返回的列。-1为匹配所有列。</param>
		public MatchedComboItemCollection FindStringExact(string s, int findTargetColumnIndex)
		{
			MatchedListItemCollection tmp = MaskedComboElement.ListData.Items.FindAllStringExact(s, findTargetColumnIndex);
			MatchedComboItemCollection returnValue = new MatchedComboItemCollection(tmp._listItems);
			return returnValue;
		}

		/// <summary>
		/// 指定从字段 startIndex 开始搜索字符串参数 s，搜索指定范围的文字匹配项，然后返回匹配项的第一项的索引。
		/// </summary>
		/// <param name="s">指定要搜索的文字</param>
		/// <param name="startIndex">指定第一次搜索的起始字段</param>
		/// <param name="findTargetColumnIndex">指定搜索结果返回的列。-1为匹配所有列。</param>
		/// <returns>与上述条件匹配的第一项的索引；如果搜索失败，为一个非法的索引（小于0或大于MaskedComboBox的数量）</returns>
		public int FindStringExact(string s, int startIndex, int findTargetColumnIndex)
		{
			return MaskedComboElement.ListData.Items.FindStringExact(s, startIndex, findTargetColumnIndex);
		}

		/// <summary>
		/// 搜索指定范围的项目、并返回
		/// </summary>
		/// <param name="obj">指定要搜索的项目</param>
		/// <param name="findTargetColumnIndex">指定搜索结果返回的列。-1为匹配所有列。</param>
		public MatchedComboItemCollection FindObject(object obj, int findTargetColumnIndex)
		{
			MatchedListItemCollection tmp = MaskedComboElement.ListData.Items.FindAllObject(obj, findTargetColumnIndex);
			MatchedComboItemCollection returnValue = new MatchedComboItemCollection(tmp._listItems);
			return returnValue;
		}

		/// <summary>
		/// 指定从字段 startIndex 开始搜索指定的项目，搜索指定范围的文字匹配项，然后返回匹配项的第一项的索引。
		/// </summary>
		/// <param name="obj">指定要搜索的项目</param>
		/// <param name="startIndex">指定第一次搜索的起始字段</param>
		/// <param name="findTargetColumnIndex">指定搜索结果返回的列。-1为匹配所有列。</param>
		/// <returns>与上述条件匹配的第一项的索引；如果搜索失败，为一个非法的索引（小于0或大于MaskedComboBox的数量）</returns>
		public int FindObject(object obj, int startIndex, int findTargetColumnIndex)
		{
			return MaskedComboElement.ListData.Items.FindObject(obj, startIndex, findTargetColumnIndex);
		}
		/// <summary>
		/// Searches against the text formatted with textFormat, through the element. The FindString
		/// and FindStringExact overloads that take textFormat differ only in the comparer they
		/// pass.
		/// </summary>
		public MatchedComboItemCollection FindString(string s, string textFormat)
		{
			// A new comparer instance is created for each call, so no state is carried between
			// searches.
			MatchedListItemCollection tmp = MaskedComboElement.FindAllWithTextFormat(s, new StringStartWithComparer(), textFormat);
			MatchedComboItemCollection returnValue = new MatchedComboItemCollection(tmp._listItems);
			return returnValue;
		}

		public int FindString(string s, int startIndex, string textFormat)
		{
			return MaskedComboElement.FindWithTextFormat(s, new StringStartWithComparer(), startIndex, textFormat);
		}

		public MatchedComboItemCollection FindStringExact(string s, string textFormat)
		{
			MatchedListItemCollection tmp = MaskedComboElement.FindAllWithTextFormat(s, new StringExactComparer(), textFormat);
			MatchedComboItemCollection returnValue = new MatchedComboItemCollection(tmp._listItems);
			return returnValue;
		}

		public int FindStringExact(string s, int startIndex, string textFormat)
		{
			return MaskedComboElement.FindWithTextFormat(s, new StringExactComparer(), startIndex, textFormat);
		}
		#endregion Search string-Index 关系对应
		#region methods
		// spin
		[ShortcutAction("SpinUp")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ShortcutSpinUp()
		{
			// The shortcut path spins only when spinning is allowed and enabled for keys. DoSpinUp
			// below skips these checks.
			if (Spin.AllowSpin && Spin.SpinOnKeys)
			{
				this.MaskedComboElement.DoSpinUp();
			}
		}

		/// <summary>
		/// Spins directly, regardless of the Spin.AllowSpin and Spin.SpinOnKeys flags.
		/// </summary>
		public void DoSpinUp()
		{
			this.MaskedComboElement.DoSpinUp();
		}

		public void DoSpinUp(int increment)
		{
			this.MaskedComboElement.DoSpinUp(increment);
		}

		public void DoSpinDown()
		{
			this.MaskedComboElement.DoSpinDown();
		}

		[ShortcutAction("SpinDown")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ShortcutSpinDown()
		{
			if (Spin.AllowSpin && Spin.SpinOnKeys)
			{
				this.MaskedComboElement.DoSpinDown();
			}
		}

		public void DoSpinDown(int increment)
		{
			this.MaskedComboElement.DoSpinDown(increment);
		}

		/// <summary>
		/// Forwards to the element's Drop.
		/// </summary>
		public void Drop()
		{
			this.MaskedComboElement.Drop();
		}

		[ShortcutAction("DropDown/CloseUp")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void SwitchDropDown()
		{
			// Toggles the list from its current state through the DroppedDown property.
			if (this.DroppedDown)
			{
				this.DroppedDown = false;
			}
			else
			{
				this.DroppedDown = true;
			}
		}

		/// <summary>
		/// Shortcut command. It does nothing on a read-only control; otherwise it lets the editor
		/// fill in the recommended value.
		/// </summary>
		[ShortcutAction]
		public void ApplyRecommendedValue()
		{
			if (this.ReadOnly)
			{
				return;
			}

			// This must come before the filter update, so the filter sees the new content.
			InnerEditor.ApplyRecommendedValue();

			//当有过滤器面板和菜单显示时，一旦内容改变时过滤器面板马上做相应的改变
			if (this.Focused)
			{
				MaskedComboElement.ProcessUIInputForFilter();
			}
		}

		/// <summary>
		/// Base processing runs first, so Enter handlers run before the element's own enter
		/// handling.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			this.MaskedComboElement.ProcessControlEnterEvent();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			this.MaskedComboElement.ProcessControlLeaveEvent();
		}

		/// <summary>
		/// Marks the element as inside a left-button mouse down while base handling runs, and
		/// clears the mark afterwards for any button.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.MaskedComboElement.ProcessingMouseDown = true;
			}
			base.OnMouseDown(e);
			// Cleared on every mouse down, so the flag is true only while base.OnMouseDown is
			// running.
			this.MaskedComboElement.ProcessingMouseDown = false;
		}

		/// <summary>
		/// The element handles the mouse-up before base raises the MouseUp event.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.MaskedComboElement.ProcessControlMouseUpEvent(e);
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Simple style never uses FixedHeight, since its list extends the control. Other styles
		/// use FixedHeight exactly when AutoSize is on. AdjustSize then applies the result.
		/// </summary>
		private void ProcessAutoSize()
		{
			if (this.DropDownStyle == ComboBoxStyle.Simple)
				base.SetStyle(System.Windows.Forms.ControlStyles.FixedHeight, false);
			else
				base.SetStyle(System.Windows.Forms.ControlStyles.FixedHeight, this.AutoSize);
			this.AdjustSize();
		}

		/// <summary>
		/// Subscribes the forwarding handlers to list binding events and element events. Every
		/// subscription here must have a matching removal in LogoutEvents.
		/// </summary>
		private void RegisterEvents()
		{
			GrapeCity.Win.Views.MaskedComboBoxElement element = this.MaskedComboElement;
			GrapeCity.Win.Views.ListData list = element.ListData;
			// from BindingData
			list.DataPropertyNameChanged += new EventHandler(ListData_DataPropertyNameChanged);
			// The binding manager's events are forwarded as DataSourceChanged and
			// DataMemberChanged on the control.
			list.BindingData.ListBindingManager.DataSourceChanged += new EventHandler(ListData_DataSourceChanged);
			list.BindingData.ListBindingManager.DataMemberChanged += new EventHandler(ListData_DataMemberChanged);

			element.DropDownOpened += new EventHandler(MaskedComboBoxElement_DropDownOpened);
			element.DropDownClosed += new EventHandler(MaskedComboBoxElement_DropDownClosed);
			element.DropDownOpening += new EventHandler<DropDownOpeningEventArgs>(MaskedComboBoxElement_DropDownOpening);
			element.DropDownClosing += new EventHandler<DropDownClosingEventArgs>(MaskedComboBoxElement_DropDownClosing);
			element.DropDownStyleChanged += new EventHandler(MaskedComboBoxElement_DropDownStyleChanged);
			element.SelectedIndexChanged += new EventHandler(MaskedComboBoxElement_SelectedIndexChanged);
			element.ListSelectedItemIndexChanged += new EventHandler(MaskedComboBoxElement_ListSelectedItemIndexChanged);
			element.SpinUp += new EventHandler(MaskedComboBoxElement_SpinUp);
			element.SpinDown += new EventHandler(MaskedComboBoxElement_SpinDown);
			element.BorderStyleChanged += new EventHandler(MaskedComboBoxElement_BorderStyleChanged);
			element.SelectedValueChanged += new EventHandler(MaskedComboBoxElement_SelectedValueChanged);
		}

		/// <summary>
		/// Removes every handler that RegisterEvents added. It uses the element cached in
		/// _maskedComboBoxElement and does nothing if that field was never set. A new delegate of
		/// the same target and method removes the earlier one, because delegates compare that way.
		/// </summary>
		private void LogoutEvents()
		{
			if (_maskedComboBoxElement != null)
			{

				// The binding events are removed only when ListData exists; the element events
				// below are removed either way.
				if (_maskedComboBoxElement.ListData != null)
				{
					_maskedComboBoxElement.ListData.DataPropertyNameChanged -= new EventHandler(ListData_DataPropertyNameChanged);
					_maskedComboBoxElement.ListData.BindingData.ListBindingManager.DataSourceChanged -= new EventHandler(ListData_DataSourceChanged);
					_maskedComboBoxElement.ListData.BindingData.ListBindingManager.DataMemberChanged -= new EventHandler(ListData_DataMemberChanged);
				}

				_maskedComboBoxElement.DropDownOpened -= new EventHandler(MaskedComboBoxElement_DropDownOpened);
				_maskedComboBoxElement.DropDownClosed -= new EventHandler(MaskedComboBoxElement_DropDownClosed);
				_maskedComboBoxElement.DropDownOpening -= new EventHandler<DropDownOpeningEventArgs>(MaskedComboBoxElement_DropDownOpening);
				_maskedComboBoxElement.DropDownClosing -= new EventHandler<DropDownClosingEventArgs>(MaskedComboBoxElement_DropDownClosing);
				_maskedComboBoxElement.DropDownStyleChanged -= new EventHandler(MaskedComboBoxElement_DropDownStyleChanged);
				_maskedComboBoxElement.SelectedIndexChanged -= new EventHandler(MaskedComboBoxElement_SelectedIndexChanged);
				_maskedComboBoxElement.ListSelectedItemIndexChanged -= new EventHandler(MaskedComboBoxElement_ListSelectedItemIndexChanged);
				_maskedComboBoxElement.SpinUp -= new EventHandler(MaskedComboBoxElement_SpinUp);
				_maskedComboBoxElement.SpinDown -= new EventHandler(MaskedComboBoxElement_SpinDown);
				_maskedComboBoxElement.BorderStyleChanged -= new EventHandler(MaskedComboBoxElement_BorderStyleChanged);
				_maskedComboBoxElement.SelectedValueChanged -= new EventHandler(MaskedComboBoxElement_SelectedValueChanged);
			}
		}

		/// <summary>
		/// A selection change is reported twice, as SelectedIndexChanged and then
		/// SelectedValueChanged, because SelectedValue is derived from the selected item.
		/// </summary>
		void MaskedComboBoxElement_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectedIndexChanged(this, e);
			OnSelectedValueChanged(e);
		}

		/// <summary>
		/// Forwards the element's own SelectedValueChanged to the control's handlers.
		/// </summary>
		void MaskedComboBoxElement_SelectedValueChanged(object sender, EventArgs e)
		{
			OnSelectedValueChanged(e);
		}

		void MaskedComboBoxElement_ListSelectedItemIndexChanged(object sender, EventArgs e)
		{
			OnListSelectedItemIndexChanged(this, e);
		}

		void MaskedComboBoxElement_DropDownClosing(object sender, DropDownClosingEventArgs e)
		{
			OnDropDownClosing(e);
		}

		void MaskedComboBoxElement_DropDownOpening(object sender, DropDownOpeningEventArgs e)
		{
			OnDropDownOpening(e);
		}

		void MaskedComboBoxElement_DropDownOpened(object sender, EventArgs e)
		{
			OnDropDownOpened(this, e);
		}

		void MaskedComboBoxElement_DropDownStyleChanged(object sender, EventArgs e)
		{
			OnDropDownStyleChanged(this, e);
		}

		void ListData_DataSourceChanged(object sender, EventArgs e)
		{
			OnDataSourceChanged(this, e);
		}

		void MaskedComboBoxElement_DropDownClosed(object sender, EventArgs e)
		{
			OnDropDownClosed(this, e);
		}
		void MaskedComboBoxElement_SpinDown(object sender, EventArgs e)
		{
			OnSpinDown(this, e);
		}
		void MaskedComboBoxElement_SpinUp(object sender, EventArgs e)
		{
			OnSpinUp(this, e);
		}
		void ListData_DataMemberChanged(object sender, EventArgs e)
		{
			OnDataMemberChanged(this, e);
		}

		void ListData_DataPropertyNameChanged(object sender, EventArgs e)
		{
			OnDataPropertyNameChanged(this, e);
		}
		/// <summary>
		/// A new border changes the preferred height, so the size is recalculated when a preferred
		/// height applies, before BorderStyleChanged is raised.
		/// </summary>
		void MaskedComboBoxElement_BorderStyleChanged(object sender, EventArgs e)
		{
			if (this.UsePreferedHeight)
			{
				this.AdjustSize();
			}
			OnBorderStyleChanged(e);
		}
		#endregion

		#endregion ComboBaseElement and MaskedComboBoxElement related define
 
		/// <summary>
		/// Refreshes the list's currency manager from the new context before base processing raises
		/// the event.
		/// </summary>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			MaskedComboElement.ListData.BindingData.ListBindingManager.UpdateCurrencyManager();
			base.OnBindingContextChanged(e);
		}

		/// <summary>
		/// The element takes the new font before base processing. In Simple style the inline list
		/// is laid out again because item heights can change.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			this.MaskedComboElement.Font = this.Font;
			base.OnFontChanged(e);
			if (this.DropDownStyle == ComboBoxStyle.Simple)
			{
				this.MaskedComboElement.PerformLayout();
			}
		}
		/// <summary>
		/// In Simple style the padding affects the inline list, so the element is laid out again.
		/// </summary>
		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
			if (this.DropDownStyle == ComboBoxStyle.Simple)
			{
				this.MaskedComboElement.PerformLayout();
			}
		}
		/// <summary>
		/// ResetX and ShouldSerializeX pairs are found by name by the Windows Forms designer.
		/// ShouldSerializeX decides whether a property is saved; ResetX restores its default.
		/// </summary>
		internal void ResetListDefaultColumn()
		{
			ListDefaultColumn = new DefaultListColumn();
		}
		private bool ShouldSerializeListDefaultColumn()
		{
			return !ListDefaultColumn.IsDefault();
		}
		internal void ResetListGridLines()
		{
			this.ListGridLines = new ListGridLines();
		}
		/// <summary>
		/// Saved only when the grid lines differ from the defaults according to IsDefaule.
		/// </summary>
		private bool ShouldSerializeListGridLines()
		{
            return !ListGridLines.IsDefaule(this.ListGridLines);
		}
		/// <summary>
		/// Resets the header pane in place through a static helper instead of replacing the object,
		/// since ListHeaderPane has no setter.
		/// </summary>
		internal void ResetListHeaderPane()
		{
			ListHeaderPane.ResetListHeaderPane(this.ListHeaderPane);
		}
		private bool ShouldSerializeListHeaderPane()
		{
			return !ListHeaderPane.IsDefault(this.ListHeaderPane);
		}
		/// <summary>
		/// Restores the default colors and removes any gradient; these are the three values its
		/// ShouldSerialize method checks.
		/// </summary>
		internal void ResetListDisabledItemStyle()
		{
			this.ListDisabledItemStyle.BackColor = ListDisabledItemStyle.DafaultBackColor;
			this.ListDisabledItemStyle.ForeColor = ListDisabledItemStyle.DafaultForeColor;
			this.ListDisabledItemStyle.GradientEffect = null;
		}
		private bool ShouldSerializeListDisabledItemStyle()
		{
			bool flag = true;
			// The non-short-circuit & evaluates all three comparisons. The style is saved if any
			// one of them differs from its default.
			if (this.ListDisabledItemStyle.BackColor == ListDisabledItemStyle.DafaultBackColor &
				this.ListDisabledItemStyle.ForeColor == ListDisabledItemStyle.DafaultForeColor &
				this.ListDisabledItemStyle.GradientEffect == null)
			{
				flag = false;
			}
			return flag;
		}
		internal void ResetListSelectedItemStyle()
		{
			this.ListSelectedItemStyle.BackColor = ListSelectedItemStyle.DafaultBackColor;
			this.ListSelectedItemStyle.ForeColor = ListSelectedItemStyle.DafaultForeColor;
			this.ListSelectedItemStyle.GradientEffect = null;
		}
		private bool ShouldSerializeListSelectedItemStyle()
		{
			bool flag = true;
			if (this.ListSelectedItemStyle.BackColor == ListSelectedItemStyle.DafaultBackColor &
				this.ListSelectedItemStyle.ForeColor == ListSelectedItemStyle.DafaultForeColor &
				this.ListSelectedItemStyle.GradientEffect == null)
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Defaults are empty text and hidden; ShouldSerializeStatusBar checks exactly these two
		/// values.
		/// </summary>
		internal void ResetStatusBar()
		{
			this.StatusBar.Text = string.Empty;
			this.StatusBar.Visible = false;
		}

		private bool ShouldSerializeStatusBar()
		{
			bool flag = true;
			if (this.StatusBar.Text == string.Empty & this.StatusBar.Visible == false)
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// DropDown decides for itself whether it holds non-default values.
		/// </summary>
		private bool ShouldSerializeDropDown()
		{
			return this.DropDown.ShouldSerializeSelf();
		}

		internal void ResetDropDown()
		{
			this.DropDown.ResetSelf();
		}

		/// <summary>
		/// Both the check and the reset are delegated to the element, which holds the default
		/// height.
		/// </summary>
		internal bool ShouldSerializeDropDownMaxHeight()
		{
			return this.MaskedComboElement.ShouldSerializeDropDownMaxHeight();
		}

		internal void ResetDropDownMaxHeight()
		{
			this.MaskedComboElement.ResetDropDownMaxHeight();
		}

		// prevent flickering when the drop down is opened in spread
		protected override void OnPaint(PaintEventArgs e)
		{
			// Paints through an off-screen buffer the size of the client area. The buffer is first
			// filled with the pixels now on screen, then base painting draws into it with the
			// original clip rectangle, and Render copies the finished image to the screen in one
			// step.
			BufferedGraphicsContext bufferedGraphcisContext = BufferedGraphicsManager.Current;
			// The using block disposes the buffer after Render, even if painting throws.
			using (BufferedGraphics backBufferedGraphics = bufferedGraphcisContext.Allocate(e.Graphics, this.ClientRectangle))
			{
				// The source is a Graphics on the window itself, not e.Graphics, so the copy takes
				// the pixels currently on screen.
				Graphics primaryGraphics = Graphics.FromHwnd(this.Handle);
				IntPtr primaryHandle = primaryGraphics.GetHdc();
				IntPtr backHandle = backBufferedGraphics.Graphics.GetHdc();
				// Copies the window's current pixels into the buffer, so areas that base painting
				// leaves untouched keep their look instead of showing an empty buffer.
				UnsafeNativeMethods.BitBlt(backHandle, 0, 0, this.Width, this.Height, primaryHandle, 0, 0, 0x00CC0020u);
				backBufferedGraphics.Graphics.ReleaseHdc(backHandle);
				primaryGraphics.ReleaseHdc(primaryHandle);
				primaryGraphics.Dispose();

				// Base painting gets a new PaintEventArgs that targets the buffer but keeps the
				// original clip rectangle.
				PaintEventArgs pe = new PaintEventArgs(backBufferedGraphics.Graphics, e.ClipRectangle);
				base.OnPaint(pe);
				// The device contexts were released above, before GDI+ draws into the buffer and
				// before it is rendered.
				backBufferedGraphics.Render(e.Graphics);
			}
		}
	}
}
