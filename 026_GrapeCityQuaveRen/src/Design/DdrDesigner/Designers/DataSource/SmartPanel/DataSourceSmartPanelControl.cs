/*
 * Constants and small enums for the data source smart panel: the password mask character, the SSPI
 * and boolean strings, plain or shared data source mode, the logon option and the provider kind.
 */
using System.Data.Common;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using Control = System.Windows.Forms.Control;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal static class DataSourceSmartPanelConstants
	{
		public const char PasswordChar = '*';
		public const string IntegrateSecuritySSPI = "SSPI";
		public const string FalseConst = "False";
		public const string TrueConst = "True";
	}

	internal enum DataSourceSmartPanelMode
	{
		/// <summary>
		/// Numbering starts at 1, so default(DataSourceSmartPanelMode), which is 0, matches no
		/// named member; the same holds for LogonSecurityOption.
		/// </summary>
		DataSource = 1,
		SharedDataSource = 2,
	}

	internal enum LogonSecurityOption
	{
		IntegratedSecurity = 1,
		UserNameAndPassword = 2,
	}

	internal enum SmartPanelProviderType
	{
		SqlClient,
		OleDb,
		AnalysisServices,
		Csv,
		Xml,
		Json,
		Odbc,
		Other
	}
}
