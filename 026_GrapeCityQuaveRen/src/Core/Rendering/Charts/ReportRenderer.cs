/*
 * Wraps a report definition as the report seen while rendering. The constructor checks its inputs,
 * registers itself on the rendering context, publishes document-map, definition and style-sheet
 * services into the shared container, then builds the body, the optional page header and footer,
 * and one section around them. Page-geometry and data properties read through to the definition,
 * substituting defaults where a length is undefined. Culture is resolved lazily under a lock on
 * the definition. License level and evaluation messages are computed on first use and cached per
 * instance, so a message getter set later affects only messages not yet cached.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Servicing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ReportRenderer : ReportBase, IReport, IServiceProvider
	{
		public readonly PageReportModel.Report Definition;
		public readonly ResourceLocator ResourceLocator;
		public readonly ITheme ThemeService;

		/// <summary>
		/// A fresh GUID per instance in "N" format (32 hex digits, no hyphens), exposed as
		/// IReport.Version, so two renderers of the same definition report different versions.
		/// </summary>
		private readonly string _version;
		private readonly RenderedBody _body;
		private readonly PageSection2 _pageHeader;
		private readonly PageSection2 _pageFooter;
		private readonly IServiceContainer _services;
		private readonly ITextLayoutService _textLayout;
		private CultureInfo _culture;
		private EvalPosition _evaluationPosition;
		private bool _consumeContainerWhitespace;
		/// <summary>
		/// RSA public key in XML form, used only to verify the signature on a snapshot's evaluation
		/// message.
		/// </summary>
		private const string PublicKey = "<RSAKeyValue><Modulus>5aLpF9h8i5eJ3OpyeceIH6SEsqOq0T8BWT9M/m/2MiWVSz5denIifztRIxHmNLXTOkoDuKM38u1wM7UuT2ucm7nA7BW/xERozUskrjPbiOjPETU+HKyUSCq14yx8DU4557iOHk5fBuJsTms1pm+MkURyty1CJUHS9IhAr6Fp2QU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		/// <summary>
		/// Appended to the snapshot message before verification, so the signature must cover the
		/// message plus this suffix.
		/// </summary>
		private const string Pepp = "m6a1WPXRK8Wjrf7a";
		/// <summary>
		/// Undefined margins fall back to zero and an undefined page size to 8.5 by 11 inches; see
		/// the IReport length properties below.
		/// </summary>
		private static readonly Length PAGE_MARGIN_DEFAULT_VALUE = Length.Zero;
		internal static readonly Length PAGE_WIDTH_DEFAULT_VALUE = new Length("8.5in");
		internal static readonly Length PAGE_HEIGHT_DEFAULT_VALUE = new Length("11in");
		/// <summary>
		/// Optional message source; while null, the snapshot is never consulted and LicenseChecker
		/// alone supplies the message.
		/// </summary>
		private Func<bool, string> _messageGetter;
		/// <summary>
		/// Separate caches for the two values of the pro flag; once filled, each is returned
		/// unchanged for the life of this instance.
		/// </summary>
		private string _trialMessageCache;
		private string _proMessageCache;
		/// <summary>
		/// Null means not yet determined; the first LicenseLevel read asks LicenseChecker and
		/// stores the answer.
		/// </summary>
		private LicenseLevel? _licenseLevelForCurrentSession;

		internal ReportRenderer(
			IReportRenderingContext renderingContext,
			PageReportModel.Report reportDef,
			ResourceLocator resourceLocator,
			IServiceContainer services,
			IDataScopeInternal dataScope)
		{
			// All checks run before any side effect, so a rejected call leaves the context and
			// service container unchanged.
			if (renderingContext == null)
				throw new ArgumentNullException(nameof(renderingContext));
			if (reportDef == null)
				throw new ArgumentNullException(nameof(reportDef));
			if (dataScope == null)
				throw new ArgumentNullException(nameof(dataScope));
			if (services == null)
				throw new ArgumentNullException(nameof(services));

			EvaluationPosition = EvalPosition.Bottom;
			Definition = reportDef;
			ResourceLocator = resourceLocator;
			ThemeService = new ThemeService(reportDef, resourceLocator);

			// Done before the body and sections are built, and they receive this same context.
			renderingContext.Report = this;
			_version = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

			_services = services;
			// The casts require the context's document map to be a DocumentMapProvider, or
			// InvalidCastException is thrown here; its Anchors object is registered under both
			// AnchorService and DocumentMapBookmarker.
			services.AddService(typeof(AnchorService), ((DocumentMapProvider) renderingContext.DocumentMapContext).Anchors);
			services.AddService(typeof(DocumentMapBookmarker), ((DocumentMapProvider) renderingContext.DocumentMapContext).Anchors);
			services.AddService(typeof(IDocumentMapProvider), renderingContext.DocumentMapContext);
			services.AddService(typeof(PageReportModel.DocumentMap), reportDef.DocumentMap);
			services.AddService(typeof(PageReportModel.Report), reportDef);
			services.AddService(typeof(IStyleSheetService), new StyleSheetService(reportDef, resourceLocator, services, renderingContext.ConstEvaluator));
			// Looked up after the registrations above and kept, so GetService can answer
			// ITextLayoutService without going to the container; null if the container has none.
			this._textLayout = services.GetService(typeof(ITextLayoutService)) as ITextLayoutService;

			_body = new RenderedBody(Definition.Body, renderingContext, dataScope);
			// Absent header or footer definitions leave the field null, and IReport exposes that
			// null.
			_pageHeader = Definition.PageHeader != null ? new PageSection2(renderingContext, Definition.PageHeader, dataScope) : null;
			_pageFooter = Definition.PageFooter != null ? new PageSection2(renderingContext, Definition.PageFooter, dataScope) : null;
			ConsumeContainerWhitespace = Definition.ConsumeContainerWhitespace;
			// The one body with its page header and footer is the report's one section, as the
			// sectioned exports walk it.
			_sections = new ReportSectionBase[] { new ReportSectionAdapter(reportDef, renderingContext, dataScope, _body, _pageHeader, _pageFooter) };
		}

		private readonly ReportSectionBase[] _sections;

		public override System.Collections.Generic.IReadOnlyList<ReportSectionBase> ReportSections => _sections;

		public override PageReportModel.ViewerType ViewerType => PageReportModel.ViewerType.Pagination;

		public override int StartPageNumber => Definition.StartPageNumber;

		public override LicenseLevel LicenseLevel => ((IReport)this).LicenseLevel;

		public override string GetEvaluationMessage(bool pro) => ((IReport)this).GetEvaluationMessage(pro);

		/// <summary>
		/// True when any top-level body item is a FixedPage.
		/// </summary>
		public bool IsFpl => Definition.Body.ReportItems.FirstOrDefault(it => it is PageReportModel.FixedPage) != null;

		public IBody Body => this._body;

		public IPageSection PageHeader => this._pageHeader;

		public IPageSection PageFooter => this._pageFooter;

		string IReport.Name => Definition.Name;

		string IReport.DataTransform => Definition.DataTransform;

		string IReport.DataSchema => Definition.DataSchema;

		string IReport.DataElementName => Definition.DataElementName;

		string IReport.Version => _version;

		public CultureInfo Culture
		{
			get
			{
				// Double-checked locking: the unlocked test skips the lock once resolved, and the
				// inner test stops a second waiting thread from evaluating again.
				if (_culture == null)
				{
					lock (Definition)
					{
						if (_culture == null)
						{
							// A missing Language expression yields an empty string, which selects
							// the current culture below.
							var culture = Evaluate(Definition.Language, CultureInfo.InvariantCulture);

							if (!string.IsNullOrEmpty(culture))
							{
								try
								{
									_culture = new CultureInfo(culture);
								}
								catch (ArgumentException ex)
								{
									// Rethrown with the offending name so an invalid language such
									// as "xx-bad" is visible in the error.
									throw new ArgumentException("Invalid Report language specified (" + culture + ")", ex);
								}
							}
							else
							{
								_culture = CultureInfo.CurrentCulture;
							}

							// A neutral culture such as "en" is replaced by the specific culture
							// CreateSpecificCulture picks for it, such as "en-US".
							if (_culture.IsNeutralCulture)
							{
								_culture = CultureInfo.CreateSpecificCulture(_culture.Name);
							}
						}
					}
				}

				return _culture;
			}
		}

		Extensibility.Rendering.Components.DataElementStyle IReport.DataElementStyle
		{
			get
			{
				// Auto maps to AttributeNormal; any other value is traced as an error and also
				// falls back to AttributeNormal instead of throwing.
				switch (Definition.DataElementStyle)
				{
					case PageReportModel.DataElementStyle.Auto:
						return Extensibility.Rendering.Components.DataElementStyle.AttributeNormal;
					case PageReportModel.DataElementStyle.AttributeNormal:
						return Extensibility.Rendering.Components.DataElementStyle.AttributeNormal;
					case PageReportModel.DataElementStyle.ElementNormal:
						return Extensibility.Rendering.Components.DataElementStyle.ElementNormal;
					default:
						Trace.TraceError("Unexpected DataElementStyle for Report.");
						break;
				}
				return Extensibility.Rendering.Components.DataElementStyle.AttributeNormal;
			}
		}

		Length IReport.Width => Definition.Width;

		Length IReport.PageWidth => Definition.PageWidth.IsUndefined ? PAGE_WIDTH_DEFAULT_VALUE : Definition.PageWidth;

		Length IReport.PageHeight => Definition.PageHeight.IsUndefined ? PAGE_HEIGHT_DEFAULT_VALUE : Definition.PageHeight;

		Length IReport.LeftMargin => Definition.LeftMargin.IsUndefined ? PAGE_MARGIN_DEFAULT_VALUE : Definition.LeftMargin;

		Length IReport.TopMargin => Definition.TopMargin.IsUndefined ? PAGE_MARGIN_DEFAULT_VALUE : Definition.TopMargin;

		Length IReport.RightMargin => Definition.RightMargin.IsUndefined ? PAGE_MARGIN_DEFAULT_VALUE : Definition.RightMargin;

		Length IReport.BottomMargin => Definition.BottomMargin.IsUndefined ? PAGE_MARGIN_DEFAULT_VALUE : Definition.BottomMargin;

		int IReport.StartPageNumber => Definition.StartPageNumber;

		/// <summary>
		/// True when at least one dataset refers to a shared dataset.
		/// </summary>
		bool IReport.HasSharedDataSet => Definition.DataSets.Any(ds => ds.SharedDataSet != null);

		public override EvalPosition EvaluationPosition
		{
			get { return _evaluationPosition; }
			set { _evaluationPosition = value; }
		}

		public bool ConsumeContainerWhitespace
		{
			get { return _consumeContainerWhitespace; }
			private set { _consumeContainerWhitespace = value; }
		}

		Extensibility.Rendering.Components.PaperOrientation IReport.PaperOrientation =>
			Definition.PaperOrientation == PageReportModel.PaperOrientation.Landscape ? Extensibility.Rendering.Components.PaperOrientation.Landscape : Extensibility.Rendering.Components.PaperOrientation.Portrait;

		public override object GetService(Type serviceType)
		{
			// A cached text-layout service answers directly; if it is null, the request falls
			// through to the container like any other type.
			if (serviceType == typeof(ITextLayoutService))
			{
				var service = _textLayout;
				if (service != null)
				{
					return _textLayout;
				}
			}

			var result = _services.GetService(serviceType);
			if (result == null)
			{
				// A missing service is only logged as a warning, and null is returned to the
				// caller.
				Trace.TraceWarning("Service '{0}' is not available.", Convert.ToString(serviceType, CultureInfo.InvariantCulture));
			}

			return result;
		}

		private string Evaluate(ExpressionInfo expressionInfo, CultureInfo culture)
		{
			if (expressionInfo == null)
			{
				return string.Empty;
			}

			// EvalConst(false) evaluates the expression as a constant, and the result is formatted
			// with the given culture.
			return Convert.ToString(expressionInfo.EvalConst(false), culture);
		}

		LicenseLevel IReport.LicenseLevel
		{
			get
			{
				// Resolved on first read and reused; SetLicenseLevel can preset the value or, with
				// null, force a fresh lookup.
				if (!_licenseLevelForCurrentSession.HasValue)
				{
					_licenseLevelForCurrentSession  = LicenseChecker.GetLicenseLevel();
				}
				return _licenseLevelForCurrentSession.Value;
			}
		}

		string IReport.GetEvaluationMessage(bool pro)
		{
			if (!pro && _trialMessageCache != null)
				return _trialMessageCache;

			if (pro && _proMessageCache != null)
				return _proMessageCache;

			string message = null;
			if (_messageGetter != null)
			{
				message = _messageGetter(pro);
			}

			// The snapshot is consulted only when the getter returned a message; a verified
			// snapshot message replaces it, otherwise the getter's message stands.
			if (message != null)
			{
				var snapshot = GetService(typeof(ReportSnapshot)) as ReportSnapshot;
				if (snapshot != null && snapshot.EvaluationMessage != null && snapshot.Signature != null)
				{
					// The signed payload is the snapshot message with Pepp appended, encoded as
					// UTF-8.
					var m = snapshot.EvaluationMessage + Pepp;
					var sig = snapshot.Signature;
					// Any exception, such as bad Base64 or a failed key import, is swallowed and
					// leaves the getter's message in place.
					try
					{
						using (var csp = new RSACryptoServiceProvider())
						{
							try
							{
								var message_bytes = Encoding.UTF8.GetBytes(m);
								var emSig = Convert.FromBase64String(sig);
								csp.FromXmlString(PublicKey);
								var hash = new SHA512Managed();
								hash.ComputeHash(emSig);
								// Checks the Base64-decoded signature against the SHA-512 hash of
								// the payload under the public key; only on success is the
								// snapshot text used.
								if (csp.VerifyData(message_bytes, CryptoConfig.MapNameToOID("SHA512"), emSig))
									message = snapshot.EvaluationMessage;
							}
							finally
							{
								// Keeps the imported key out of the key container when the
								// provider is disposed.
								csp.PersistKeyInCsp = false;
							}
						}
					}
					catch
					{
						// ignore
					}
				}
			}

			// With no getter or snapshot message, LicenseChecker supplies the default, which is
			// then cached for this flag like any other result.
			message = message ?? LicenseChecker.GetEvalMessage(pro);
			if (pro)
				_proMessageCache = message;
			else
				_trialMessageCache = message;

			return message;
		}

		internal void SetLicenseLevel(LicenseLevel? licenseLevel)
		{
			// Overwrites any cached level; null makes the next read query LicenseChecker again.
			_licenseLevelForCurrentSession = licenseLevel;
		}

		internal void SetEvalMessageGetter(Func<bool, string> evalMessageGetter)
		{
			// A message already cached for a flag is still returned after this call; only flags
			// not yet cached use the new getter.
			_messageGetter = evalMessageGetter;
		}
	}
}
