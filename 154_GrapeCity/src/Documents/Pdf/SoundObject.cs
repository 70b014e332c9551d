using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Represents a sound object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class SoundObject : PdfDictWrapper
	{
		/// <summary>
		/// Mirrors the default of 1 passed directly in the SoundChannels accessors.
		/// </summary>
		private const int SoundChannelsDef = 1;
		private const int BitsPerSampleDef = 8;

		internal SoundObject(PdfStreamObjectBase wr)
			: base(wr)
		{
		}

		/// <summary>
		/// Creates an empty sound object.
		/// </summary>
		public SoundObject()
			: base(new PdfDictObject())
		{
			// Marks the dictionary as a Sound object without registering a change.
			this.SetSilent(PdfName.Std.Type, PdfName.Std.Sound);
		}


		/// <summary>
		/// Wraps a sound stream of a PDF document.
		/// </summary>
		/// <param name="doc">A PDF document.</param>
		/// <param name="d">A sound stream.</param>
		static internal SoundObject Wrap(EldeRaDocument doc, DocumentStreamObject d)
		{
			return new SoundObject(d);
		}

		/// <summary>
		/// The merge copy starts with no underlying stream; the merge data is not used here.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new SoundObject(null);
		}

		/// <summary>
		/// PDF stores samples in whole bytes, so a sample size such as 12 bits is rejected while 8,
		/// 16 or 24 pass. The format argument is not consulted.
		/// </summary>
		private static void CheckSampleSize(AudioFormatInfo info, AudioFormat format)
		{
			// PDF supports only bytes.
			if (info.BitsPerSample % 8 != 0)
			{
				throw new FormatException(Strings.AudioInvalidBitsPerSample);
			}
		}

		/// <summary>
		/// Reports the detected format back through the ref argument; explicit Wav or Aiff is read
		/// strictly and left unchanged.
		/// </summary>
		private static AudioFormatInfo Check(Stream stream, ref AudioFormat format)
		{
			AudioFormatInfo info;
			switch (format)
			{
				case AudioFormat.Wav:
					info = WaveStream.ParseWaveHeader(stream, true);
					break;
				case AudioFormat.Aiff:
					info = AiffStream.ParseAiffHeader(stream, true);
					break;
				default:
					// Auto-detection probes with the strict flag off, so an unrecognised header
					// yields null instead of throwing; WAV is tried first, then AIFF, and only
					// when both return null is an exception raised.
					info = WaveStream.ParseWaveHeader(stream, false);
					if (info != null)
					{
						format = AudioFormat.Wav;
					}
					else
					{
						// The detection read above has already advanced the stream, so it is
						// rewound before the AIFF header is tried; without this the AIFF probe
						// would start mid-file and fail.
						stream.Seek(0, SeekOrigin.Begin);
						info = AiffStream.ParseAiffHeader(stream, false);
						if (info != null)
						{
							format = AudioFormat.Aiff;
						}
						else
						{
							throw new Exception(Strings.AudioUnknownFormat);
						}
					}

					break;
			}

			// The size check runs after detection, so an AIFF with 12-bit samples is recognised as
			// AIFF and then still rejected.
			CheckSampleSize(info, format);

			return info;
		}

		private static AudioFormatInfo Check(string fileName, ref AudioFormat format)
		{
			using (FileStream file = new FileStream(
					   fileName,
					   FileMode.Open,
					   FileAccess.Read,
					   FileShare.Read))
			{
				AudioFormatInfo info;
				switch (format)
				{
					case AudioFormat.Wav:
						info = WaveStream.ParseWaveHeader(file, true);
						break;
					case AudioFormat.Aiff:
						info = AiffStream.ParseAiffHeader(file, true);
						break;
					default:
						// A known extension is taken as authoritative and read strictly, so a
						// mislabeled file fails here rather than being probed for the other
						// format.
						switch (Path.GetExtension(fileName).ToLower())
						{
							case ".wav":
							case ".wave":
								info = WaveStream.ParseWaveHeader(file, true);
								format = AudioFormat.Wav;
								break;
							case ".aif":
							case ".aiff":
								info = AiffStream.ParseAiffHeader(file, true);
								format = AudioFormat.Aiff;
								break;
							default:
								// An unrecognised extension falls back to content detection on the
								// already open file; that call rewinds only between the WAV and
								// AIFF probes, so the WAV probe starts wherever the file position
								// is at this point.
								return Check(file, ref format);
						}

						break;
				}

				CheckSampleSize(info, format);

				return info;
			}
		}


		/// <summary>
		/// Builds the sound stream whose data is produced lazily by a format-specific source, then
		/// copies the header values into the dictionary. An unknown format yields null.
		/// </summary>
		private static SoundObject FromInfo(AudioFormatInfo info, AudioFormat format, IStreamProvider data)
		{
			DataSourceStreamObject str;
			switch (format)
			{
				case AudioFormat.Wav:
					str = new DataSourceStreamObject(new WavAudioSource(info, data));
					break;
				case AudioFormat.Aiff:
					str = new DataSourceStreamObject(new AiffAudioSource(info, data));
					break;
				default:
					return null;
			}

			((IPdfDict)str).Set(PdfName.Std.Type, PdfName.Std.Sound);

			// defaults
			SoundObject res = new SoundObject(str);
			res.BitsPerSample = info.BitsPerSample;
			res.SoundChannels = info.Channels;
			res.SamplingRate = info.SampleRate;
			// Encodings not listed leave the entry unset, so it reads back as the Raw default.
			switch (info.Encoding)
			{
				case AudioEncoding.Signed:
					res.EncodingFormat = SoundEncodingFormat.Signed;
					break;
				case AudioEncoding.ALaw:
					res.EncodingFormat = SoundEncodingFormat.ALaw;
					break;
				case AudioEncoding.MuLaw:
					res.EncodingFormat = SoundEncodingFormat.muLaw;
					break;
			}

			return res;
		}

		/// <summary>
		/// Gets or sets the sampling rate in Hz.
		/// </summary>
		/// <remarks>
		/// <para>Valid values are real numbers different than 0.</para>
		/// <para>The default value is 0.</para>
		/// <para>This property is used for both: reading and saving audio.</para>
		/// </remarks>
		public float SamplingRate
		{
			get => ((IPdfDict)this).GetFloat(PdfName.Std.R, 0f);

			set
			{
				// Skipping equal values avoids writing the entry when nothing changes, which keeps
				// an absent entry absent when the default 0 is assigned.
				if (SamplingRate == value)
				{
					return;
				}

				this.SetFloat(PdfName.Std.R, value, null);
			}
		}

		/// <summary>
		/// Gets or sets the number of sound channels.
		/// </summary>
		/// <remarks>
		/// <para>Valid values are 1, 2, 4.</para>
		/// <para>The default value is 1.</para>
		/// <para>This property is used for both: reading and saving audio.</para>
		/// </remarks>
		public int SoundChannels
		{
			get => ((IPdfDict)this).GetInt(PdfName.Std.C, 1);

			set
			{
				if (SoundChannels == value)
				{
					return;
				}

				// Passing 1 as the default means assigning 1 is handled as the default value for
				// the C entry.
				this.SetInt(PdfName.Std.C, value, 1);
			}
		}

		/// <summary>
		/// Gets or sets the number of bits per sample.
		/// </summary>
		/// <remarks>
		/// <para>Valid values are 8, 16.</para>
		/// <para>The default value is 8.</para>
		/// <para>This property is used for both: reading and saving audio.</para>
		/// </remarks>
		public int BitsPerSample
		{
			get => ((IPdfDict)this).GetInt(PdfName.Std.B, BitsPerSampleDef);

			set
			{
				if (BitsPerSample == value)
				{
					return;
				}

				// Assigning the default of 8 is handled the same way as for channel count.
				this.SetInt(PdfName.Std.B, value, BitsPerSampleDef);
			}
		}

		static readonly PdfName EncodingFormatDef = PdfName.Std.Raw;

		/// <summary>
		/// Gets or sets the encoding format. 
		/// </summary>
		/// <remarks>
		/// <para>Valid values see: <see cref="SoundEncodingFormat"/>.</para>
		/// <para>The default value is <see cref="SoundEncodingFormat.Raw"/>.</para>
		/// <para>This property is used for both: reading and saving audio.</para>
		/// </remarks>
		public IPdfName EncodingFormat
		{
			get => ((IPdfDict)this).Get<IPdfName>(PdfName.Std.E, EncodingFormatDef);

			set
			{
				// Compares by name so that two distinct name objects with the same text count as
				// equal; null on both sides also counts as equal.
				if (EncodingFormat?.Name == value?.Name)
				{
					return;
				}

				((IPdfDict)this).Set(PdfName.Std.E, value, (IPdfName)EncodingFormatDef);
			}
		}

		/// <summary>
		/// Opens the audio data stream.
		/// </summary>
		/// <returns>The audio data stream.</returns>
		public Stream GetAudioDataStream()
		{
			return GetPdfStream();
		}

		/// <summary>
		/// Replaces contents of the stored audio data.
		/// </summary>
		/// <param name="stream">A stream containing the audio data.</param>
		/// <remarks>
		/// The stream can be deleted when: <br/>
		/// First time the stream is read, or <br/>
		/// The document is saved, or <br/>
		/// The object is removed from a document. <br/>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">The stream is write-only.</exception>
		public void SetAudioDataStream(Stream stream)
		{
			SetStream2(stream);
		}

		/// <summary>
		/// Creates a PDF sound object from a file and sets the audio format properties.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <param name="audioFormat">The audio format.</param>
		/// <returns>The PDF sound object.</returns>
		/// <remarks>
		/// <para>
		/// Supported audio formats: <br/>
		/// AIFF (Audio Interchange File Format), <br/>
		/// Microsoft WAV (Resource Interchange File Format).<br/>
		/// The audio data remains external to the generated PDF document until it is saved by 
		/// <see cref="EldeRaDocument.Save(System.String)"/> or <see cref="EldeRaDocument.Save(System.String,GrapeCity.Documents.Pdf.SaveOptions)"/>.
		/// </para>
		/// <para>
		/// If <paramref name="audioFormat"/> is <see cref="AudioFormat.Auto"/>, the audio
		/// format is determined using the file's name extension or contents.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="fileName"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Unsupported audio file extension.</exception>
		/// <exception cref="FormatException">Unsupported audio file format or data.</exception>
		/// <exception cref="NotSupportedException">Audio data exceed the file length specified in the header.</exception>
		/// <exception cref="IOException">Input/output errors.</exception>
		/// <exception cref="EndOfStreamException">The end of the file is reached.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Negative length of the audio data in the file.</exception>
		public static SoundObject FromFile(string fileName, AudioFormat audioFormat = AudioFormat.Auto)
		{
			AudioFormatInfo info = Check(fileName, ref audioFormat);

			// The file is reopened by name when the data is read, so it must still exist and match
			// its header until the document is saved.
			return FromInfo(info, audioFormat, new FileStreamSource(fileName));
		}

		/// <summary>
		/// Creates a PDF sound object from a stream and sets the audio format properties.
		/// </summary>
		/// <param name="stream">The source stream.</param>
		/// <param name="audioFormat">The audio format.</param>
		/// <returns>The PDF sound object.</returns>
		/// <remarks>
		/// Supported audio formats: <br/>
		/// AIFF (Audio Interchange File Format), <br/>
		/// Microsoft WAV (Resource Interchange File Format).<br/>
		/// The audio data remains external to the generated PDF document until it is saved by 
		/// <see cref="EldeRaDocument.Save(System.String)"/> or <see cref="EldeRaDocument.Save(System.String,GrapeCity.Documents.Pdf.SaveOptions)"/>.
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="stream"/> is a write-only stream.</exception>
		/// <exception cref="ObjectDisposedException"><paramref name="stream"/> has been already disposed.</exception>
		/// <exception cref="FormatException">Unsupported audio file format or data.</exception>
		/// <exception cref="NotSupportedException">Audio data exceed the file length specified in the header.</exception>
		/// <exception cref="EndOfStreamException">The end of the file is reached.</exception>
		/// <exception cref="IOException">Input/output errors.</exception>
		public static SoundObject FromStream(Stream stream, AudioFormat audioFormat = AudioFormat.Auto)
		{
			AudioFormatInfo info = Check(stream, ref audioFormat);

			// The caller's stream is kept and read again later, so it must stay open and seekable
			// until the document is saved.
			return FromInfo(info, audioFormat, new SeekableStreamSource(stream));
		}

		/// <summary>
		/// Holds the header info captured when the object was created; each OpenStream call wraps a
		/// freshly opened source stream with it.
		/// </summary>
		private abstract class AudioSourceBase : IStreamProvider
		{
			protected AudioFormatInfo Format;
			protected IStreamProvider Source;

			public AudioSourceBase(AudioFormatInfo info, IStreamProvider source)
			{
				this.Format = info;
				this.Source = source;
			}

			public abstract Stream OpenStream();
		}

		private class WavAudioSource : AudioSourceBase
		{
			public WavAudioSource(AudioFormatInfo info, IStreamProvider source)
				: base(info, source)
			{
			}

			/// <summary>
			/// Returns null when the underlying provider has no stream, so the caller sees no data
			/// rather than an empty WAV wrapper.
			/// </summary>
			public override Stream OpenStream()
			{
				Stream src = Source.OpenStream();
				if (src == null)
					return null;
				return new WaveStream(src, Format, true);
			}
		}

		private class AiffAudioSource : AudioSourceBase
		{
			public AiffAudioSource(AudioFormatInfo info, IStreamProvider source)
				: base(info, source)
			{
			}

			/// <summary>
			/// Same contract as the WAV source: a null underlying stream propagates as null.
			/// </summary>
			public override Stream OpenStream()
			{
				Stream src = Source.OpenStream();
				if (src == null)
					return null;
				return new AiffStream(src, Format, true);
			}
		}
	}
}
