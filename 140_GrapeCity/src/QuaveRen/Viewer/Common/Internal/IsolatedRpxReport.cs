/*
 * Runs a section report inside a separate AppDomain and loads the rendered result into a document
 * in the current domain. CreateDocument builds a domain rooted at the report's bin folder and
 * creates a fresh instance of the report's type there. It drives that instance through
 * SectionReportWrapper, which reaches the instance's members by reflection. The layout and
 * parameters go in as a stream and invariant-culture strings, and the rendered document comes back
 * as a byte stream. An ErrorHandler subscribed to the domain records non-terminating unhandled
 * exceptions, and the domain is unloaded in the finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using System.Threading;
using System.Xml;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.Viewer.Common;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal class IsolatedRpxReport : RpxReport
	{
		public IsolatedRpxReport(SynchronizationContext context, IDocumentConsumer model) : base(context, model)
		{
		}

		/// <summary>
		/// The document from base.CreateDocument is returned in every case. It is only filled when
		/// a bin path is found and the remote run writes at least one byte. Exceptions raised
		/// during the remote run are passed to HandleError.
		/// </summary>
		protected override SectionDocument CreateDocument()
		{
			var reportType = Report.GetType();
			var document = base.CreateDocument();

			// When BinPath is null, the folder of the assembly defining the report type is used.
			// An empty BinPath is not replaced, so no domain is created and the document stays
			// unloaded.
			var binPath = Report.BinPath ?? Path.GetDirectoryName(reportType.Assembly.Location);
			if (!string.IsNullOrEmpty(binPath))
			{
				var domain = SectionReportDomainHelper.SetupDomain(binPath);
				var errorHandler = new ErrorHandler();
				try
				{
					// The handler is subscribed before the instance is created so that unhandled
					// exceptions raised anywhere in the new domain during the run are captured.
					domain.UnhandledException += errorHandler.DomainOnUnhandledException;
					// The assembly is loaded from binPath by file name, so a file with that name
					// must exist in that folder.
					string assemblyLocation = Path.Combine(binPath, Path.GetFileName(reportType.Assembly.Location));
					var sectionReport = SectionReportWrapper.FromObject(domain.CreateInstanceFromAndUnwrap(assemblyLocation, reportType.FullName));
					if (sectionReport != null)
					{
						using (sectionReport)
						{
							// The remote instance is freshly constructed, so the current report's
							// layout is written as UTF-16 XML and replayed into it. The stream is
							// rewound first so that LoadLayout reads it from the start.
							var layoutStream = new MemoryStream();
							Report.SaveLayout(new XmlTextWriter(layoutStream, Encoding.Unicode));
							layoutStream.Position = 0L;
							sectionReport.LoadLayout(layoutStream);

							sectionReport.MaxPages = Report.MaxPages;
							sectionReport.BinPath = binPath;

							sectionReport.ShowParametersUi = Report.ShowParameterUI;
							if (Report.ResourceLocator != null && Report.ResourceLocator.BaseUri != null)
							{
								sectionReport.SetResourceLocatorBaseUri(Report.ResourceLocator.BaseUri.AbsoluteUri);
							}
							if (Parameters != null)
							{
								for (int i = 0; i < Parameters.Count; i++)
								{
									var item = Parameters[i];
									// Invariant culture keeps the text independent of the thread
									// culture; for example, 1.5 is always sent as "1.5".
									sectionReport.SetParameter(item.Name, Convert.ToString(item.Value, CultureInfo.InvariantCulture));
								}
							}
							var ms = new MemoryStream();
							sectionReport.RunAndSaveDocument(ms);
							var printerSettings = sectionReport.PrinterSettings;
							// An empty stream leaves the document unloaded and discards the
							// printer settings. This happens, for instance, when the remote type
							// has no RunAndSaveDocument and the wrapper skips the call.
							if (ms.Length > 0L)
							{
								ms.Position = 0;
								document.Load(ms);
								if (printerSettings != null)
								{
									document.PrinterSettings = printerSettings;
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					HandleError(e);
				}
				finally
				{
					// Each cleanup step has its own try block, so a throw while reporting the
					// recorded error still lets the domain be unloaded.
					try
					{
						if (errorHandler.Error != null)
						{
							HandleError(errorHandler.Error);
						}
					}
					catch
					{
					}
					try
					{
						AppDomain.Unload(domain);
					}
					catch
					{
					}
				}
			}

			return document;
		}

		protected override void GracefullyStopReportLoading()
		{
		}

		/// <summary>
		/// Deriving from MarshalByRefObject means the other domain calls back into this very
		/// instance, so Error can be read here after the run.
		/// </summary>
		[Serializable]
		private class ErrorHandler : MarshalByRefObject
		{
			public Exception Error { get; private set; }

			public void DomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
			{
				// Terminating exceptions are ignored, and a later exception overwrites an earlier
				// one.
				if (!e.IsTerminating)
				{
					var toSave = e.ExceptionObject as Exception;
					if (toSave != null)
					{
						this.Error = toSave;
					}
				}
			}
		}

		protected override void LoadDocument(SectionDocument document)
		{
		}
	}

	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal static class SectionReportDomainHelper
	{
		/// <summary>
		/// The given folder serves as both the application base and the private probing path. The
		/// new domain reuses the current domain's config file and a copy of its evidence. Its name
		/// includes the current ticks in hex, so successive domains get distinct names.
		/// </summary>
		public static AppDomain SetupDomain(string path)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationName = "QuaveRen";
			setup.ApplicationBase = setup.PrivateBinPath = path;
			setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			return AppDomain.CreateDomain(string.Format("SectionReport Domain: {0:x}", DateTime.Now.Ticks),
				new Evidence(AppDomain.CurrentDomain.Evidence),
				setup,
				new PermissionSet(PermissionState.Unrestricted));
		}
	}

	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal class SectionReportWrapper : IDisposable
	{
		private readonly object _obj;
		private readonly PropertyInfo _maxPagesProp;
		private readonly PropertyInfo _binPathProp;
		private readonly MethodInfo _saveMethod;
		private readonly PropertyInfo _printerSettingsProp;
		private readonly MethodInfo _loadLayout;
		private readonly PropertyInfo _parameters;
		private readonly PropertyInfo _showParametersUI;
		private readonly MethodInfo _saveParams;
		private readonly MethodInfo _setBaseUri;
		private readonly MethodInfo _setParam;

		public static SectionReportWrapper FromObject(object obj)
		{
			return new SectionReportWrapper(obj is SectionReport sr ? sr : obj);
		}

		/// <summary>
		/// Members are looked up by name on the runtime type, and any that are not found stay null.
		/// MaxPages, BinPath, RunAndSaveDocument and PrinterSettings then silently do nothing. The
		/// other members dereference their lookup directly when used.
		/// </summary>
		private SectionReportWrapper(object obj)
		{
			_obj = obj;
			var type = obj.GetType();
			_maxPagesProp = type.GetProperty("MaxPages");
			_binPathProp = type.GetProperty("BinPath");
			_saveMethod = type.GetMethod("RunAndSaveDocument", new Type[] { typeof(Stream) });
			_printerSettingsProp = type.GetProperty("PrinterSettings");
			_loadLayout = type.GetMethod("LoadLayout", new Type[] { typeof(Stream) });
			_parameters = type.GetProperty("Parameters");
			_showParametersUI = type.GetProperty("ShowParameterUI");
			_setParam = type.GetMethod("SetParameter", BindingFlags.NonPublic | BindingFlags.Instance);
			_saveParams = type.GetMethod("SaveParametersAsXml", BindingFlags.NonPublic | BindingFlags.Instance);
			_setBaseUri = type.GetMethod("SetResourceLocatorBaseUri", BindingFlags.NonPublic | BindingFlags.Instance);
		}

		public void SetParameter(string key, string value)
		{
			_setParam.Invoke(_obj, new object[] { key, value });
		}

		public string SaveParametersAsXml()
		{
			return (string)_saveParams.Invoke(_obj, new object[0]);
		}

		public bool ShowParametersUi
		{
			get { return (bool)_showParametersUI.GetValue(_obj); }
			set { _showParametersUI.SetValue(_obj, value); }
		}

		public void LoadLayout(Stream stream)
		{
			_loadLayout.Invoke(_obj, new object[] { stream });
		}

		public long MaxPages
		{
			set { _maxPagesProp?.SetValue(_obj, value); }
		}

		public string BinPath
		{
			set { _binPathProp?.SetValue(_obj, value); }
		}

		public void SetResourceLocatorBaseUri(string path)
		{
			_setBaseUri.Invoke(_obj, new object[] { path });
		}

		public void RunAndSaveDocument(Stream stream)
		{
			_saveMethod?.Invoke(_obj, new object[] { stream });
		}

		/// <summary>
		/// Yields null when the property is missing or its value is not a byte array.
		/// </summary>
		public byte[] PrinterSettings => _printerSettingsProp?.GetValue(_obj) as byte[];

		public ParameterCollection Parameters
		{
			get { return _parameters.GetValue(_obj) as ParameterCollection; }
		}

		public void Dispose()
		{
			(_obj as IDisposable)?.Dispose();
		}
	}
}
