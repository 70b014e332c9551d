using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

#if EXPOSE_EXPRESSION_PROVIDER
		/// <include file="Documentation/doc.xml" path="doc/elements[@name='PageHeaderFooter']/*" />
#endif
	[ToolboxItem(false)]
	public sealed class PageHeaderFooter : ReportComponentContainer, IRdlContainer
	{
		private Length _height;
		private bool _printOnFirstPage;
		private bool _printOnLastPage;
		Style _style = new Style();

		/// <include file="Documentation/doc.xml" path="doc/PageHeaderFooter()/*" />
		public PageHeaderFooter()
		{
		}

		/// <include file="Documentation/doc.xml" path="doc/Height/*" />
		public Length Height
		{
			get { return _height; }
			set { ArgumentValidator.ValidateLength(value); _height = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/PrintOnFirstPage/*" />
		public bool PrintOnFirstPage
		{
			get { return _printOnFirstPage; }
			set { _printOnFirstPage = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/PrintOnLastPage/*" />
		public bool PrintOnLastPage
		{
			get { return _printOnLastPage; }
			set { _printOnLastPage = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Style/*" />
		public Style Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Validate/*" />
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			System.Collections.ArrayList entries = new System.Collections.ArrayList();

			if (ReportComponentChecks.ContainsDataRegionOrSubreport(this))
			{
				string Message = AssemblyResources.Resources.eoe;
				entries.Add(new ValidationEntry(Severity.Error, Message, new InvalidOperationException(Message), this));
			}

			entries.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	}
}
