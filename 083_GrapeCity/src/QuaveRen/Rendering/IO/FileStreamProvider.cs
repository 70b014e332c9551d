using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Rendering.IO
{
	/// <summary>
	/// Provides <see cref="Stream"/>s to a rendering extension.
	/// </summary>
	/// <include file='SelfDocumentedUITypeEditor.doc.xml' path='doc/example[4]/*'/>
	public class FileStreamProvider : StreamProvider
	{
		/// <summary>
		/// Holds the primary output stream.
		/// </summary>
		private FileStreamInfo _primaryStream;

		/// <summary>
		/// Holds the list of secondary output streams.
		/// </summary>
		private readonly List<FileStreamInfo> _secondaryStreams;

		/// <summary>
		/// Holds the base output directory.
		/// </summary>
		private readonly DirectoryInfo _baseOutputDirectory;

		/// <summary>
		/// Holds the output file name
		/// </summary>
		private readonly string _outputFileNamePrefix;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileStreamProvider"/> class.
		/// </summary>
		public FileStreamProvider(DirectoryInfo baseOutputDirectory, string outputFileNamePrefix)
		{
			if (baseOutputDirectory == null)
			{
				throw new ArgumentNullException("baseOutputDirectory");
			}

			if (outputFileNamePrefix == null)
			{
				outputFileNamePrefix = string.Empty;
			}

			_outputFileNamePrefix = outputFileNamePrefix;
			_baseOutputDirectory = baseOutputDirectory;
			_primaryStream = null;
			_secondaryStreams = new List<FileStreamInfo>();
		}

		/// <summary>
		/// Gets or sets a value that indicates if the existing output file should be overwritten instead
		/// of a new file being created.
		/// </summary>
		public bool OverwriteOutputFile { get; set; }

		/// <summary>
		/// When overridden in a derived class, returns the stream information for 
		/// the primary output stream.
		/// </summary>
		/// <param name="mimeType">The type of the output.</param>
		/// <returns>The primary output stream</returns>
		public override StreamInfo CreatePrimaryStream(string mimeType, string fileExtension)
		{
			if (string.IsNullOrEmpty(fileExtension))
			{
				throw new InvalidOperationException("A file extension has not been specified.");
			}

			if (_primaryStream != null)
			{
				throw new InvalidOperationException("primary stream already created.");
			}

			// Overwrite mode uses a fixed name that may replace an existing file. Otherwise the
			// name is chosen by probing the disk; for prefix "Report" and extension "pdf" it tries
			// Report.pdf, then Report_00.pdf to Report_99.pdf, then a timestamp name.
			FileInfo streamFile = OverwriteOutputFile ? GetFile(fileExtension, OutputFileNamePrefix) : GetUniqueFile(mimeType, fileExtension, OutputFileNamePrefix);
			var stream = new FileStreamInfo(streamFile, mimeType, OverwriteOutputFile);
			_primaryStream = stream;
			return stream;
		}

		/// <summary>
		/// When overridden in a derived class, returns the stream information for 
		/// the specified secondary output stream. 
		/// </summary>
		/// <param name="relativeName">The relative name of the output stream.</param>
		/// <param name="mimeType">The type of the output.</param>
		/// <returns>The secondary stream information for the specified stream ID.</returns>
		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string fileExtension)
		{
			// A null relative name is treated as empty, so the secondary file is named from the
			// prefix alone, the same way the primary file is.
			if (relativeName == null)
			{
				relativeName = string.Empty;
			}

			if (string.IsNullOrEmpty(fileExtension))
			{
				throw new InvalidOperationException("A file extension has not been specified.");
			}

			// Secondary names are the prefix followed by the relative name, e.g. "Report" +
			// "_img1" gives Report_img1 plus the extension. They are added to the list only after
			// a name is chosen and the info object is built.
			FileInfo streamFile = OverwriteOutputFile ? GetFile(fileExtension, OutputFileNamePrefix + relativeName) : GetUniqueFile(mimeType, fileExtension, OutputFileNamePrefix + relativeName);
			var stream = new FileStreamInfo(streamFile, mimeType, OverwriteOutputFile);
			_secondaryStreams.Add(stream);
			return stream;
		}

		/// <summary>
		/// When overridden in a derived class, returns the primary output stream.
		/// </summary>
		/// <returns>The primary output stream.</returns>
		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		/// <summary>
		/// When overridden in a derived class, returns the secondary output streams.
		/// </summary>
		/// <returns>The secondary output streams.</returns>
		public override StreamInfo[] GetSecondaryStreams()
		{
			return _secondaryStreams.ToArray();
		}

		/// <summary>
		/// Gets a file with a name that is guaranteed to be unique.
		/// </summary>
		/// <param name="mimeType">The mime type.</param>
		/// <param name="fileExtension">The file extension.</param>
		/// <param name="prefix">The prefix.</param>
		protected virtual FileInfo GetUniqueFile(string mimeType, string fileExtension, string prefix)
		{
			// Path.GetExtension includes the dot, so "pdf" is turned into ".pdf" before the two
			// are compared.
			if (!fileExtension.StartsWith("."))
			{
				fileExtension = "." + fileExtension;
			}

			// if prefix contains extension delete it
			if (Path.GetExtension(prefix) == fileExtension)
			{
				// A prefix of "Report.pdf" with extension ".pdf" becomes "Report", so the result
				// is not Report.pdf.pdf.
				prefix = Path.GetFileNameWithoutExtension(prefix);
			}

			// Try with the original name
			string unique = prefix + fileExtension;
			string fullName = Path.Combine(BaseOutputDirectory.FullName, unique);
			if (!File.Exists(fullName))
			{
				return new FileInfo(fullName);
			}

			// Try to ensure unique with a suffix
			int iFile;
			// The d2 format in the loop gives two-digit suffixes 00 to 99, which is 100 attempts
			// before falling back to timestamps.
			for (iFile = 0; iFile < 100; iFile++)
			{
				unique = string.Format("{0}_{1:d2}{2}", prefix, iFile, fileExtension);
				fullName = Path.Combine(BaseOutputDirectory.FullName, unique);
				if (!File.Exists(fullName))
				{
					return new FileInfo(fullName);
				}
			}

			// Eventually add the datetime
			bool exists;
			do
			{
				// Ticks are written as hex with the invariant culture, so the name does not depend
				// on the current locale.
				string ticks = DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);
				unique = prefix + ticks + fileExtension;
				fullName = Path.Combine(BaseOutputDirectory.FullName, unique);
				exists = File.Exists(fullName);
				if (exists)
				{
					// pause to garantee unique dates
					Thread.SpinWait(1000000);
				}
			} while (exists);

			return new FileInfo(fullName);
		}

		private FileInfo GetFile(string fileExtension, string prefix)
		{
			if (!fileExtension.StartsWith("."))
			{
				fileExtension = "." + fileExtension;
			}

			string unique = prefix;
			// The extension is appended only when the prefix does not already end with it.
			if (Path.GetExtension(prefix) != fileExtension)
			{
				unique += fileExtension;
			}

			return new FileInfo(Path.Combine(BaseOutputDirectory.FullName, unique));
		}

		/// <include file='SelfDocumentedUITypeEditor.doc.xml' path='doc/member[@name="StreamProvider.CleanUpOnError"]/*'/>
		public override void CleanUpOnError()
		{
			// Every stream this provider handed out is closed and its file deleted.
			// FileInfo.Delete does not throw when the file was never created.
			if (_primaryStream != null)
				_primaryStream.CleanUp();

			foreach (var stream in _secondaryStreams)
			{
				if (stream != null)
					stream.CleanUp();
			}

			// The base cleanup runs after the files are removed.
			base.CleanUpOnError();
		}

		/// <summary>
		/// Gets the directory to write the output file to.
		/// </summary>
		/// <value>The output directory.</value>
		protected DirectoryInfo BaseOutputDirectory
		{
			get { return _baseOutputDirectory; }
		}

		/// <summary>
		/// Gets the name of the output file.
		/// </summary>
		/// <value>The name of the output file.</value>
		protected string OutputFileNamePrefix
		{
			get { return _outputFileNamePrefix; }
		}

		/// <summary>
		/// Contains information about the output stream.
		/// </summary>
		private sealed class FileStreamInfo : StreamInfo
		{
			/// <summary>
			/// Holds a reference to the output file.
			/// </summary>
			private readonly FileInfo _file;

			/// <summary>
			/// Indicates wather the output file should be overwritten
			/// </summary>
			private readonly bool _overwrite;

			/// <summary>
			/// Holds a reference to the output stream.
			/// </summary>
			private FileStream _stream;

			/// <summary>
			/// Initializes a new instance of the <see cref="FileStreamInfo"/> class.
			/// </summary>
			public FileStreamInfo(FileInfo fileInfo, string mimeType, bool overwrite)
				: base(new Uri(fileInfo.FullName), mimeType)
			{
				if (fileInfo == null)
				{
					throw new ArgumentNullException("fileInfo");
				}

				_file = fileInfo;
				_overwrite = overwrite;
			}

			/// <summary>
			/// Creates the stream.
			/// </summary>
			/// <returns>The <see cref="Stream"/> instance.</returns>
			public override Stream OpenStream()
			{
				// Without overwrite, CreateNew throws if the file appeared after its name was
				// chosen, so an existing file is not replaced. With overwrite, Create truncates
				// the file.
				_stream = _file.Open(_overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.ReadWrite);
				return _stream;
			}

			/// <summary>
			/// Cleans up this instance.
			/// </summary>
			internal void CleanUp()
			{
				// The handle is closed first so that the delete below is not blocked by this
				// process's own open stream.
				if (_stream != null)
				{
					_stream.Close();
				}

				_file.Delete();
			}
		}
	}
}
