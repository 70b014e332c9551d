/*
 * Property-grid editor that opens SplashForm as a modal about box. When a real instance is being
 * edited, GetEditStyle reports Modal so the grid shows a button, and EditValue shows the form
 * through the designer's editor service. No value is ever edited: EditValue always returns null.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// SplashFormを呼び出すためのエディタを表します。
	/// </summary>
	internal class AboutEditor : UITypeEditor
	{
		/// <summary>
		/// Service from the most recent EditValue call; it is refreshed on each call.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// SplashFormを表すフォームを呼び出ます。
		/// </summary>
		/// <param name="context">オブジェクトのコンテキスト情報</param>
		/// <param name="provider">プロバイダー情報</param>
		/// <param name="value">データオブジェクト</param>
		/// <returns>→null</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// With no context, instance or provider, nothing is shown and null is still returned.
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					SplashForm box = new SplashForm();
					// The service parents the dialog to the designer window; the form is disposed
					// as soon as it closes.
					edSvc.ShowDialog(box);
					box.Dispose();
				}
			}

			return null;
		}

		/// <summary>
		/// 使用するエディタ画面をModalに設定します。
		/// </summary>
		/// <param name="context">ファイル記録場所のコンテキスト情報</param>
		/// <returns>Modal表示に設定した列挙型</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Without an instance, Modal is not forced and the base style is used instead.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}

		/// <summary>
		/// エディタの表示形式を表すための列挙型情報を返します。
		/// </summary>
		/// <returns>Modal表示に設定した列挙型</returns>
		public UITypeEditorEditStyle GetEditStyle()
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
