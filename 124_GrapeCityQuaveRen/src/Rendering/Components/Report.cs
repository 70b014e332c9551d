/*
 * Wraps a page report definition for rendering and exposes it through IReport. The constructor
 * checks its inputs, registers document map, anchor and style sheet services in the shared
 * container, and builds the report sections. Page-level IReport values are read from the first
 * section. Culture, license level and each evaluation message are worked out on first read and
 * then cached, so SetEvaluationMessage only affects flags that have not been read yet. An
 * evaluation message from the injected getter is replaced by a snapshot's message when that
 * message's RSA signature verifies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Core.Rendering.Data;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rdl.Themes;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using PageReport = GrapeCity.QuaveRen.PageReportModel.Report;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;
using IReport = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class Report : ReportBase, IReport
	{
		public readonly PageReport Definition;
		public readonly ResourceLocator ResourceLocator;
		public readonly ITheme ThemeService;
		private readonly string _version;
		private readonly IServiceContainer _serviceContainer;
		private readonly ITextLayoutService _textLayoutService;
		private CultureInfo _culture;
		private readonly string _language;
		private const string PublicKey = "<RSAKeyValue><Modulus>5aLpF9h8i5eJ3OpyeceIH6SEsqOq0T8BWT9M/m/2MiWVSz5denIifztRIxHmNLXTOkoDuKM38u1wM7UuT2ucm7nA7BW/xERozUskrjPbiOjPETU+HKyUSCq14yx8DU4557iOHk5fBuJsTms1pm+MkURyty1CJUHS9IhAr6Fp2QU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		private const string SignString = "SIGN_STRING_PLACEHOLDER";
		private Func<bool, string> _evalMessageGetter;
		private string _evalMessageStd;
		private string _evalMessagePro;
		private LicenseLevel? _licenseLevel;

		internal Report(Interfaces.IReportRenderingContext renderingContext, PageReport reportDef, IServiceContainer services, IDataScopeInternal dataScope)
		{
			if (renderingContext == null)
				throw new ArgumentNullException(nameof(renderingContext));
			if (reportDef == null)
				throw new ArgumentNullException(nameof(reportDef));
			if (dataScope == null)
				throw new ArgumentNullException(nameof(dataScope));
			if (services == null)
				throw new ArgumentNullException(nameof(services));

			EvaluationPosition = Extensibility.Layout.EvalPosition.Bottom;
			Definition = reportDef;
			ResourceLocator = renderingContext.ResourceLocator;
			ThemeService = new ThemeService(reportDef, renderingContext.ResourceLocator);
			_language = renderingContext.ReportLanguage;
			// This is set before the sections are created, so the context already points at this
			// report when each section is built from it.
			renderingContext.Report = this;
			// The "N" format gives 32 hex digits with no hyphens, and the value is new for each
			// instance.
			_version = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
			_serviceContainer = services;

			// One anchors object is registered under two service types. These casts throw if the
			// context's document map is not a DocumentMapContext.
			services.AddService(typeof(ILayoutPageProcessor), ((DocumentMapContext)renderingContext.DocumentMapContext).Anchors);
			services.AddService(typeof(AnchorTrackingService), ((DocumentMapContext)renderingContext.DocumentMapContext).Anchors);
			services.AddService(typeof(IDocumentMapProvider), renderingContext.DocumentMapContext);
			services.AddService(typeof(GrapeCity.QuaveRen.PageReportModel.DocumentMap), reportDef.DocumentMap);
			services.AddService(typeof(IStyleSheetService), new StyleSheetService(reportDef, renderingContext.ResourceLocator, services, renderingContext.ConstEvaluator));

			// Read once here. GetService returns it ahead of the container, and it stays null if
			// the container has no such service.
			_textLayoutService = services.GetService(typeof(ITextLayoutService)) as ITextLayoutService;

			// `?.Count > 0` is false for both a null and an empty list. For example, three defined
			// sections give three ReportSection objects, while none gives a single adapter over
			// the whole definition.
			ReportSections = Definition.ReportSections?.Count > 0
				? (IReadOnlyList<ReportSectionBase>)Definition.ReportSections.Select(x => new ReportSection(x, renderingContext, dataScope)).ToList().AsReadOnly()
				: new[] { new ReportSectionAdapter(Definition, renderingContext, dataScope) };

			ConsumeContainerWhitespace = Definition.ConsumeContainerWhitespace;
			ViewerType = PageReportModel.ViewerType.Pagination;
		}

		/// <summary>
		/// True when any top-level body item is a FixedPage.
		/// </summary>
		public bool IsFpl => Definition.Body.ReportItems.FirstOrDefault(it => it is PageReportModel.FixedPage) != null;
		public override IReadOnlyList<ReportSectionBase> ReportSections { get; }
		[Obsolete] public IBody Body => ReportSections[0].Body;
		[Obsolete] public IPageSection PageHeader => ReportSections[0].Page.PageHeader;
		[Obsolete] public IPageSection PageFooter => ReportSections[0].Page.PageFooter;
		string IReport.Name => Definition.Name;
		string IReport.DataTransform => Definition.DataTransform;
		string IReport.DataSchema => Definition.DataSchema;
		string IReport.DataElementName => Definition.DataElementName;
		string IReport.Version => _version;
		public override PageReportModel.ViewerType ViewerType => Definition.ViewerType;

		public CultureInfo Culture
		{
			get
			{
				if (_culture == null)
				{
					// Double-checked locking on Definition, so concurrent first reads create only
					// one culture.
					lock (Definition)
					{
						if (_culture != null) return _culture;
						if (!string.IsNullOrEmpty(_language))
						{
							try
							{
								_culture = new CultureInfo(_language);
							}
							catch (ArgumentException e)
							{
								// An unknown language name is rethrown with the name in the
								// message.
								throw new ArgumentException("Invalid Report language specified (" + _language + ")", e);
							}
						}
						else
						{
							_culture = CultureInfo.CurrentCulture;
						}
						if (_culture.IsNeutralCulture)
						{
							// Neutral cultures are made specific, for example "en" becomes
							// "en-US", so formats that need a region are available.
							_culture = CultureInfo.CreateSpecificCulture(_culture.Name);
						}
					}
				}
				return _culture;
			}
		}
		DataElementStyle IReport.DataElementStyle
		{
			get
			{
				switch (Definition.DataElementStyle)
				{
					case PageReportModel.DataElementStyle.AttributeNormal:
						return DataElementStyle.AttributeNormal;
					case PageReportModel.DataElementStyle.ElementNormal:
						return DataElementStyle.ElementNormal;
					case PageReportModel.DataElementStyle.ElementCentric:
						// ElementCentric has no match of its own and is reported as ElementNormal.
						// Any unlisted value falls back to AttributeNormal.
						return DataElementStyle.ElementNormal;
					default:
						return DataElementStyle.AttributeNormal;
				}
			}
		}
		/// <summary>
		/// Only the first section supplies these single-report dimensions.
		/// </summary>
		Length IReport.Width => ReportSections[0].Width;
		Length IReport.PageWidth => ReportSections[0].Page.PageWidth;
		Length IReport.PageHeight => ReportSections[0].Page.PageHeight;
		Length IReport.LeftMargin => ReportSections[0].Page.LeftMargin;
		Length IReport.TopMargin => ReportSections[0].Page.TopMargin;
		Length IReport.RightMargin => ReportSections[0].Page.RightMargin;
		Length IReport.BottomMargin => ReportSections[0].Page.BottomMargin;
		/// <summary>
		/// A zero page height selects auto-height pagination.
		/// </summary>
		public Pagination Pagination => Definition.PageHeight != Length.Zero ? Pagination.Standard : Pagination.AutoHeight;
		public override int StartPageNumber => Definition.StartPageNumber;
		int IReport.StartPageNumber => StartPageNumber;
		bool IReport.HasSharedDataSet => Definition.DataSets.Any(ds => ds.SharedDataSet != null);
		public bool ConsumeContainerWhitespace { get; private set; }
		[Obsolete]
		PaperOrientation IReport.PaperOrientation => Definition.PaperOrientation != PageReportModel.PaperOrientation.Landscape ? PaperOrientation.Portrait : PaperOrientation.Landscape;

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(ITextLayoutService) && _textLayoutService != null)
				return _textLayoutService;
			return _serviceContainer?.GetService(serviceType);
		}

		public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();
		public string CustomEvaluationMessage { get; set; }
		public FontInfo CustomEvaluationMessageFont { get; set; }
		public Color CustomEvaluationMessageColor { get; set; }
		LicenseLevel IReport.LicenseLevel => LicenseLevel;

		public override LicenseLevel LicenseLevel
		{
			get
			{
				if (_licenseLevel != null)
					return _licenseLevel.Value;
				// Only asked when nothing is cached. SetLicenseLevel can preset this value or
				// clear it back to null.
				var licenseLevel = LicenseManager.GetLicenseLevel();
				_licenseLevel = licenseLevel;
				return licenseLevel;
			}
		}

		string IReport.GetEvaluationMessage(bool pro) => GetEvaluationMessage(pro);
		/// <summary>
		/// Each pro flag has its own cache, so the getter, the snapshot and LicenseManager are
		/// consulted at most once per flag while a result is cached.
		/// </summary>
		public override string GetEvaluationMessage(bool pro)
		{
			if (!pro && _evalMessageStd != null)
				return _evalMessageStd;
			if (pro && _evalMessagePro != null)
				return _evalMessagePro;

			string message = null;
			if (_evalMessageGetter != null)
				message = _evalMessageGetter(pro);
			
			if (message != null)
			{
				// The snapshot is only checked when the getter produced a message. Its message is
				// used only if the signature verifies.
				var snapshotService = GetService(typeof(ReportSnapshot)) as ReportSnapshot;
				if (snapshotService != null && snapshotService.EvaluationMessage != null && snapshotService.Signature != null)
				{
					// The signed text is the snapshot message followed by SignString, encoded as
					// UTF-8. The signature arrives as Base64.
					var plainBuffer = snapshotService.EvaluationMessage + SignString;
					var signature = snapshotService.Signature;
					try
					{
						bool verified;
						using (var rsa = new RSACryptoServiceProvider())
						{
							try
							{
								var plainData = Encoding.UTF8.GetBytes(plainBuffer);
								var signedData = Convert.FromBase64String(signature);
								rsa.FromXmlString(PublicKey);
								var hash = new SHA512Managed();
								hash.ComputeHash(signedData);
								// This is an RSA check with SHA-512 against the embedded public
								// key.
								verified = rsa.VerifyData(plainData, CryptoConfig.MapNameToOID("SHA512"), signedData);
							}
							finally
							{
								// Stops the imported key from being kept in the key container
								// after disposal.
								rsa.PersistKeyInCsp = false;
							}
						}
						if (verified)
							message = snapshotService.EvaluationMessage;
					}
					catch
					{
					}
				}
			}
			
			// LicenseManager supplies the message when there is no getter or the getter returned
			// null.
			message = message ?? LicenseManager.GetEvalMessage(pro);
			
			if (!pro)
				_evalMessageStd = message;
			else
				_evalMessagePro = message;
			return message;
		}

		internal void SetLicenseLevel(LicenseLevel? licenseLevel)
		{
		    // Passing null clears the cache so the next read asks LicenseManager again.
		    _licenseLevel = licenseLevel;
		}
        
		internal void SetEvaluationMessage(Func<bool, string> evalMessageGetter)
		{
			// Messages already cached for a flag are not recomputed after this call.
			_evalMessageGetter = evalMessageGetter;
		}
	}
}
