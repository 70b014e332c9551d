/*
 * Loads and saves a report definition for the designer by keeping its text in an in-memory stream
 * owned by the nested DocumentData, which the loader offers as the IDocData service. The stream is
 * filled once, from an existing file, from a copy of a caller's stream, or from a default report
 * that the culture service builds for the report type. The designer reads the content through
 * TextReader and replaces it through TextWriter; each string write marks the document modified,
 * which sets the loader's dirty flag. Each Save raises Saving, calls the base Flush and copies the
 * stream to a file or to a caller's stream, clearing the dirty flag on success. Other service
 * requests go to the outer provider.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using System.Linq;
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	/// <summary>
	/// Hosting designer loader.
	/// </summary>
	internal sealed class HostingDesignerLoader : ReportDefinitionDesignerLoader, IServiceProvider
	{
		/// <summary>
		/// Answers every service request except IDocData; may be null.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Owned by the loader and disposed with it.
		/// </summary>
		private readonly DocumentData _docData;

		private HostingDesignerLoader()
		{
		}

		/// <summary>
		/// If the file at fullName does not exist, a default normal report is built in its place.
		/// </summary>
		public HostingDesignerLoader(IServiceProvider serviceProvider,
			string reportName,
			string fullName) : this(serviceProvider, reportName, fullName, ReportType.Normal, null)
		{
		}

		/// <summary>
		/// The empty full name makes DocumentData build a default report of the given type; a
		/// master report name, if any, is written into its custom properties.
		/// </summary>
		public HostingDesignerLoader(IServiceProvider serviceProvider,
			string reportName,
			ReportType reportType,
			string masterReport) : this(serviceProvider, reportName, string.Empty,
			reportType, masterReport)
		{
		}

		private HostingDesignerLoader(IServiceProvider serviceProvider,
			string reportName,
			string fullName,
			ReportType reportType,
			string masterReport) : this()
		{
			// The document data is built with this loader as its owner before it is passed to
			// Intialize.
			_serviceProvider = serviceProvider;
			_docData = new DocumentData(this, reportName, fullName, reportType, masterReport);
			Intialize(this);
		}

		public HostingDesignerLoader(IServiceProvider serviceProvider,
									 string reportName,
									 Stream stream) : this()
		{
			_serviceProvider = serviceProvider;
			// The stream's content is copied, and the full name stays empty, so Save() without a
			// name writes to a file named after the report.
			_docData = new DocumentData(this, reportName, stream);
			Intialize(this);
		}

		public HostingDesignerLoader(IServiceProvider serviceProvider,
									 string reportName,
									 Stream stream,
									 string docPath) : this()
		{
			_serviceProvider = serviceProvider;
			// Same copy as above, but the full name is set so that a plain Save() writes to
			// docPath.
			_docData = new DocumentData(this, reportName, stream) { FullName = docPath };
			Intialize(this);
		}

		/// <summary>
		/// Forces the designer flush before VS Save.
		/// </summary>
		public void ForceFlushBeforeVsSave()
		{
			// Pushes the designer's state into the document data and clears the dirty flag without
			// writing any file.
			Flush();
			ResetIsDirty();
		}

		public string ReportName
		{
			get
			{
				if (_docData == null)
				{
					return string.Empty;
				}

				return _docData.ReportName;
			}
			set
			{
				if (_docData == null)
				{
					return;
				}

				_docData.ReportName = value;
			}

		}

		public string FullName
		{
			get
			{
				return _docData == null ? string.Empty : _docData.FullName ?? String.Empty;
			}
			set
			{
				if (_docData == null)
				{
					return;
				}

				_docData.FullName = value;
			}
		}

		/// <summary>
		/// An empty name keeps the current target; a non-empty one becomes the new target.
		/// </summary>
		public bool Save(string fullName)
		{
			if (_docData == null)
			{
				return false;
			}

			bool saveAs = false;
			if (!string.IsNullOrEmpty(fullName))
			{
				// Save-as only when the name really differs; "a.rdlx" against "A.RDLX" compares
				// equal, so it is not a save-as.
				saveAs = !fullName.Equals(_docData.FullName, StringComparison.CurrentCultureIgnoreCase);
				_docData.FullName = fullName;
			}

			// Saving is raised before the base Flush, so its handlers run before the content is
			// written out.
			_docData.OnSaving();
			Flush();

			if (_docData.SaveToTargetFile())
			{
				// After saving under a new name, rooted theme paths are rewritten relative to the
				// new report's folder, the designer is flushed again and the file rewritten, so it
				// holds the new paths. The returned result comes from the first write.
				if (saveAs && Report != null)
				{
					var themes = Report.Themes.Cast<string>().Select(path => UpdateThemePath(path, fullName)).ToArray();
					Report.Themes.Clear();
					Report.Themes.AddRange(themes);
					FlushDesignerToDocData();
					_docData.SaveToTargetFile();
				}
				ResetIsDirty();
				return true;
			}

			return false;
		}

		/// <summary>
		/// For report C:\r\a.rdlx, the rooted path C:\r\t\x is made relative to C:\r; relative
		/// paths are returned unchanged.
		/// </summary>
		private static string UpdateThemePath(string pathToUpdate, string reportPath)
		{

			var normalizedReportPath = Path.GetFullPath(reportPath);
			if (Path.IsPathRooted(pathToUpdate))
			{
				return Utils.GetPathRelativeTo(pathToUpdate, Path.GetDirectoryName(normalizedReportPath));
			}
			else
			{
				return pathToUpdate;
			}
		}

		/// <summary>
		/// Copies the content into the caller's stream; no file is touched and FullName stays as it
		/// is.
		/// </summary>
		public bool Save(Stream memoryStream)
		{
			if (_docData == null)
			{
				return false;
			}

			if (memoryStream == null)
			{
				return false;
			}

			_docData.OnSaving();

			Flush();
			if (_docData.SaveToStream(memoryStream))
			{
				ResetIsDirty();
				return true;
			}

			return false;
		}

		public bool Save()
		{
			return Save(string.Empty);
		}

		private void ResetIsDirty()
		{
			UpdateIsDirty(false);
		}

		private bool isDisposed;

		/// <summary>
		/// A second call does nothing; base.Dispose runs even if disposing the document data
		/// throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (isDisposed)
			{
				return;
			}

			try
			{
				if (disposing)
				{
					_docData.Dispose();
				}

				isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}

		}

		/// <summary>
		/// The loader answers IDocData itself; any other type goes to the outer provider, or gives
		/// null without one.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IDocData))
			{
				return _docData;
			}
			if (_serviceProvider != null)
			{
				return _serviceProvider.GetService(serviceType);
			}
			return null;
		}

		sealed class DocumentData : IDocData, IDisposable
		{
			private string reportName;

			private DocumentWriter writer;
			private Stream stream;
			private readonly HostingDesignerLoader loader;
			private string fullName;
			private bool isLoaded;
			private bool modified;
			private bool isDisposed;

			private DocumentData()
			{
				this.isLoaded = false;
				this.writer = null;
			}

			/// <summary>
			/// The report name must be non-empty; a null full name is stored as empty. The stream
			/// is null when no culture service is registered, and then reading gives null and
			/// saving gives false.
			/// </summary>
			public DocumentData(HostingDesignerLoader loader,
																					string reportName,
																					string fullName,
																					ReportType reportType,
																					string masterReport) : this()
			{
				if (loader == null) throw new ArgumentNullException("loader");
				this.loader = loader;
				if (string.IsNullOrEmpty(reportName)) throw new ArgumentNullException("reportName");
				this.reportName = reportName;
				this.fullName = fullName ?? string.Empty;
				this.stream = InitializeTemporaryStorage(fullName, reportType, masterReport);

				OnLoadCompleted();
			}

			public DocumentData(HostingDesignerLoader loader,
																					string reportName,
																					Stream memoryStream) : this()
			{
				if (loader == null) throw new ArgumentNullException("loader");
				this.loader = loader;
				if (memoryStream == null) throw new ArgumentNullException("memoryStream");

				this.reportName = reportName;
				this.fullName = string.Empty;
				this.stream = new MemoryStream();
				// Copies the caller's whole stream from its start into a private MemoryStream, so
				// the source must be seekable and later changes to it have no effect here.
				memoryStream.Seek(0, SeekOrigin.Begin);
				var buffer = new byte[memoryStream.Length];
				memoryStream.Read(buffer, 0, (int)memoryStream.Length);
				this.stream.Write(buffer, 0, (int)memoryStream.Length);
				this.stream.SetLength(memoryStream.Length);

				OnLoadCompleted();
			}

			#region IDocDataMembers

			public string FullName
			{
				get
				{
					return this.fullName;
				}
				set
				{
					this.fullName = value;
				}
			}

			internal string ReportName
			{
				get
				{
					return this.reportName;
				}
				set
				{
					this.reportName = value;
				}
			}

			public event EventHandler DataChanged;
			private void OnDataChanged()
			{
				var handler = DataChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}


			public event EventHandler Modifying;
			/// <summary>
			/// Setting Modified raises DataChanged and marks the loader dirty before Modifying is
			/// raised.
			/// </summary>
			private void OnModifying()
			{
				Modified = true;
				EventHandler handler = Modifying;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}

			public event EventHandler LoadCompleted;
			private void OnLoadCompleted()
			{
				// Setting Modified to false neither raises DataChanged nor changes the loader's
				// dirty flag.
				Modified = false;
				isLoaded = true;
				EventHandler handler = LoadCompleted;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}

			public event EventHandler Saving;
			internal void OnSaving()
			{
				EventHandler handler = Saving;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}

			public event EventHandler Saved;
			private void OnSaved()
			{
				EventHandler handler = Saved;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}

			public bool SaveToTargetFile()
			{
				if (this.stream == null)
				{
					Debug.Assert(false);
					return false;
				}

				// With no full name the report name is used as a path, which resolves against the
				// current directory.
				if (string.IsNullOrEmpty(this.fullName))
				{
					this.fullName = this.reportName;
				}

				FileStream fts = null;
				try
				{
					// A read-only target gets a warning box and a false result, and nothing is
					// written.
					if (File.Exists(this.fullName))
					{
						var attributes = File.GetAttributes(this.fullName);
						if ((attributes & FileAttributes.ReadOnly) != 0)
						{
							var caption = CommonResources.SaveOfReadOnlyFileCaption;
							var text = CommonResources.SaveOfReadOnlyFileText;
							MessageBox.Show(string.Format(text, this.fullName), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return false;
						}
					}

					// OpenOrCreate does not truncate, so the SetLength calls below cut off the
					// rest of a longer old file.
					fts = new FileStream(this.fullName, FileMode.OpenOrCreate, FileAccess.Write);

					// flush writer. all data will be the same after closing writer so just flush
					if (this.writer != null)
					{
						this.writer.Flush();
					}

					this.stream.Flush();
					this.stream.Seek(0, SeekOrigin.Begin);
					// The first bytes of the content are compared with the UTF-8 preamble; content
					// shorter than the preamble leaves zeros in the buffer and so counts as having
					// none.
					var utf8BOM = Encoding.UTF8.GetPreamble();
					var utf8BOMLength = utf8BOM.Length;
					var readedStreamBOM = new byte[utf8BOMLength];
					this.stream.Read(readedStreamBOM, 0, utf8BOMLength);
					this.stream.Seek(0, SeekOrigin.Begin);
					var IsBomRead = true;
					for (var byteIndex = 0; byteIndex < utf8BOMLength; byteIndex++)
					{
						if (utf8BOM[byteIndex] != readedStreamBOM[byteIndex])
						{
							IsBomRead = false;
							break;
						}
					}

					if (IsBomRead)
					{
						var buffer = new byte[this.stream.Length];
						this.stream.Read(buffer, 0, (int)this.stream.Length);
						fts.Write(buffer, 0, (int)this.stream.Length);
						fts.SetLength(this.stream.Length);

					}
					else
					{
						// Content without a preamble gets one in front; 100 bytes of content
						// become a 103-byte file.
						var buffer = new byte[utf8BOMLength + this.stream.Length];
						for (var byteIndex = 0; byteIndex < utf8BOMLength; byteIndex++)
						{
							buffer[byteIndex] = utf8BOM[byteIndex];
						}

						this.stream.Read(buffer, utf8BOMLength, (int)this.stream.Length);
						fts.Write(buffer, 0, buffer.Length);
						fts.SetLength(buffer.Length);

					}

					this.Modified = false;
					OnSaved();

					return true;
				}
				catch (IOException e)
				{
					// Only IOException is turned into a false result; other exceptions reach the
					// caller.
					Trace.TraceError(e.Message);
					return false;
				}
				finally
				{
					if (fts != null)
					{
						fts.Close();
					}
				}
			}

			/// <summary>
			/// Copies the content as it stands, without adding a UTF-8 preamble.
			/// </summary>
			public bool SaveToStream(Stream memoryStream)
			{
				if (this.stream == null)
				{
					Debug.Assert(false);
					return false;
				}

				try
				{
					// flush writer. all data will be the same after closing writer so just flush
					if (this.writer != null)
					{
						this.writer.Flush();
					}

					this.stream.Flush();
					this.stream.Seek(0, SeekOrigin.Begin);
					var buffer = new byte[this.stream.Length];
					this.stream.Read(buffer, 0, (int)this.stream.Length);
					memoryStream.Write(buffer, 0, (int)this.stream.Length);
					memoryStream.SetLength(this.stream.Length);

					this.Modified = false;
					OnSaved();

					return true;
				}
				catch (IOException e)
				{
					Trace.TraceError(e.Message);
					return false;
				}
			}

			#region TemporaryStorage

			/// <summary>
			/// Loads the file if it exists. Otherwise it builds the default report, with custom
			/// properties that mark a master or name its master. Returns null if no culture service
			/// is registered. An IOException while reading is traced and rethrown.
			/// </summary>
			private static Stream InitializeTemporaryStorage(string fullName, ReportType reportType, string masterReport)
			{
				var memoryStream = new MemoryStream();

				// A name that points to no existing file is treated like no name: a default report
				// is built.
				if (string.IsNullOrEmpty(fullName) ||
					!new FileInfo(fullName).Exists)
				{
					string customProperies;
					if (reportType == ReportType.Master)
					{
						customProperies = "\t<CustomProperties>\r\n" +
										  "\t\t<CustomProperty>\r\n" +
										  "\t\t\t<Name>IsMaster</Name>\r\n" +
										  "\t\t\t<Value>True</Value>\r\n" +
										  "\t\t</CustomProperty>\r\n" +
										  "\t</CustomProperties>\r\n";
					}
					else
					{
						// For a report that is not a master, custom properties are added only when
						// a master report name is given.
						customProperies = string.IsNullOrEmpty(masterReport)
										  ? string.Empty
										  : string.Format("\t<CustomProperties>\r\n" +
														  "\t\t<CustomProperty>\r\n" +
														  "\t\t\t<Name>MasterReport</Name>\r\n" +
														  "\t\t\t<Value>{0}</Value>\r\n" +
														  "\t\t</CustomProperty>\r\n" +
														  "\t</CustomProperties>\r\n", masterReport);
					}

					var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
					if (cultureService == null)
					{
						return null;
					}

					var reportContent = cultureService.GetDefaultReport(reportType, customProperies);
					var reportBytes = Encoding.UTF8.GetBytes(reportContent);
					// The stream is left positioned at its end; TextReader and the save methods
					// rewind before reading.
					memoryStream.Write(reportBytes, 0, reportBytes.Length);
				}
				else
				{
					FileStream fileInfo = null;
					try
					{
						fileInfo = new FileStream(fullName, FileMode.Open, FileAccess.Read);
						var buffer = new byte[fileInfo.Length];
						fileInfo.Read(buffer, 0, (int)fileInfo.Length);
						memoryStream.Write(buffer, 0, (int)fileInfo.Length);

						return memoryStream;
					}
					catch (IOException e)
					{
						Trace.TraceError(e.Message);
						throw;
					}
					finally
					{
						if (fileInfo != null)
						{
							fileInfo.Close();
						}
					}
				}

				return memoryStream;
			}
			#endregion

			/// <summary>
			/// Flushes pending writer text and rewinds, so the reader sees the whole current
			/// content; gives null for empty content. The reader wraps the shared stream, so
			/// disposing it closes that stream.
			/// </summary>
			public TextReader TextReader
			{
				get
				{
					if (this.stream == null)
					{
						Debug.Assert(false);
						return null;
					}

					if (this.writer != null)
					{
						this.writer.Flush();
					}

					this.stream.Flush();
					this.stream.Seek(0, SeekOrigin.Begin);

					if (this.stream.Length == 0)
					{
						return null;
					}

					return new StreamReader(this.stream);
				}
			}

			/// <summary>
			/// One writer is reused across calls; its pending text is flushed and the stream
			/// truncated to zero, so what is written next replaces the whole document.
			/// </summary>
			public TextWriter TextWriter
			{
				get
				{
					if (this.stream == null)
					{
						Debug.Assert(false);
						return null;
					}

					if (this.writer == null)
					{
						this.writer = new DocumentWriter(this);
					}
					else
					{
						this.writer.Flush();
					}

					this.stream.SetLength(0);

					return this.writer;
				}
			}

			public bool IsLoaded
			{
				get
				{
					return this.isLoaded;
				}
			}

			public bool Modified
			{
				get
				{
					return this.modified;
				}
				set
				{
					// Only a change to true raises DataChanged and marks the loader dirty; false
					// just clears the flag.
					this.modified = value;
					if (this.modified)
					{
						//Report is changed. All cached variables are invalid.
						OnDataChanged();
						this.loader.UpdateIsDirty(true);
					}
				}
			}

			public string Name
			{
				get
				{
					return this.reportName;
				}
			}

			public string Path
			{
				get
				{
					return this.FullName;
				}
			}

			#endregion

			#region DocumentWriter

			/// <summary>
			/// Only Write(string) is overridden, so only writes that go through it mark the
			/// document modified.
			/// </summary>
			private sealed class DocumentWriter : StreamWriter
			{

				private readonly DocumentData docData;

				/// <summary>
				/// StreamWriter built on a stream writes UTF-8 without a preamble, which is why
				/// SaveToTargetFile adds one when missing.
				/// </summary>
				public DocumentWriter(DocumentData docData) : base(docData.stream)
				{
					this.docData = docData;
				}

				#region TextWriter members

				public override void Write(string value)
				{
					base.Write(value);
					this.docData.OnModifying();
				}


				#endregion

			}

			#endregion

			/// <summary>
			/// Replaces the content with UTF-8 bytes without a preamble, leaves the position at the
			/// end and does not mark the document modified.
			/// </summary>
			public void ReloadContent(string contentCopy)
			{
				var bytes = Encoding.UTF8.GetBytes(contentCopy);
				this.stream.SetLength(0);
				this.stream.Write(bytes, 0, bytes.Length);
			}

			public void Dispose()
			{
				if (this.isDisposed)
				{
					return;
				}

				// The writer is closed first, which also closes the stream it wraps; a second call
				// does nothing.
				if (this.writer != null)
				{
					this.writer.Close();
					this.writer = null;
				}

				if (this.stream != null)
				{
					this.stream.Close();
					this.stream = null;
				}

				this.isDisposed = true;
			}


		}
	}
}
