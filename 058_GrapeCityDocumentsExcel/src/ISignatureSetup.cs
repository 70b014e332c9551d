using System;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a signature setup.
/// </summary>
public interface ISignatureSetup
{
    /// <summary>
    /// Gets whether comments are allowed.
    /// </summary>
    bool AllowComments { get; set; }

    /// <summary>
    /// Returns the ID of this signature setup.
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Gets whether the signing date is shown.
    /// </summary>
    bool ShowSignDate { get; set; }

    /// <summary>
    /// Gets the signing instructions.
    /// </summary>
    string SigningInstructions { get; set; }

    /// <summary>
    /// Gets the name of the suggested signer.
    /// </summary>
    string SuggestedSigner { get; set; }

    /// <summary>
    /// Gets email address of the suggested signer.
    /// </summary>
    string SuggestedSignerEmail { get; set; }

    /// <summary>
    /// Gets the suggested signer's title.
    /// </summary>
    string SuggestedSignerLine2 { get; set; }
}
