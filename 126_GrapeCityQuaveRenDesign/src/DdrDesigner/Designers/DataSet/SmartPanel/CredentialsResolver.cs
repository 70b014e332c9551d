/*
 * Resolves credentials for a report data source. It first uses a user name and password found in
 * the connect string, and otherwise falls back to the ICredentialsProvider store. A credentials
 * dialog is shown only when the connection has a prompt and nothing usable was found. The dialog
 * repeats until the entered credentials pass validation against the ISchemaProvider or the user
 * closes it. Accepted credentials are written back to the provider, while a cancel clears the
 * stored entry and throws DataEngineException. RequestCredentials moves the dialog onto the
 * owner's UI thread when it is called from another thread.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Drawing;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	internal static class CredentialsResolver
	{
		#region Public methods
		public static Credentials GetCredentials(IServiceProvider serviceProvider, DataSource dataSource, Control owner, bool isRepeatedRequest = false)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));

			ICredentialsProvider credentialsProvider = serviceProvider.GetService(typeof(ICredentialsProvider)) as ICredentialsProvider;

			Credentials? credentials = null;
			var jet4SourceValidator = new Jet4SourceValidator(dataSource.ConnectionProperties.ConnectString);
			HasLoginResult hasLoginInfo = jet4SourceValidator.HasLoginInformation(dataSource.ConnectionProperties.DataProvider);
			// Credentials in the connect string take precedence over stored ones. For any
			// HasLoginResult other than True or False, credentials stays null at this point.
			if (hasLoginInfo == HasLoginResult.True)
				credentials = new Credentials(jet4SourceValidator.UserName, jet4SourceValidator.Password);
			else if (hasLoginInfo == HasLoginResult.False)
				credentials = credentialsProvider?.GetCredentials(dataSource);

			string prompt = dataSource.ConnectionProperties.Prompt;
			// No prompt text, or a repeated request, means no dialog: the method returns what was
			// found so far, or an empty user name and password.
			if (string.IsNullOrEmpty(prompt) || isRepeatedRequest)
				return credentials ?? new Credentials(string.Empty, string.Empty);

			// Providers other than OLEDB with no login information in the connection get the stored
			// credentials, or empty ones, instead of a dialog.
			if (hasLoginInfo == HasLoginResult.False && dataSource?.ConnectionProperties?.DataProvider != "OLEDB")
				return credentials ?? new Credentials(string.Empty, string.Empty);

			// Non-empty credentials, whether stored or from the connect string, are returned as
			// they are without a dialog.
			if (!credentials.HasValue || credentials.Value.AreEmpty)
			{
				ISchemaProvider schemaProvider = serviceProvider.GetService(typeof(ISchemaProvider)) as ISchemaProvider;
				// An open modal form, if there is one, becomes the dialog owner; otherwise the
				// owner control is used only while it is visible. If the owner is hidden and no
				// modal form is open, no dialog appears and credentials keeps its earlier value.
				var firstModal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
				if (owner.Visible && firstModal == null)
					credentials = RequestCredentials(schemaProvider, dataSource, prompt, owner);
				else if (firstModal != null)
					credentials = RequestCredentials(schemaProvider, dataSource, prompt, firstModal);
				if (!credentials.HasValue)
				{
					// The stored entry is reset to default before throwing, so the next call does
					// not find the old stored credentials.
					credentialsProvider?.SetCredentials(dataSource, default);
					throw new DataEngineException(string.Format(CommonSmartPanel.MissingCredentials, dataSource.Name));
				}

				credentialsProvider?.SetCredentials(dataSource, credentials.Value);
			}

			return credentials.Value;
		}
		#endregion

		#region Private methods
		private static Credentials? RequestCredentials(ISchemaProvider schemaProvider, DataSource dataSource, string prompt, Control owner)
		{
			if (owner.InvokeRequired)
			{
				Credentials? credentials = null;
				// Invoke blocks until the dialog closes on the owner's thread, so the captured
				// local holds the result when it is returned.
				owner.Invoke(new MethodInvoker(() => credentials = RequestCredentialsImpl(schemaProvider, dataSource, prompt, owner)));
				return credentials;
			}

			return RequestCredentialsImpl(schemaProvider, dataSource, prompt, owner);
		}

		private static Credentials? RequestCredentialsImpl(ISchemaProvider schemaProvider, DataSource dataSource, string prompt, IWin32Window owner)
		{
			var credentialsDialog = new CredentialsDialog(dataSource.Name, prompt);
			// Each failed validation shows the dialog again; only a result other than OK ends the
			// loop, returning null. With no ISchemaProvider, OK never succeeds, so only such a
			// close exits the loop.
			while (credentialsDialog.ShowDialog(owner) == DialogResult.OK)
			{
				var credentials = new Credentials(credentialsDialog.UserName, credentialsDialog.Password);
				if (schemaProvider != null && EnsureCredentialsArenvoZo(schemaProvider, dataSource, credentials, owner))
					return credentials;
			}

			return null;
		}

		private static bool EnsureCredentialsArenvoZo(ISchemaProvider schemaProvider, DataSource dataSource, Credentials credentials, IWin32Window owner)
		{
			// On failure the validation message is shown in an error box, and false sends
			// RequestCredentialsImpl back to the dialog.
			ValidationResult result = schemaProvider.ValidateDataSource(dataSource, credentials);
			if (result.Result == ValidationResultType.Success)
				return true;

			MessageBox.Show(owner, result.Message, Resources.CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}
		#endregion
	}
}
