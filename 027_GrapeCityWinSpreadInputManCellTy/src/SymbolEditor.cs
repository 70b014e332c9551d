/*
 * Provides the dropdown editor for Symbols properties, drawing each value's icon by filling the
 * cell with the system control colour and handing the value to a SymbolRender from the drawing
 * library. The nested list box sizes its rows to a 32-pixel icon and sizes its width to one
 * measured name. It moves Invalid to the top of the list. It keeps its own copy of the chosen
 * value, refreshed on Start, on Enter and on click, apart from the live selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Drawing.Drawing2D;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// <see cref="Symbols"/>型のプロパティに対するエディタUIのサポートを提供します。
	/// </summary>
	public class SymbolEditor : UIEnumerationEditor
	{
		/// <summary>
		/// アイコンとして表示する列挙値の型
		/// </summary>
		protected override Type EnumType
		{
			// Overridden so the editor works with Symbols; the nested list box relies on the same
			// enum when it moves Invalid.
			get { return typeof(Symbols); }
		}

		/// <summary>
		/// アイコンを描画します
		/// </summary>
		/// <param name="graphics">Graphicsオブジェクト</param>
		/// <param name="rectangle">アイコンを描画する範囲</param>
		/// <param name="value">描画する列挙値</param>
		protected override void PaintEnumIcon(Graphics graphics, Rectangle rectangle, Enum value)
		{
			// The background is filled first so the symbol is drawn over a control-coloured
			// rectangle rather than over whatever was painted there; the brush is disposed
			// straight after.
			using (var brush = new SolidBrush(SystemColors.Control))
			{
				graphics.FillRectangle(brush, rectangle);
			}
			var render = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SymbolRender();
			// A cast between two enum types goes by underlying value only, so both Symbols enums
			// must keep matching numeric values for the right symbol to be drawn.
			render.Symbol = (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols)value;
			render.Draw(graphics, rectangle);
		}

		/// <summary>
		/// エディタとして使用するリストボックスを作成します。
		/// </summary>
		/// <returns>作成したリストボックス</returns>
		internal override EnumerationListBox CreateListBox()
		{
			// Hands back the symbol-specific list box, built with this editor as its owner.
			return new SymbolEditorListBox(this);
		}

		/// <summary>
		/// 値の描画をサポートするかどうかを取得します。
		/// </summary>
		/// <param name="context">コンテキスト情報</param>
		/// <returns>常に false</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// Returning false keeps the property grid from painting a small value preview next to
			// the property, so the icons appear only inside the dropdown.
			return false;
		}

		/// <summary>
		/// ドロップダウンのサイズを変更できるかどうかを取得します。
		/// </summary>
		public override bool IsDropDownResizable
		{
			get { return true; }
		}

		/// <summary>
		/// エディタとして使用するリストボックスのクラス
		/// </summary>
		internal class SymbolEditorListBox : EnumerationListBox
		{
			/// <summary>
			/// The value the list box reports, kept apart from SelectedItem because it is only
			/// refreshed at Start, on Enter and on click.
			/// </summary>
			object _value = null;

			/// <summary>
			/// インスタンスを生成します。
			/// </summary>
			/// <param name="owner">エディタ オブジェクト</param>
			public SymbolEditorListBox(SymbolEditor owner) : base(owner)
			{
				// Each row is the icon plus its top and bottom margins: 32 + 2 + 2 = 36 pixels.
				this.ItemHeight = this.IconWidth + this.IconMargin.Vertical;
				this.Height = 288;

				// The width is sized to the displayed name of BackSpace, measured with the list's
				// font.
				var headerText = Enum.GetName(typeof(Symbols), Symbols.BackSpace);
				var foramt = new StringFormat(StringFormatFlags.NoWrap);
				foramt.LineAlignment = StringAlignment.Center;
				foramt.Alignment = StringAlignment.Near;
				int maxWidth = 0;
				using (var temp = new Bitmap(1, 1))
				using (var graphics = Graphics.FromImage(temp))
				{
					// Margins 2 + 2, icon 32 and gap 1 are added to the measured text and the
					// scroll bar width, so a 60-pixel name with a 17-pixel scroll bar gives 4 + 32
					// + 1 + 60 + 17 = 114 pixels; the 1x1 bitmap only supplies a Graphics to
					// measure with.
					maxWidth = this.IconMargin.Horizontal + this.IconWidth + this.SpaceBetweenIconAndCaption
						+ (int)graphics.MeasureString(headerText, this.Font, PointF.Empty, foramt).Width
						+ SystemInformation.VerticalScrollBarWidth;
				}
				foramt.Dispose();
				this.Width = maxWidth;

				// 無効値を先頭に移動する
				this.Items.Remove(Symbols.Invalid);
				this.Items.Insert(0, Symbols.Invalid);
			}
			/// <summary>
			/// アイコンの幅を取得します。
			/// </summary>
			protected override int IconWidth
			{
				get { return 32; }
			}

			/// <summary>
			/// アイコンの余白を取得します。
			/// </summary>
			protected override Padding IconMargin
			{
				get { return new Padding(2); }
			}

			/// <summary>
			/// アイコンとキャプションとの間隔を取得します。
			/// </summary>
			protected override int SpaceBetweenIconAndCaption
			{
				get { return 1; }
			}

			/// <summary>
			/// フォーカス枠を描画するかどうかを取得します
			/// </summary>
			protected override bool RenderFocus
			{
				get { return false; }
			}

			/// <summary>
			/// 項目の選択状態を取得または設定します
			/// </summary>
			public override object Value
			{
				get { return _value; }
				set
				{
					// The stored value is updated even when no item matches it.
					_value = value;
					if (this.SelectedItem != value)
					{
						foreach (object item in this.Items)
						{
							// The object == operator compares references here, so an item matches
							// only when it is the very object passed in.
							if (item == value)
							{
								this.SelectedItem = item;
								return;
							}
						}
					}
					this.SelectedItem = null;
				}
			}

			/// <summary>
			/// Enter キーが押されたときに選択項目を値として確定します。
			/// </summary>
			protected override void OnKeyDown(KeyEventArgs e)
			{
				if (e.KeyData == Keys.Return)
				{
					// The highlighted item is captured before the base key handling runs.
					_value = this.SelectedItem;
				}
				base.OnKeyDown(e);
			}

			/// <summary>
			/// マウスクリック
			/// は閉じるイベントが発生しない場合があるため終了時に取得
			/// </summary>
			protected override void OnClick(EventArgs e)
			{
				base.OnClick(e);
				// Read after the base click handling so the selection that the click made is the
				// one stored.
				_value = this.SelectedItem;
			}

			/// <summary>
			/// エディタを開始します。
			/// </summary>
			public override void Start(IWindowsFormsEditorService service, object value)
			{
				base.Start(service, value);
				// Taken from SelectedItem after base.Start so the stored value matches whatever
				// the base left selected.
				_value = this.SelectedItem;
			}
		}
	}
}
