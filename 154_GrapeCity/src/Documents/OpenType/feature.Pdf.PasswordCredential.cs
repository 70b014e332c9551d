/*
 * Holds a password either as text or as raw bytes, never both: each private constructor sets one
 * field and leaves the other null. The public factories return null for null or empty input, so
 * any instance holds a non-empty value in exactly one field.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using SC = System.Runtime.CompilerServices.SkipLocalsInitAttribute;
// ReSharper disable ConvertIfStatementToConversionExpressionWhenPossible
#pragma warning disable CA1068, CA2201, CA5359, CA1065, CA1045, CA2000, CA1806, CA1001
#pragma warning disable CA1305, CA1716, CA1862, CA1304, CA2225, CA1721, CA1725, CA1307
#pragma warning disable IDE0060, IDE0034, CS1591, CA1303, CA5361, CA1811, IDE0051
#pragma warning disable CA1002, CA1851, IDE0044, CA5394, CA1724, CA1812, CA1708, CA1822, IDE0053
namespace GrapeCity.Documents.OpenType
{
		internal class PasswordCredential
		{
			/// <summary>
			/// Null when the credential was built from bytes.
			/// </summary>
			public
			readonly string Text;
			/// <summary>
			/// Null when the credential was built from text.
			/// </summary>
			public
			readonly byte[] Bytes;

			private
			PasswordCredential(string text)
			{
				Text = text;
			}

			private
			PasswordCredential(byte[] bytes)
			{
				Bytes = bytes;
			}

			public static
			PasswordCredential?
			FromText(string text)
			{
				if(string.IsNullOrEmpty(text))
				{
					return null;
				}

				return new PasswordCredential(text);
			}

			public static
			PasswordCredential?
			FromBytes(byte[]? bytes)
			{
				if(bytes == null || bytes.Length == 0)
				{
					return null;
				}

				return new PasswordCredential(bytes);
			}

			// The names the security handlers and options use.
			public string String => Text;
			/// <summary>
			/// Like String, this returns Text, so it is null for a credential built from bytes.
			/// </summary>
			public string StringValue => Text;
			/// <summary>
			/// These aliases forward to FromText and FromBytes and keep their rule of returning
			/// null for empty input.
			/// </summary>
			public static PasswordCredential? FromString(string text) => FromText(text);
			public static PasswordCredential? Create(string text) => FromText(text);
			public static PasswordCredential? Create(byte[]? bytes) => FromBytes(bytes);
		}
}
