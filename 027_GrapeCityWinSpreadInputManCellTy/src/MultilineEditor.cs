/*
 * A text box editor for string and char property values that converts between the bound value and
 * the text and raises its own ValueChanged event only for edits that do not come through the Value
 * setter. The Value setter records the runtime type of the value it receives, and both getters
 * convert text back to that type. The char conversion maps empty text to '\0' and back. OnEnter
 * copies Value into RestoredValue, so the content from before focus can later be read back in the
 * same type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 複数行入力を扱うエディタです。
    /// </summary>
    [ToolboxItem(false)]
    internal class MultilineEditor : GcTextBox, IPropertyBindable
    {
        /// <summary>
        /// Valueプロパティにセットするのがユーザの操作によるものであるかを判断するフラグ
        /// </summary>
        private bool ValueIsChangedByUser = true;

        /// <summary>
        /// ValueChangedイベントの定義
        /// </summary>
        public event System.EventHandler ValueChanged;

        /// <summary>
        /// MultilineEditorクラスのデフォルトコンストラクタです。
        /// </summary>
        public MultilineEditor()
            :
            base(null, null)
        {
        }

        /// <summary>
        /// 入力されているテキストを取得、設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            // The return type follows the type recorded by the last Value assignment. For example,
            // setting 'A' shows "A" and reads back as the char 'A'. If the text has since become
            // "AB", Convert.ToChar throws a FormatException, because it accepts only
            // single-character strings.
            get
            {
                switch (_currentType.FullName)
                {
                    case "System.String":
                        return (string)this.Text;

                    case "System.Char":
                        // Empty text reads as '\0', which is the reverse of the setter's rule that
                        // shows '\0' as empty text.
                        if (this.Text == string.Empty)
                            return '\0';
                        else
                            return Convert.ToChar(this.Text);
                    default:
                        // This covers the type still being object, either because Value was never
                        // set or because it was set to null, so the text comes back as a plain
                        // string.
                        return this.Text;
                }
            }
            set
            {
                // A null value records object as the type, so the getter later returns plain text.
                // The default branch below then shows empty text for it.
                _currentType = value == null ? typeof (object) : value.GetType();

                try
                {
                    // Clearing the flag makes the TextChanged caused by the assignment below skip
                    // ValueChanged. The finally block sets it back even if the assignment throws.
                    this.ValueIsChangedByUser = false;

                    switch (_currentType.FullName)
                    {
                        case "System.String":
                            this.Text = value.ToString();
                            break;
                        case "System.Char":
                            if ((char)value == '\0')
                                this.Text = string.Empty;
                            else
                                this.Text = value.ToString();
                            break;
                        default:
                            this.Text = value == null ? string.Empty : value.ToString();
                            break;
                    }
                }
                finally
                {
                    this.ValueIsChangedByUser = true;
                }

            }
        }

        /// <summary>
        /// このエディタが割り当て可能な型の配列を取得します。
        /// </summary>
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            get
            {
                return new System.Type[]
                {
                    typeof(string),
                    typeof(char)
                };
            }
        }

        /// <summary>
        /// コントロールの取得フォーカス前の内容を格納するメンバ変数
        /// </summary>
        private string _restoredValue = string.Empty;

        /// <summary>
        /// This starts as object, so Value and RestoredValue return plain strings until Value is
        /// first assigned.
        /// </summary>
        private System.Type _currentType = typeof (object);

        /// <summary>
        /// コントロールの取得フォーカス前の内容を取得、設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            // The conversion uses the type recorded by the latest Value assignment, not the type
            // in effect when the content was saved.
            get
            {
                switch (_currentType.FullName)
                {
                    case "System.String":
                        return (string)_restoredValue;
                    case "System.Char":
                        if (_restoredValue == string.Empty)
                            return '\0';
                        else
                            return Convert.ToChar(_restoredValue);
                    default:
                        return _restoredValue;
                }
            }
            set
            {
                // The value is stored as a string. A char '\0' becomes the one-character string
                // "\0", not empty text, and Convert.ToChar turns it back into '\0' in the getter.
                _restoredValue = value.ToString();
            }
        }

        /// <summary>
        /// テキストの変更時の処理
        /// </summary>
        /// <remarks>
        /// テキストの変更を通知する独自のイベントをここで発生させます。
        /// </remarks>
        /// <param name="e">イベント引数</param>
        protected override void OnTextChanged(System.EventArgs e)
        {
            // The base call comes first, so the base TextChanged handlers run before ValueChanged.
            base.OnTextChanged(e);

            if (this.ValueIsChangedByUser)
            {
              // 独自のイベントを発生させます。
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// カーソル取得時の処理
        /// </summary>
        /// <remarks>
        /// 取得フォーカス時に、元の値をメンバ変数に保存します。
        /// </remarks>
        /// <param name="e">イベント引数</param>
        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);

            // Reading Value here saves the content in the current bound type's text form each time
            // focus arrives.
            this.RestoredValue = this.Value;
        }


        #region IPropertyBindable

        /// <summary>
        /// The interface's ReadOnly reads and writes the base control's ReadOnly.
        /// </summary>
        bool IPropertyBindable.ReadOnly
        {
            get { return base.ReadOnly; }
            set { base.ReadOnly = value; }
        }

        #endregion
    }
}
