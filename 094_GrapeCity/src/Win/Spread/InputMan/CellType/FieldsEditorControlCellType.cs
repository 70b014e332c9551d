/*
 * An abstract cell type base that holds four field-editor settings: clip content, prompt
 * character, literal display and Tab key action. It carries them through each path the cell type
 * uses: setting up the live editor, preparing a paint helper, equality, binary serialization, XML
 * serialization and cloning. Subclasses can stop the transfer of literals, prompt character or tab
 * action by overriding the matching IsSupport property, and both setup paths check it. ClipContent
 * is always applied to the live editor. In every persistence path the base class handles its own
 * state first, then these four values follow.
 */
using System;
using System.Runtime.Serialization;
using GrapeCity.Win.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// DateTimeOffsetEditorや拡張TimeSpanEditorなどのFieldsEditorControlを使用するCellTypeで共通の機能を提供します。
    /// </summary>
    /// <remarks>
    /// このクラスを継承して、特定のCellTypeの実装を作ります。
    /// </remarks>
#pragma warning disable 618
    public abstract class FieldsEditorControlCellType : InputManCellTypeBase
#pragma warning restore 618
    {
        /// <summary>
        /// This version number is written with each binary save under the key
        /// FieldsEditorControlCellType_saveVersion.
        /// </summary>
        private const int _saveVersion = 0;
        private char _promptChar = '_';
        /// <summary>
        /// These enum fields have no initializer, so a new instance starts at each enum's zero
        /// value.
        /// </summary>
        private ClipContent _clipContent;
        private ShowLiterals _showLiterals;
        private TabAction _tabAction;

        internal FieldsEditorControlCellType()
        {
        }

        /// <summary>基本クラスの逆直列化を呼び出します。</summary>
        protected FieldsEditorControlCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match those written in GetObjectData. SerializationInfo.GetValue
            // throws when a key is absent, so a stream lacking any of the five entries fails to
            // load.
            int num = info.GetInt32("FieldsEditorControlCellType_saveVersion");
            this._clipContent = (ClipContent)info.GetValue("_clipContent", typeof(ClipContent));
            this._promptChar = (char)info.GetValue("_promptChar", typeof(char));
            this._showLiterals = (ShowLiterals)info.GetValue("_showLiterals", typeof(ShowLiterals));
            this._tabAction = (TabAction)info.GetValue("_tabAction", typeof(TabAction));
        }

        /// <summary>
        /// データ入力欄全体が入力されたときにCellTypeが保持するValueプロパティの値をどのようなものにするかをEnumで指定する、およびそれを取得または設定する値を取得または設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue(ClipContent.IncludeLiterals)]
        [SRDescription("FieldsEditorControl.ClipContent")]
        public ClipContent ClipContent
        {
            get
            {
                return this._clipContent;
            }
            set
            {
                this._clipContent = value;
            }
        }

        /// <summary>
        /// Tabキーを押下したときのアクションをEnumで指定する、およびそれを取得または設定する値を取得または設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue(TabAction.Control)]
        [SRDescription("FieldsEditorControl.TabAction")]
        public TabAction TabAction
        {
            get
            {
                return this._tabAction;
            }
            set
            {
                this._tabAction = value;
            }
        }

        /// <summary>
        /// データ入力欄の"."や"/"や"-"などのリテラルを表示するかを決定する値を取得または設定する値を取得または設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue(ShowLiterals.Always)]
        [SRDescription("FieldsEditorControl.ShowLiterals")]
        public ShowLiterals ShowLiterals
        {
            get
            {
                return this._showLiterals;
            }
            set
            {
                this._showLiterals = value;
            }
        }

        /// <summary>
        /// 日の入力欄の中のプロンプトキャラクタを返します/設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue('_')]
        [SRDescription("FieldsEditorControl.PromptChar")]
        public virtual char PromptChar
        {
            get { return this._promptChar; }
            set
            {
                // A null character is stored as a space. For example, assigning '\0' makes
                // PromptChar return ' '. The serialization paths write the field directly and skip
                // this mapping.
                if (value == '\0')
                {
                    value = ' ';
                }

                this._promptChar = value;
            }
        }

        /// <summary>
        /// A subclass that returns false from one of these three properties keeps
        /// InitializeEditorControl and InitialPropertyForPaint from touching that editor property.
        /// </summary>
        internal virtual bool IsSupportShowLiterals
        {
            get { return true; }
        }

        internal virtual bool IsSupportPromptChar
        {
            get { return true; }
        }

        internal virtual bool IsSupportTabAction
        {
            get { return true; }
        }

        /// <summary>このCellTypeの状態(各プロパティの値)を比較して、等しければtrueを返します。</summary>
        public override bool Equals(object obj)
        {
            // Reference equality short-circuits before any field comparison.
            if (this == obj)
            {
                return true;
            }

            FieldsEditorControlCellType targetCT = obj as FieldsEditorControlCellType;
            if (targetCT == null)
            {
                return false;
            }

            // _editorZoomPackage comes from the base class. It is equal when both references
            // match, including both null, or when the target's package reports Equals with this
            // one.
            return (base.Equals(obj) &&
                targetCT._clipContent == this._clipContent &&
                (targetCT._editorZoomPackage == this._editorZoomPackage ||
                    (targetCT._editorZoomPackage != null && targetCT._editorZoomPackage.Equals(this._editorZoomPackage))) &&
                targetCT._promptChar == this._promptChar &&
                targetCT._showLiterals == this._showLiterals &&
                targetCT._tabAction == this._tabAction);
        }

        /// <summary>
        /// Spreadのセルに表示される、Inputオブジェクトを初期化します。
        /// </summary>
        public override void InitializeEditorControl(System.Windows.Forms.Control control, FarPoint.Win.Spread.Appearance appearance, float zoomFactor)
        {
            // For any control that is not a FieldsEditorControl the method returns at once, so
            // even the base initialization is skipped.
            FieldsEditorControl fieldEditor = (control as FieldsEditorControl);

            if (fieldEditor == null)
            {
                return;
            }

            // The base runs first, so the four values assigned below take precedence over anything
            // it set on the same editor.
            base.InitializeEditorControl(control, appearance, zoomFactor);
            fieldEditor.ClipContent = this._clipContent;

            if (this.IsSupportShowLiterals)
            {
                fieldEditor.ShowLiterals = this._showLiterals;
            }

            if (this.IsSupportTabAction)
            {
                fieldEditor.TabAction = this._tabAction;
            }

            if (this.IsSupportPromptChar)
            {
                fieldEditor.PromptChar = this._promptChar;
            }
        }

        /// <summary>
        /// The paint path sets only the prompt character and literal display, never ClipContent or
        /// TabAction. paintHelper must be a FieldsEditorControl, because it is used without a null
        /// check.
        /// </summary>
        internal override void InitialPropertyForPaint(EditBase paintHelper, object value, FarPoint.Win.Spread.Appearance appearance, float zoomFactor, bool forText)
        {
            FieldsEditorControl fieldEditor = (paintHelper as FieldsEditorControl);

            if (this.IsSupportPromptChar)
            {
                fieldEditor.PromptChar = this._promptChar;
            }

            if (this.IsSupportShowLiterals)
            {
                fieldEditor.ShowLiterals = this.ShowLiterals;
            }

            // Here the base runs after the two assignments, so the helper already has them when
            // the base prepares it with the value.
            base.InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, forText);
        }

        /// <summary>基本クラスの直列化を呼び出し、このクラスの値を追加します。</summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Base data is written first. These keys are read back by the deserialization
            // constructor.
            info.AddValue("FieldsEditorControlCellType_saveVersion", _saveVersion);
            info.AddValue("_clipContent", this._clipContent);
            info.AddValue("_promptChar", this._promptChar);
            info.AddValue("_showLiterals", this._showLiterals);
            info.AddValue("_tabAction", this._tabAction);
        }

        /// <summary>セルタイプの値をXMLスプレッドシートにシリアライズします。</summary>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            // The base result is ignored, and this method always reports success.
            base.Serialize(w);

            SerializeHelper.Serialize(w, this._clipContent, "ClipContent");
            SerializeHelper.Serialize(w, this._promptChar, "PromptChar");
            SerializeHelper.Serialize(w, this._showLiterals, "ShowLiterals");
            SerializeHelper.Serialize(w, this._tabAction, "TabAction");

            return true;
        }

        /// <summary>XMLスプレッドシートからセルタイプの値を逆シリアライズします。</summary>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            base.Deserialize(r);

            // The loop reads the nodes that follow and picks out the four element names; other
            // elements, text and end tags are skipped.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        switch (r.Name)
                        {
                            case "ClipContent":
                                this._clipContent = SerializeHelper.DeserializeSimpleType<ClipContent>(r);
                                break;
                            case "PromptChar":
                                // The character is stored directly, so the '\0'-to-space mapping
                                // of the setter does not apply.
                                this._promptChar = SerializeHelper.DeserializeSimpleType<char>(r);
                                break;
                            case "ShowLiterals":
                                this._showLiterals = SerializeHelper.DeserializeSimpleType<ShowLiterals>(r);
                                break;
                            case "TabAction":
                                this._tabAction = SerializeHelper.DeserializeSimpleType<TabAction>(r);
                                // The method returns right after TabAction, the last of the four
                                // elements Serialize writes. Without it the loop would keep
                                // reading to the end of the reader.
                                return true;
                            default:
                                break;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        break;
                }
            }

            return true;
        }

        /// <summary>複製を行います。</summary>
        public override object Clone()
        {
            // The four values are copied explicitly onto the object the base Clone returns.
            FieldsEditorControlCellType fieldCT = (base.Clone() as FieldsEditorControlCellType);
            fieldCT._clipContent = this._clipContent;
            fieldCT._promptChar = this._promptChar;
            fieldCT._showLiterals = this._showLiterals;
            fieldCT._tabAction = this._tabAction;

            return fieldCT;
        }
    }
}
