/*
 * String constants for the product's namespace, description and branding. Being const, each value
 * is copied into every use site at compile time, so changing one takes effect only where the using
 * code is recompiled.
 */
using System.ComponentModel;

[Browsable(false)]
[EditorBrowsable(EditorBrowsableState.Never)]
internal static class InputProductInfo
{
    public const string RootNamespace = "C1.Win.Input";
    public const string ProductDescription = "Input for .NET";
}

internal static class ProductBranding
{
    public const string CompanyName = "SOLDENIX inc.";
    public const string ProductTitle = "VelteNor Studio for WinForms";
    public const string CopyrightNotice = "©\uFE0F SOLDENIX inc. All rights reserved.";
}

/// <summary>
/// Holds the same three values as ProductBranding, but as separate constants, so editing one class
/// does not change the other.
/// </summary>
internal static class AssemblyBranding
{
    public const string CompanyName = "SOLDENIX inc.";
    public const string ProductTitle = "VelteNor Studio for WinForms";
    public const string CopyrightNotice = "©\uFE0F SOLDENIX inc. All rights reserved.";
}
