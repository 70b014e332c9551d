using System;
using System.Resources;

namespace GrapeCity.Licenses
{
	internal class SplashForm : AboutBoxForm
	{
		/// <summary>
		/// This is a field initializer, so it runs before the AboutBoxForm constructor reads the
		/// overridden properties; otherwise those reads would find SR null.
		/// </summary>
		private ResourceManager SR = new ResourceManager("GrapeCity.Licenses.Strings", typeof(SplashForm).Assembly);

		protected internal override string CopyrightYear
		{
			get
			{
				return "2015";
			}
		}

		protected internal override string Title
		{
			get
			{
				// The resource string is formatted with ProductName as argument 0.
				return string.Format(this.SR.GetString("About_DialogTitle"), ProductName);
			}
		}

		protected internal override string ProductSeries
		{
			get
			{
				return this.SR.GetString("About_ProductSeries");
			}
		}

		protected internal override string ProductName
		{
			get
			{
				return this.SR.GetString("About_ProductName");
			}
		}

		protected internal override string Copyright
		{
			get
			{
				return string.Format(this.SR.GetString("About_CopyRight"), this.CopyrightYear);
			}
		}

		protected internal override string WebURL
		{
			get
			{
				return this.SR.GetString("About_WebURL");
			}
		}

		protected internal override string VersionPrompt
		{
			get
			{
				return this.SR.GetString("About_VersionPrompt");
			}
		}

		protected internal override string FileVersionPrompt
		{
			get
			{
				return this.SR.GetString("About_FileVersionPrompt");
			}
		}

		protected internal override string FileVersion
		{
			get
			{
				// The file version and AssemblyVersion return the same text, because both come
				// from GetVersion.
				return this.GetVersion();
			}
		}

		protected internal override string AssemblyVersionPrompt
		{
			get
			{
				return this.SR.GetString("About_AssemblyVersionPrompt");
			}
		}

		protected internal override string AssemblyVersion
		{
			get
			{
				return this.GetVersion();
			}
		}

		protected internal override string ManufacturerName
		{
			get
			{
				return this.SR.GetString("About_ManufacturerName");
			}
		}

		protected internal override string CompanyAddress
		{
			get
			{
				return this.SR.GetString("About_CompanyAddress");
			}
		}

		protected internal override string LawInformation
		{
			get
			{
				return this.SR.GetString("About_LawInformation");
			}
		}

		protected internal override string OKButtonCaption
		{
			get
			{
				return this.SR.GetString("About_OKButtonCaption");
			}
		}

		public SplashForm()
		{
		}

		private string GetFileVersion()
		{
			return this.GetVersion();
		}

		private string GetVersion()
		{
			return this.GetType().Assembly.GetName().Version.ToString();
		}
	}
}
