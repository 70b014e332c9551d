/*
 * Edits an IP address as a fixed sequence of number fields separated by literal "." or ":" fields,
 * hosted in an IPAddressView that CreateTopLevelElement supplies as the top-level element.
 * TextEditor, InnerEditor, Spin and SideButtons all reach into that view, so they only work once
 * it exists. InputMode selects the layout, and OnInputModeChanged rebuilds the editor's field list
 * from scratch, both during initialization and whenever the mode actually changes. Properties that
 * make no sense for separate fields, such as PromptChar and ShowLiterals, are fixed and reject
 * assignment.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security;
using System.Security.Authentication;
using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Views;
using IPAddressFieldCollection = GrapeCity.Win.Spread.InputMan.CellType.Fields.IPAddressFieldCollection;
using IPAddressNumberField = GrapeCity.Win.Views.IPAddressNumberField;
using IPAddressLiteralField = GrapeCity.Win.Views.IPAddressLiteralField;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>IPアドレスを入力できるコントロールです。</summary>
	[
	ToolboxBitmap(typeof(GcIPAddress), @"GcIPAddress.png"),
	ToolboxItem(false),

	DefaultProperty("Text"),
	DefaultEvent("TextChanged"),
	DefaultBindingProperty("Text"),

	Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcIPAdressDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"),
	Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.IPAddressControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor)),
	SRDescription("ToolboxItemDescription.GcIPAddress")
	]
	internal class GcIPAddress : FieldsEditorControl
	{
		private IPMode _ipMode;
		private IPAddressFieldCollection _fields;

		#region ctor

		/// <summary><see cref="GcIPAddress"/> クラスの新しいインスタンスを表す <see cref="GcIPAddress"/> を初期化します。</summary>
		public GcIPAddress()
			: base()
		{
		}

		/// <summary><see cref="GcIPAddress"/> クラスの新しいインスタンスを、呼び出し元アセンブリを検証して初期化します。</summary>
		/// <param name="dummy1">ダミー引数です</param>
		/// <param name="dummy2">ダミー引数です</param>
		internal GcIPAddress(object dummy1, object dummy2)
			: base()
		{
			// Only a calling assembly accepted by CodeAccessAuthorization may use this
			// constructor; any other caller gets an AuthenticationException and the instance is
			// never handed back.
			bool check = CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly());
			if (!check)
			{
				throw new AuthenticationException();
			}
		}

		#endregion

		#region 初期化

		internal override void InitializeComponents()
		{
			base.InitializeComponents();

			// AutoConvert is switched off before the first field layout is built.
			// OnInputModeChanged then runs with whatever _ipMode holds at that point, which is the
			// enum's default value unless InputMode was already set.
			InnerEditor.AutoConvert = false;
			OnInputModeChanged();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		internal override ITextEditor TextEditor
		{
			// The editor comes from the top-level IPAddressView, so every member that goes through
			// InnerEditor depends on CreateTopLevelElement having produced that view.
			get { return IPAddressView.Editor; }
		}

		internal IPAddressEditor InnerEditor
		{
			// The cast uses "as", so this is null if the view's editor is not an IPAddressEditor;
			// callers such as Spin and the navigation methods dereference it without checking.
			get { return this.TextEditor as IPAddressEditor; }
		}

		private IPAddressView IPAddressView
		{
			get
			{
				// The Debug.Assert fires only in debug builds; in a release build a missing view
				// is returned as null and fails later in callers such as SideButtons.
				IPAddressView view = this.TopLevelElement as IPAddressView;
				Debug.Assert(view != null);

				return view;
			}
		}

		/// <summary>フィールドを区切る文字を取得または設定します。</summary>
		/// <remarks>
		/// <para>このプロパティは使用しません。IP アドレスコントロールではセパレートフィールドを使用するため、プロンプト文字列は使用しません。 </para>
		/// </remarks>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public override char PromptChar
		{
			get
			{
				return base.PromptChar;
			}
			set
			{
				// Reading still returns the base value, but any assignment throws
				// NotSupportedException, so designers and serializers must not write this
				// property.
				throw new NotSupportedException();
			}
		}

		/// <summary>コントロールの高さを取得します。</summary>
		/// <value>高さ (ピクセル単位) を示す <see cref="Int32"/> 値が返されます。</value>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Advanced),
		SRCategory("Category.Layout"),
		SRDescription("EditBase.PreferredHeight"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int PreferredHeight
		{
			get { return this.PreferredSize.Height; }
		}

		/// <summary>フィールドで定義された入力する文字を表すリテラルを表示するモードを取得または設定します。</summary>
		/// <value>既定値は <see cref="ShowLiterals.Always"/> です。</value>
		/// <remarks>
		/// <para>IP アドレスコントロールで指定できる値は <see cref="ShowLiterals.Always"/> のみです。</para>
		/// </remarks>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public ShowLiterals ShowLiterals
		{
			// The getter always reports Always whatever was set before, and the setter throws
			// NotSupportedException.
			get { return GrapeCity.Win.Spread.InputMan.CellType.ShowLiterals.Always; }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// スピン機能を取得します。
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRCategory("Category.Behavior"),
		SRDescription("GcIPAddress.Spin")
		]
		public Spin Spin
		{
			get
			{
				return InnerEditor.Spin;
			}
		}


		/// <summary>リテラルと 10 進数のテキストの入力モードを取得または設定します。</summary>
		/// <value><see cref="IPMode"/> のメンバです。</value>
		[
		DefaultValue(IPMode.IPv4),
		SRCategory("Category.Behavior"),
		SRDescription("GcIPAddress.InputMode")
		]
		public IPMode InputMode
		{
			get { return _ipMode; }
			set
			{
				// The fields are rebuilt only when the value really changes; assigning the current
				// mode again leaves the existing fields and their input untouched.
				if (value != _ipMode)
				{
					_ipMode = value;
					OnInputModeChanged();
				}
			}
		}

		/// <summary>コントロールに固定で表示するフィールドのコレクションを取得します。</summary>
		/// <value>フィールドのコレクションを返します。</value>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Browsable(false)
		]
		public IPAddressFieldCollection Fields
		{
			get { return _fields; }
		}

		/// <summary>コントロールの右側に表示する任意のサイドボタンのコレクションを取得します。</summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRCategory("Category.Button"),
		SRDescription("GcIPAddress.SideButtons")
		]
		public SideButtonCollection SideButtons
		{
			get { return IPAddressView.SideButtons; }
		}

		#region Method

		/// <summary>コントロールに関する情報を表示します。</summary>
		public void AboutBox()
		{
			SplashForm dlg = new SplashForm();
			dlg.ShowDialog();
		}

		/// <summary>現在入力文字のあるフィールドのインデックスより前のフィールドを入力文字のあるようにします。</summary>
		/// <remarks>現在のフィールドが最初のフィールドだった場合は、操作を行いません。</remarks>
		[
		ShortcutAction,
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public void PreviousField()
		{
			// Each navigation method passes straight to the inner editor, which decides what
			// happens at the first or last field.
			InnerEditor.PreviousField();
		}

		/// <summary>現在入力文字のあるフィールドのインデックスより後のフィールドを入力文字のあるようにします。</summary>
		/// <remarks>現在のフィールドが最後のフィールドだった場合は、操作を行いません。</remarks>
		[
		ShortcutAction,
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public void NextField()
		{
			InnerEditor.NextField();
		}

		/// <summary>現在入力文字のあるフィールドのインデックスより前のフィールドを入力文字のあるようにします。</summary>
		/// <remarks>現在のフィールドが最初のフィールドだった場合は、コントロールに対するフォーカスを移動します。</remarks>
		[
		ShortcutAction,
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public void PreviousFieldThenControl()
		{
			InnerEditor.PreviousFieldThenControl();
		}

		/// <summary>現在入力文字のあるフィールドのインデックスより後のフィールドを入力文字のあるようにします。</summary>
		/// <remarks>現在のフィールドが最後のフィールドだった場合は、コントロールに対するフォーカスを移動します。</remarks>
		[
		ShortcutAction,
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public void NextFieldThenControl()
		{
			InnerEditor.NextFieldThenControl();
		}

		#endregion Method

		#region ShouldSerialize

		internal bool ShouldSerializeSpin()
		{
			// Spin is serialized as soon as any one of these settings differs from the values
			// treated as defaults here: AllowSpin, SpinOnKeys, Wrap and SpinOnWheel true, and
			// Increment 1.
			return Spin.AllowSpin == false
				|| Spin.Increment != 1
				|| Spin.SpinOnKeys == false
				|| Spin.Wrap == false
				|| Spin.SpinOnWheel == false;
		}

		internal bool ShouldSerializeSideButtons()
		{
			return SideButtons.Count > 0;
		}

		internal bool ShouldSerializeFields()
		{
			// A null collection also counts as worth serializing; an existing but empty collection
			// is skipped.
			return _fields == null || _fields.Count > 0;
		}

		#endregion

		private void OnInputModeChanged()
		{
			// The rebuild is bracketed by a Refresh Changing notification here and a Refresh
			// Changed notification at the end, so the editor sees the whole replacement as one
			// change. Both the executor's segments and the editor's fields are cleared first, so
			// the new layout starts from empty.
			this.InnerEditor.OnFieldsCollectionChanging(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));

			this.InnerEditor.SegmentsActionExecutor.Segments.Clear();
			this.InnerEditor.Fields.Clear();

			if (InputMode == IPMode.IPv4)
			{
				// Three number/"." pairs plus a final number give 4 IPv4 number fields and 3 dots,
				// 7 fields in all.
				for (int i = 0; i <= 2; i++)
				{
					InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV4Field));
					InnerEditor.Fields.Add(new IPAddressLiteralField("."));
				}

				InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV4Field));
			}
			else if (InputMode == IPMode.IPv6)
			{
				// Seven number/":" pairs plus a final number give 8 IPv6 number fields and 7
				// colons, 15 fields in all.
				for (int i = 0; i <= 6; i++)
				{
					InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV6Field));
					InnerEditor.Fields.Add(new IPAddressLiteralField(":"));
				}

				InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV6Field));
			}
			else
			{
				// Any other mode gets a mixed layout: 6 IPv6 number fields each followed by ":",
				// then 3 IPv4 number/"." pairs and a last IPv4 number, which is 19 fields shaped
				// like x:x:x:x:x:x:d.d.d.d.
				for (int i = 0; i <= 5; i++)
				{
					InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV6Field));
					InnerEditor.Fields.Add(new IPAddressLiteralField(":"));
				}
				for (int i = 0; i <= 2; i++)
				{
					InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV4Field));
					InnerEditor.Fields.Add(new IPAddressLiteralField("."));
				}

				InnerEditor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV4Field));
			}

			// A new wrapper collection is made on every rebuild, so a Fields reference obtained
			// before a mode change is not the object returned afterwards.
			this._fields = new IPAddressFieldCollection(this);

			this.InnerEditor.OnFieldsCollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
		{
			return new IPAddressView();
		}
	}
}
