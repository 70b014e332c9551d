using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GrapeCity.QuaveRen.Rendering.IO
{
	/// <summary>
	/// Provides streams used to write render result to files.
	/// </summary>
	public class FileStreamProvider : StreamProvider
	{
		private FileStreamInfo _primaryStream;
		private readonly List<FileStreamInfo> _secondaryStreams;
		private readonly DirectoryInfo _baseOutputDirectory;
		private readonly string _outputFileNamePrefix;

		public FileStreamProvider(DirectoryInfo baseOutputDirectory, string outputFileNamePrefix)
		{
			if (baseOutputDirectory == null)
			{
				throw new ArgumentNullException("baseOutputDirectory");
			}

			// A null prefix is treated as empty, so names then come from the extension and any
			// relative name alone.
			if (outputFileNamePrefix == null)
			{
				outputFileNamePrefix = string.Empty;
			}

			_outputFileNamePrefix = outputFileNamePrefix;
			_baseOutputDirectory = baseOutputDirectory;
			_primaryStream = null;
			_secondaryStreams = new List<FileStreamInfo>();
		}

		public bool OverwriteOutputFile { get; set; }

		public override StreamInfo CreatePrimaryStream(string mimeType, string fileExtension)
		{
			if (string.IsNullOrEmpty(fileExtension))
				throw new InvalidOperationException("A file extension has not been specified.");
			if (_primaryStream != null)
			{
				// Report-renderer may only invoke this method once per render-instance.
				throw new InvalidOperationException("primary stream already created.");
			}
			// With overwrite, the same name is reused on each run; otherwise a name not yet on
			// disk is chosen.
			var stream = new FileStreamInfo(OverwriteOutputFile ? GetFile(fileExtension, OutputFileNamePrefix) : GetUniqueFile(mimeType, fileExtension, OutputFileNamePrefix),
				mimeType, OverwriteOutputFile);
			_primaryStream = stream;
			return stream;
		}

		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string fileExtension)
		{
			if (relativeName == null)
				relativeName = string.Empty;
			if (string.IsNullOrEmpty(fileExtension))
				throw new InvalidOperationException("A file extension has not been specified.");
			// Secondary names are the prefix followed directly by the relative name, with no
			// separator.
			var stream = new FileStreamInfo(OverwriteOutputFile
				? GetFile(fileExtension, OutputFileNamePrefix + relativeName)
				: GetUniqueFile(mimeType, fileExtension, OutputFileNamePrefix + relativeName),
				mimeType, OverwriteOutputFile);
			_secondaryStreams.Add(stream);
			return stream;
		}

		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;  //Existing SVG rendering support code may require this value to not be null.
		}

		public override StreamInfo[] GetSecondaryStreams()
		{
			var result = _secondaryStreams.ToArray();
			return result;
		}

		/// <summary>
		/// Gets file info corresponding to the desired stream. The method should <b>not</b> create actual file or empty stream, that's done outside this method.
		/// </summary>
		/// <param name="mimeType"></param>
		/// <param name="fileExtension">The file extension</param>
		/// <param name="prefix">Param for INam option for creating Unique File Name</param>
		/// <returns></returns>
		protected virtual FileInfo GetUniqueFile(string mimeType, string fileExtension, string prefix)
		{
			string nextFileName;
			// Accepts the extension with or without a leading dot.
			if (!fileExtension.StartsWith("."))
				fileExtension = "." + fileExtension;

			// If prefix contains file extension, then skip it
			if (Path.GetExtension(prefix) == fileExtension)
				prefix = Path.GetFileNameWithoutExtension(prefix);

			nextFileName = prefix + fileExtension;
			var uniqueFile = Path.Combine(BaseOutputDirectory.FullName, nextFileName);

			if (!File.Exists(uniqueFile))
				return new FileInfo(uniqueFile);
			// 1. Insert some number between 0 and 99 in current folder
			for (var i = 0; i < 100; i++)
			{
				// Two-digit suffix, e.g. "Report_07.pdf".
				nextFileName = string.Format("{0}_{1:d2}{2}", prefix, i, fileExtension);
				nextFileName = Path.Combine(BaseOutputDirectory.FullName, nextFileName);
				if (!File.Exists(nextFileName))
					return new FileInfo(nextFileName);
			}

			bool fileExists;
			// 2. Append some monotonically increasing bits based on time (hex) to the name, i.e. Name1fe1dc454863acd0.ext
			// These are guaranteed not to collide (in the very long run) because they are fixed length and monotonically increasing.
			do
			{
				// Ticks printed in hex without padding, e.g. "Report8d9c1a2b3e4f5a6.pdf".
				var baseFileName = DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);
				nextFileName = prefix + baseFileName + fileExtension;
				nextFileName = Path.Combine(BaseOutputDirectory.FullName, nextFileName);
				fileExists = File.Exists(nextFileName);
				if (fileExists)
					// Avoid rampant retry of the same path: if the file exists, spin for a while
					Thread.SpinWait(1000000);
			} while (fileExists);
			return new FileInfo(nextFileName);
		}

		private FileInfo GetFile(string fileExtension, string prefix)
		{
			if (!fileExtension.StartsWith("."))
				fileExtension = "." + fileExtension;

			string name = prefix;
			// Appends the extension only when the prefix does not already end with it, so "a.pdf"
			// stays "a.pdf".
			if (Path.GetExtension(prefix) != fileExtension)
				name += fileExtension;

			return new FileInfo(Path.Combine(BaseOutputDirectory.FullName, name));
		}

		/// <summary>
		/// Closes and deletes every file created, including any never opened.
		/// </summary>
		public override void CleanUpOnError()
		{
			_primaryStream?.CleanUp();
			foreach (var stream in _secondaryStreams)
			{
				stream?.CleanUp();
			}
			base.CleanUpOnError();
		}

		protected DirectoryInfo BaseOutputDirectory
		{
			get { return _baseOutputDirectory; }
		}

		protected string OutputFileNamePrefix
		{
			get { return _outputFileNamePrefix; }
		}

		private sealed class FileStreamInfo : StreamInfo
		{
			private readonly FileInfo _file;
			private readonly bool _overwrite;
			private FileStream _stream;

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

			public override Stream OpenStream()
			{
				// Without overwrite, OpenOrCreate keeps any existing bytes past what is written.
				_stream = _file.Open(_overwrite ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.ReadWrite);
				return _stream;
			}

			internal void CleanUp()
			{
				if (_stream != null)
				{
					_stream.Close();
				}
				_file.Delete();
			}
		}
	}
}
