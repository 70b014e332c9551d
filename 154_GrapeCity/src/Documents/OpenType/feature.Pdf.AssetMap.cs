/*
 * Exposes a PDF dictionary as a keyed collection from PdfString keys to FileSpecification values.
 * It is built through the generic IndexOperator loaders, with FileSpecification.Wrap turning each
 * stored IPdfObject into a value. FromDict starts from a dictionary the caller already has,
 * FromNamedEntry starts from an entry of a parent dictionary, and a merge starts from a fresh,
 * empty instance.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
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
	internal class AssetMap : IdentMatrixOperator<FileSpecification>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static
		AssetMap FromDict(EldeRaDocument document, IPdfDict dict)
		{
			return
				IndexOperator<PdfString
				, FileSpecification
				>.
				LoadNode<AssetMap
				, PdfString
				, FileSpecification
				, IPdfObject
				>(document, dict
				, FileSpecification.Wrap
				);
		}

		/// <summary>
		/// Unlike FromDict, this takes the parent dictionary and the key of its entry, so the
		/// helper finds the node under that entry instead of being handed it.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static
		AssetMap FromNamedEntry(EldeRaDocument document, IPdfDict dict, PdfName key)
		{
			return
				IndexOperator<PdfString
				, FileSpecification
				>.
				GetOrLoadNode<AssetMap
				, PdfString
				, FileSpecification
				, IPdfObject
				>(document, dict, key
				, FileSpecification.Wrap
				);
		}

		private protected override
		IndexOperator<PdfString
		, FileSpecification
		>
		CreateForMerge(MergeDocumentsData data)
		{
			// A merge gets a new empty map with no dictionary contents loaded.
			return new AssetMap();
		}
	}
}
