/*
 * Opens the chart designer form or the setup wizard form as modal dialogs for a SharpGraph
 * designer, optionally focused on a held hover target. The constructor stores the designer and
 * target, and CreateEventHandler exposes a menu-style handler that opens the designer with no
 * extra arguments. Both dialogs are shown through the design host's IUIService when one is found.
 * The chart designer alone otherwise falls back to a private stub that parents the dialog to the
 * designer itself. Errors are traced and reported instead of propagated.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Wizard;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// ホールドするItemへのリンクとコマンドをクエリする
	/// コマンドが実行された時は、ホールドしているItemのコンテキストが適用されている。
	/// </summary>
	internal sealed class DesignerCommandHandler
	{
		public DesignerCommandHandler(SharpGraph designer, IMouseEnabled mouseEnabled)
		{
			m_Designer = designer;
			this.Target = mouseEnabled;
		}

		private DesignerCommandHandler()
		{
		}

		/// <summary>
		/// 設定されている対象オブジェクト
		/// </summary>
		public IMouseEnabled Target
		{
			get { return m_MouseEnabled; }
			set { m_MouseEnabled = value; }
		}

		/// <summary>
		/// 得られるEventHandler。
		/// ChartDesignerForm.Initで与えるItemに、デザイナと対象可能ホバーオブジェクトを
		/// 設定してShowする。
		/// </summary>
		public EventHandler CreateEventHandler()
		{
			// Each call makes a new delegate bound to this instance, so the target current when
			// the command fires is used, not the one at creation.
			return new EventHandler(OnCommand);
		}

		private void OnCommand(object sender, EventArgs e)
		{
			ShowChartDesigner();
		}

		/// <summary>
		/// ChartDesignerを直接起動したい場合の口
		/// </summary>
		public void ShowChartDesigner(params object[] vs)
		{
			try
			{
				// The form is disposed as soon as the modal dialog closes, before the forced
				// collection below.
				using(var f = new ChartDesignerForm())
				{
					f.Init(m_Designer, m_Designer.GetDesignerHost(), vs);
					// Only targets that are Item instances become the active item; any other
					// IMouseEnabled, or null, leaves the form's default selection.
					if(Target is Item item)
						f.ActiveItem = item;
					UIService.ShowDialog(f);
				}
				GC.Collect();
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.TraceError(e.ToString());
				// The error is shown through the same service lookup, so with no host it appears
				// in a message box captioned from resource 31025.
				UIService.ShowError(e);
			}
		}

		/// <summary>
		/// Resolved anew on each access, so a host attached or detached after construction is
		/// picked up.
		/// </summary>
		private IUIService UIService
		{
			get
			{
				var host = m_Designer.GetDesignerHost();
				// A null host, or a host without the service, yields the fallback stub owned by
				// the designer window.
				return ((host != null) ? host.GetService(typeof(System.Windows.Forms.Design.IUIService)) as IUIService : null)
					?? new divTestUiService(m_Designer);
			}
		}

		/// <summary>
		/// Returns the wizard's DialogResult, or Abort if any step throws.
		/// </summary>
		public DialogResult ShowWizard(params object[] vs)
		{
			try
			{
				// Holds the dialog's result from either the host's UI service or the fallback
				// path.
				DialogResult result = DialogResult.None;
				using (var f = new WizardForm())
				{
					var host = m_Designer.GetDesignerHost();
					f.Init(m_Designer, host, vs);
					if(Target is Item item)
						f.ActiveItem = item;
					// A host that exists but offers no IUIService shows nothing, and None is
					// returned.
					if (host != null)
					{
						var svc = host.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;
						if (svc != null)
							result = svc.ShowDialog(f);
					}
					else
						result = f.ShowDialog(m_Designer);
				}
				GC.Collect();
				return result;
			}
			catch (Exception e)
			{
				// The message is resource text followed by the stack trace, not the exception
				// message.
				MessageBox.Show(ResourceLookup.LookupValue(31066) + e.StackTrace, ResourceLookup.LookupValue(31086));
				return System.Windows.Forms.DialogResult.Abort;
			}
		}

		private IMouseEnabled m_MouseEnabled;
		private SharpGraph m_Designer;

		/// <summary>
		/// UIServiceが取得できない場合のテスト用（ダミー）
		/// </summary>
		private class divTestUiService : System.Windows.Forms.Design.IUIService
		{
			/// <summary>
			/// The owner is the window every dialog shown through ShowDialog is parented to.
			/// </summary>
			public divTestUiService(System.Windows.Forms.IWin32Window owner)
			{
				m_Owner = owner;
			}

			public bool CanShowComponentEditor(object component)
			{
				throw new System.NotSupportedException();
			}

			public System.Windows.Forms.IWin32Window GetDialogOwnerWindow()
			{
				throw new System.NotSupportedException();
			}

			public void SetUIDirty()
			{
				throw new System.NotSupportedException();
			}

			public bool ShowComponentEditor(object component, System.Windows.Forms.IWin32Window parent)
			{
				throw new System.NotSupportedException();
			}

			/// <summary>
			/// One of the few members that works; most others throw NotSupportedException.
			/// </summary>
			public DialogResult ShowDialog(Form form)
			{
				return form.ShowDialog(m_Owner);
			}

			public void ShowError(string message)
			{
				MessageBox.Show(message, ResourceLookup.LookupValue(31025));
			}

			/// <summary>
			/// Prefixes resource text 30932 to the exception message and then shows it in the
			/// captioned message box.
			/// </summary>
			public void ShowError(Exception ex)
			{
				ShowError(ResourceLookup.LookupValue(30932) + ex.Message);
			}

			public void ShowError(Exception ex, string message)
			{
				throw new System.NotSupportedException();
			}

			public void ShowMessage(string message)
			{
				MessageBox.Show(message);
			}

			public void ShowMessage(string message, string caption)
			{
				throw new System.NotSupportedException();
			}

			public DialogResult ShowMessage(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons)
			{
				throw new System.NotSupportedException();
			}

			public bool ShowToolWindow(System.Guid toolWindow)
			{
				throw new System.NotSupportedException();
			}

			public System.Collections.IDictionary Styles
			{
				get { return m_Styles; }
			}

			private readonly System.Collections.IDictionary m_Styles;

			private readonly System.Windows.Forms.IWin32Window m_Owner;
		}
	}
}
