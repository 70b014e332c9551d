using System;
using System.Windows.Forms;
using System.Reflection;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// プロダクトのバージョン情報を表すためのクラスを表します。
	/// </summary>
	internal class SplashForm : AboutBoxForm
	{
		protected internal override string CopyrightYear
		{
			get { return "2018"; }
		}

		/// <summary>
		/// Built from ProductName, so the title follows the product name resource.
		/// </summary>
		protected internal override string Title
		{
			get { return string.Format(Strings.About_DialogTitle, ProductName); }
		}

		protected internal override string ProductSeries
		{
			get { return Strings.About_ProductSeries; }
		}

		protected internal override string ProductName
		{
			get { return Strings.About_ProductName; }
		}

		protected internal override string Copyright
		{
			get { return string.Format(Strings.About_CopyRight, CopyrightYear); }
		}

		protected internal override string WebURL
		{
			get { return Strings.About_WebURL; }
		}

		protected internal override string VersionPrompt
		{
			get { return Strings.About_VersionPrompt; }
		}

		protected internal override string FileVersionPrompt
		{
			get { return Strings.About_FileVersionPrompt; }
		}

		/// <summary>
		/// The same assembly version is shown here and under AssemblyVersion; the two labels always
		/// match.
		/// </summary>
		protected internal override string FileVersion
		{
			get { return GetVersion(); }
		}

		protected internal override string AssemblyVersionPrompt
		{
			get { return Strings.About_AssemblyVersionPrompt; }
		}

		protected internal override string AssemblyVersion
		{
			get { return GetVersion(); }
		}

		protected internal override string ManufacturerName
		{
			get { return Strings.About_ManufacturerName; }
		}

		protected internal override string CompanyAddress
		{
			get { return Strings.About_CompanyAddress; }
		}

		protected internal override string LawInformation
		{
			get { return Strings.About_LawInformation; }
		}

		protected internal override string OKButtonCaption
		{
			get { return Strings.About_OKButtonCaption; }
		}

		/// <summary>
		/// Uses the assembly that defines the runtime type, so a subclass in another assembly would
		/// show that assembly's version; it returns the full four-part version string.
		/// </summary>
		string GetVersion()
		{
			Version v = this.GetType().Assembly.GetName().Version;
			return v.ToString();
		}
	}
}
