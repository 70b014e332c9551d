using System.Collections.Specialized;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// represents structure that holds specific options when the document starts loading in preview
	/// </summary>
	public sealed class RunOptions
	{
		/// <summary>
		/// Sets whether forse data refresh for each report document page on Load event
		/// </summary>
		public bool ForceDataRefresh { get; set; }
		/// <summary>
		/// Specifies the action to execute when loading is started. The adding user parameters to the loading document is applicable.
		/// </summary>
		public System.Action<DocumentModel, NameValueCollection> LoadStartedCallback { get; set; }
		/// <summary>
		/// Specifies the action to execute when loading the documaent is complete.
		/// </summary>
		public System.Action LoadCompleteCallback { get; set; }
		/// <summary>
		/// Occurs when a page is ready for displaying.
		/// </summary>
		public event CancelEventHandler PageReady;
		///<inheritdoc cref="PageReady"/>
		public void OnPageReady(object sender, CancelEventArgs e)
		{
			// The null-conditional call makes raising the event a no-op when nothing is
			// subscribed. Handlers run in subscription order on the same CancelEventArgs, so a
			// later handler can see or reset Cancel set by an earlier one.
			PageReady?.Invoke(sender, e);
		}
		/// <summary>
		/// Creates the default options, with data refresh forced.
		/// </summary>
		public static RunOptions CreateDefault()
		{
			// Only ForceDataRefresh is set; both callbacks stay null and PageReady has no handlers
			// until callers assign them.
			return new RunOptions
			{
				ForceDataRefresh = true
			};
		}
	}
}
