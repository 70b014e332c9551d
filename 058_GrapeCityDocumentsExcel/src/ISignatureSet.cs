using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a signature set.
/// </summary>
public interface ISignatureSet : IReadOnlyList<ISignature>
{
    /// <summary>
    /// Returns whether this signature set allows adding a signature line.
    /// </summary>
    bool CanAddSignatureLine { get; }

    /// <summary>
    /// Returns the parent workbook.
    /// </summary>
    IWorkbook Parent { get; }

    /// <summary>
    /// Adds a non-visible signature.
    /// </summary>
    /// <returns>The signature.</returns>
    ISignature AddNonVisibleSignature();

    /// <summary>
    /// Adds a visible signature.
    /// </summary>
    /// <param name="worksheet">The worksheet where the signature line will be added.</param>
    /// <param name="left">The left position of the signture line.</param>
    /// <param name="top">The top position of the signture line.</param>
    /// <param name="width">The width of the signture line.</param>
    /// <param name="height">The height of the signture line.</param>
    ISignature AddSignatureLine(IWorksheet worksheet, double left, double top, double width = 192, double height = 100.5);

    /// <summary>
    /// Skip certificate validation when exporting.
    /// </summary>
    bool SkipCertificateValidationOnExporting { get; set; }
}
