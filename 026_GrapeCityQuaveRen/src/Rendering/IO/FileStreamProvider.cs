using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Rendering.IO
{
	/// <summary>
	/// Creates files with the specified prefix and <see cref="System.Threading.Thread.SpinWait"/> on the current <see cref="Thread"/>.
	/// The existing files are rewritten when the <see cref="OverwriteOutputFile"/> flag is set as <see langword="true" />.
	/// </summary>
	public class FileStreamProvider : StreamProvider
	{
		private FileStreamInfo _primaryStream;
		private readonly List<FileStreamInfo> _secondaryStreams;
		private readonly DirectoryInfo _baseOutputDirectory;
		private readonly string _outputFileNamePrefix;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileStreamProvider"/> class
		/// saving the files in the <paramref name="baseOutputDirectory"/> directory
		/// using the file name with the <paramref name="outputFileNamePrefix"/> prefix.
		/// </summary>
		/// <param name="baseOutputDirectory">The base output directory info.</param>
		/// <param name="outputFileNamePrefix">The output file name prefix.</param>
		/// <since>9.0</since>
		public FileStreamProvider(DirectoryInfo baseOutputDirectory, string outputFileNamePrefix)
		{
			if (baseOutputDirectory == null)
				throw new ArgumentNullException(@"baseOutputDirectory");

			_outputFileNamePrefix = outputFileNamePrefix ?? string.Empty;
			_baseOutputDirectory = baseOutputDirectory;
			_primaryStream = null;
			_secondaryStreams = new List<FileStreamInfo>();
		}

		/// <summary>
		/// Gets or sets the OverwriteOutputFile flag.
		/// </summary>
		/// <since>9.0</since>
		public bool OverwriteOutputFile { get; set; }

		#region StreamProvider Members

		/// <inheritdoc />
		/// <exception cref="InvalidOperationException">
		/// Primary stream already created.
		/// A file extension has not been specified.
		/// </exception>
		/// <since>9.0</since>
		public override StreamInfo CreatePrimaryStream(string mimeType, string fileExtension)
		{
			// The extension is checked before the primary-stream check, so a missing extension is
			// reported even on a second call.
			if (string.IsNullOrEmpty(fileExtension))
				throw new InvalidOperationException(@"A file extension has not been specified.");

			if (_primaryStream != null)
				throw new InvalidOperationException(@"primary stream already created.");

			// With overwrite on, the name is fixed and an existing file is replaced; otherwise a
			// name not yet on disk is chosen.
			var file = OverwriteOutputFile
				? GetFile(fileExtension, OutputFileNamePrefix)
				: GetUniqueFile(mimeType, fileExtension, OutputFileNamePrefix);
			_primaryStream = new FileStreamInfo(file, mimeType, OverwriteOutputFile);
			return _primaryStream;
		}

		/// <inheritdoc />
		/// <exception cref="InvalidOperationException">
		/// A file extension has not been specified.
		/// </exception>
		/// <since>9.0</since>
		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string fileExtension)
		{
			if (relativeName == null)
				relativeName = string.Empty;

			if (string.IsNullOrEmpty(fileExtension))
				throw new InvalidOperationException(@"A file extension has not been specified.");

			// Secondary names are the prefix followed directly by relativeName, so a null
			// relativeName yields the prefix alone.
			var file = OverwriteOutputFile
				? GetFile(fileExtension, OutputFileNamePrefix + relativeName)
				: GetUniqueFile(mimeType, fileExtension, OutputFileNamePrefix + relativeName);
			var stream = new FileStreamInfo(file, mimeType, OverwriteOutputFile);
			_secondaryStreams.Add(stream);
			return stream;
		}

		/// <inheritdoc />
		/// <since>9.0</since>
		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		/// <inheritdoc />
		/// <since>9.0</since>
		public override StreamInfo[] GetSecondaryStreams()
		{
			var streams = _secondaryStreams.ToArray();
			return streams;
		}

		#endregion

		/// <summary>
		/// Gets the unique file name in the <see cref="BaseOutputDirectory"/> directory
		/// using the prefix and file extension.
		/// If the current prefix does not work for a file name,
		/// it creates up to 100 file names with a suffix number in the file name.
		/// Thus, the prefix should create a file name to support the suffix,
		/// i.e. not use the '_' symbol at the end of the prefix.
		/// </summary>
		/// <returns>An instance of the <see cref="FileInfo"/> object.</returns>
		/// <since>10.0</since>
		protected virtual FileInfo GetUniqueFile(string mimeType, string fileExtension, string prefix)
		{
			// The extension is normalized to start with a dot so it can be compared with
			// Path.GetExtension, which includes the dot.
			if (!fileExtension.StartsWith(@"."))
				fileExtension = @"." + fileExtension;

			// A prefix that already ends in the same extension is trimmed, so "report.pdf" with
			// "pdf" gives "report.pdf" and not "report.pdf.pdf".
			if (Path.GetExtension(prefix) == fileExtension)
				prefix = Path.GetFileNameWithoutExtension(prefix);

			var fn = prefix + fileExtension;
			var fp = Path.Combine(BaseOutputDirectory.FullName, fn);
			if (!File.Exists(fp))
				return new FileInfo(fp);

			// Tries suffixes 00 to 99, for example "report_00.pdf", then "report_01.pdf", before
			// falling back to a timestamp name.
			for (var i = 0; i < 100; i++)
			{
				fn = string.Format(@"{0}_{1:d2}{2}", prefix, i, fileExtension);
				fn = Path.Combine(BaseOutputDirectory.FullName, fn);
				if (!File.Exists(fn))
					return new FileInfo(fn);
			}

			bool exists;
			do
			{
				// The tick count in hex makes a name that changes with time; if it is taken, the
				// spin wait lets the clock advance before trying again.
				var ticks = DateTime.Now.Ticks.ToString(@"x", CultureInfo.InvariantCulture);
				fn = prefix + ticks + fileExtension;
				fn = Path.Combine(BaseOutputDirectory.FullName, fn);
				exists = File.Exists(fn);
				if (exists)
					Thread.SpinWait(1000000);
			} while (exists);

			return new FileInfo(fn);
		}

		/// <summary>
		/// Gets the file name in the <see cref="BaseOutputDirectory"/> directory
		/// using the prefix and file extension.
		/// This method rewrites the existing files, if they exist.
		/// </summary>
		/// <returns>An instance of the <see cref="FileInfo"/> object.</returns>
		/// <since>10.0</since>
		private FileInfo GetFile(string fileExtension, string prefix)
		{
			if (!fileExtension.StartsWith(@"."))
				fileExtension = @"." + fileExtension;

			var fileName = prefix;
			// The extension is appended only when the prefix does not already end with it.
			if (Path.GetExtension(prefix) != fileExtension)
				fileName += fileExtension;

			return new FileInfo(Path.Combine(BaseOutputDirectory.FullName, fileName));
		}

		/// <inheritdoc />
		/// <since>9.0</since>
		public override void CleanUpOnError()
		{
			// Closes and deletes every file this provider created so that a failed export leaves
			// no partial output.
			if (_primaryStream != null)
				_primaryStream.CleanUp();

			foreach (var info in _secondaryStreams)
			{
				// Null entries are skipped because the list can hold them and CleanUp would throw
				// on them.
				if (info == null)
					continue;
				info.CleanUp();
			}

			base.CleanUpOnError();
		}

		/// <value>Gets the output directory info.</value>
		/// <since>10.0</since>
		protected DirectoryInfo BaseOutputDirectory
		{
			get { return _baseOutputDirectory; }
		}

		/// <value>Gets the output file name prefix.</value>
		/// <since>10.0</since>
		protected string OutputFileNamePrefix
		{
			get { return _outputFileNamePrefix; }
		}

		/// <summary>
		/// Defines common functions and properties for stream info construction.
		/// </summary>
		private sealed class FileStreamInfo : StreamInfo
		{
			private readonly FileInfo _file;
			private readonly bool _overwrite;
			private Stream _stream;

			/// <summary>
			/// Initializes a new instance of the <see cref="FileStreamInfo"/> class.
			/// </summary>
			/// <param name="fileInfo">The file info.</param>
			/// <param name="mimeType">Gets the MIME type.</param>
			/// <param name="overwrite">Flag to rewrite existing files.</param>
			/// <since>9.0</since>
			public FileStreamInfo(FileInfo fileInfo, string mimeType, bool overwrite)
				: base(new Uri(fileInfo.FullName), mimeType)
			{
				if (fileInfo == null)
					throw new ArgumentNullException(@"fileInfo");
				_file = fileInfo;
				_overwrite = overwrite;
			}

			/// <summary>
			/// Opens the file.
			/// </summary>
			/// <since>10.0</since>
			public override Stream OpenStream()
			{
				// Create truncates an existing file; OpenOrCreate keeps existing bytes, which only
				// holds up when the name was chosen to be unused.
				_stream = _file.Open(_overwrite ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.ReadWrite);
				return _stream;
			}

			/// <summary>
			/// Cleans the files when <see cref="Exception"/> is raised.
			/// </summary>
			/// <since>9.0</since>
			internal void CleanUp()
			{
				if (_stream != null)
					_stream.Close();

				// The stream is closed first because the file cannot be deleted while it is still
				// open.
				_file.Delete();
			}
		}
	}
}
