using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Infragistics.Documents.Core
{
	/// <summary>Argument checks and helpers shared by the document libraries.</summary>
	internal static class Utilities
	{
		/// <summary>Returns the library's text for a resource key; the key itself where none is held.</summary>
		internal static string GetString(string name, params object[] args)
		{
			return Infragistics.Documents.Excel.Utilities.GetString(name, args);
		}

		/// <summary>Reports a state the code should never reach, in debug builds.</summary>
		internal static void DebugFail(string message)
		{
			System.Diagnostics.Debug.Fail(message);
		}

		internal static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (T item in items)
				action(item);
		}

		/// <summary>The text with each line break written as the escape given (an XML attribute keeps "_x000a_"); null stays null.</summary>
		internal static string EscapeNewLine(this string value, string escape)
		{
			return value == null ? null : value.Replace("\r\n", escape).Replace("\n", escape);
		}

		internal static void VerifyNotNull(object value, string paramName)
		{
			if (value == null)
				throw new ArgumentNullException(paramName);
		}

		/// <summary>Refuses a value outside min..max, both inclusive.</summary>
		internal static void VerifyValueInRange<T>(T value, string paramName, T min, T max) where T : IComparable<T>
		{
			if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
				throw new ArgumentOutOfRangeException(paramName, value, GetString("LE_ArgumentOutOfRangeException_ValueOutOfRange", min, max));
		}

		/// <summary>Sorts the list in place, keeping the order of items that compare equal.</summary>
		internal static void SortMergeGeneric<T>(List<T> list, IComparer<T> comparer)
		{
			if (list.Count < 2)
				return;

			T[] items = list.ToArray();
			T[] buffer = new T[items.Length];
			MergeSort(items, buffer, 0, items.Length, comparer);
			for (int i = 0; i < items.Length; i++)
				list[i] = items[i];
		}

		private static void MergeSort<T>(T[] items, T[] buffer, int start, int end, IComparer<T> comparer)
		{
			if (end - start < 2)
				return;

			int middle = (start + end) / 2;
			MergeSort(items, buffer, start, middle, comparer);
			MergeSort(items, buffer, middle, end, comparer);

			int left = start, right = middle, target = start;
			while (left < middle && right < end)
				buffer[target++] = comparer.Compare(items[right], items[left]) < 0 ? items[right++] : items[left++];
			while (left < middle)
				buffer[target++] = items[left++];
			while (right < end)
				buffer[target++] = items[right++];

			Array.Copy(buffer, start, items, start, end - start);
		}

		/// <summary>Reads the rest of the stream into an array.</summary>
		internal static byte[] StreamToArray(Stream stream)
		{
			if (stream == null)
				return null;

			MemoryStream memoryStream = stream as MemoryStream;
			if (memoryStream != null && stream.Position == 0)
				return memoryStream.ToArray();

			using (MemoryStream buffer = new MemoryStream())
			{
				stream.CopyTo(buffer);
				return buffer.ToArray();
			}
		}
	}

	/// <summary>String comparisons as the libraries make them.</summary>
	internal static class StringUtilities
	{
		internal const StringComparison StringComparisonInvariantCultureIgnoreCase = StringComparison.InvariantCultureIgnoreCase;

		/// <summary>
		/// True where Windows' national language support (NLS) does the text work, that is on
		/// Windows; elsewhere the framework's own culture data does it.
		/// </summary>
		internal static bool IsNls
		{
			get
			{
				PlatformID platform = Environment.OSVersion.Platform;
				return platform == PlatformID.Win32NT || platform == PlatformID.Win32Windows;
			}
		}

		internal static int StringCompare(string x, string y, CultureInfo culture, CompareOptions options)
		{
			return string.Compare(x, y, culture ?? CultureInfo.CurrentCulture, options);
		}
	}

	/// <summary>Bytes of a part the library keeps as they were read, to write them back unchanged.</summary>
	internal sealed class BinaryData
	{
		internal BinaryData(byte[] buffer)
		{
			this.Buffer = buffer;
		}

		internal byte[] Buffer { get; private set; }
	}
}

namespace Infragistics.Imaging
{
	/// <summary>An image file format, named by the GUID that System.Drawing gives it.</summary>
	public sealed class ImageFormat
	{
		public static readonly ImageFormat Bmp = new ImageFormat("Bmp", new Guid("b96b3cab-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat Dib = new ImageFormat("Dib", Guid.Empty);
		public static readonly ImageFormat Emf = new ImageFormat("Emf", new Guid("b96b3cac-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat Gif = new ImageFormat("Gif", new Guid("b96b3cb0-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat Jpeg = new ImageFormat("Jpeg", new Guid("b96b3cae-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat MemoryBmp = new ImageFormat("MemoryBmp", new Guid("b96b3caa-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat Png = new ImageFormat("Png", new Guid("b96b3caf-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat Tiff = new ImageFormat("Tiff", new Guid("b96b3cb1-0728-11d3-9d7b-0000f81ef32e"));
		public static readonly ImageFormat Wmf = new ImageFormat("Wmf", new Guid("b96b3cad-0728-11d3-9d7b-0000f81ef32e"));

		public static readonly Guid BmpGuid = Bmp.Guid;
		public static readonly Guid DibGuid = Dib.Guid;
		public static readonly Guid EmfGuid = Emf.Guid;
		public static readonly Guid GifGuid = Gif.Guid;
		public static readonly Guid JpegGuid = Jpeg.Guid;
		public static readonly Guid PngGuid = Png.Guid;
		public static readonly Guid TiffGuid = Tiff.Guid;
		public static readonly Guid WmfGuid = Wmf.Guid;

		private readonly string _name;

		private ImageFormat(string name, Guid guid)
		{
			_name = name;
			this.Guid = guid;
		}

		public Guid Guid { get; private set; }

		public override string ToString()
		{
			return _name;
		}
	}
}
