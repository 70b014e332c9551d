/*
 * Provides two ways to get an OutputIntentCollection. FromObject wraps a given PDF object through
 * the generic CreateCollection, turning each IPdfDict item into an OutputIntent with
 * OutputIntent.Wrap. FromNamed looks up the entry under a key of a parent dictionary and hands it
 * to FromObject, passing the create flag along to these helpers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using SC = System.Runtime.CompilerServices.SkipLocalsInitAttribute;
// ReSharper disable ConvertIfStatementToConversionExpressionWhenPossible
#pragma warning disable CA1068, CA2201, CA5359, CA1065, CA1045, CA2000, CA1806, CA1001
#pragma warning disable CA1305, CA1716, CA1862, CA1304, CA2225, CA1721, CA1725, CA1307
#pragma warning disable IDE0060, IDE0034, CS1591, CA1303, CA5361, CA1811, IDE0051
#pragma warning disable CA1002, CA1851, IDE0044, CA5394, CA1724, CA1812, CA1708, CA1822, IDE0053
namespace GrapeCity.Documents.OpenType
{
	internal class OutputIntentCollection:PdfCollection<OutputIntent>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static
		OutputIntentCollection
		FromObject(EldeRaDocument document, IPdfObject obj, bool create)
		{
			return
				PdfCollection<OutputIntent
				>.
				CreateCollection<OutputIntentCollection
				, OutputIntent
				, IPdfDict>(document, obj, create, false
				, OutputIntent.Wrap
				);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static
		OutputIntentCollection
		FromNamed(EldeRaDocument document, IPdfDict dict, PdfName key, bool create)
		{
			// FromObject is given as the factory, so a collection reached by key is built the same
			// way as one built from an object.
			return PdfCollection<OutputIntent>.GetOrCreateCollection<OutputIntentCollection>(document, dict, key, create
				, OutputIntentCollection.FromObject
				);
		}

			private protected override
			PdfCollection<OutputIntent>
			CreateEmpty(MergeDocumentsData data)
			{
				// Merging into a new empty collection is not supported for this type, and any call
				// throws InvalidOperationException.
				throw new InvalidOperationException();
			}
	}
}
