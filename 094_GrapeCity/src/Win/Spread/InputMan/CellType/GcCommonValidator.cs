/*
 * Provides a toolbox validator for general Windows Forms controls that defers almost all behaviour
 * to Validator<Control>. The item collection members only forward to the base class so they can
 * carry a designer collection editor. CanExtend changes the base rule in two ways. UpDownBase
 * controls are accepted outright. Every other ScrollableControl is refused, even when the base
 * class would accept it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Drawing;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(GcCommonValidator), "GcCommonValidator.png")]
	[SRDescription("ToolboxItemDescription.GcCommonValidator")]
	internal class GcCommonValidator : Validator<Control>
	{
		/// <summary>
		/// Shows the splash form modally, so the call blocks until the user closes it.
		/// </summary>
		public void AboutBox()
		{
			SplashForm splashForm = new SplashForm();
			splashForm.ShowDialog();
		}

		/// <summary>
		/// Overridden only to attach the designer collection editor, which is named by string so it
		/// resolves at design time without a reference to the design assembly; the collection
		/// itself comes straight from the base class.
		/// </summary>
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcCommonValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457",
			typeof(UITypeEditor))]
		public override ValidateItemCollection GetValidateItems(Control control)
		{
			return base.GetValidateItems(control);
		}

		/// <summary>
		/// Same as GetValidateItems: the getter and setter pass through to the base, and the
		/// override exists only to carry the editor attribute.
		/// </summary>
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcCommonValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457",
			typeof(UITypeEditor))]
		public override ValidateItemCollection DefaultValidateItems
		{
			get { return base.DefaultValidateItems; }
			set { base.DefaultValidateItems = value; }
		}

		/// <summary>
		/// 指定したオブジェクトがコントロールにエクステンダ プロパティを提供できるかどうかを返します。
		/// </summary>
		/// <remarks>
		/// 以下の場合 false を返します
		/// (1) コントロールではない
		/// (2) 処理系が対応していないコントロール（ScrollableControl）
		/// </remarks>
		/// <param name="extendee"></param>
		/// <returns>プロパティをコントロールに拡張できる場合 true。それ以外の場合 false。</returns>
		public override bool CanExtend(object extendee)
		{
			// UpDownBase can't be extended in base class CanExtend method.
			if (extendee is System.Windows.Forms.UpDownBase) { return true; }
			// UpDownBase derives from ContainerControl and therefore from ScrollableControl, so
			// the early return above must stay first; placed after this line, it would never be
			// reached for NumericUpDown or DomainUpDown, and they would be refused.
			return base.CanExtend(extendee) && !(extendee is ScrollableControl);
		}
	}
}
