using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
/// <summary>
/// Represents an output intent of the document.
/// </summary>
[EditorBrowsable]
public class OutputIntent : PdfDictWrapper
{
	public static string GTS_PDFX = "GTS_PDFX";
	public static string GTS_PDFA1 = "GTS_PDFA1";
	public static string ISO_PDFE1 = "ISO_PDFE1";

	private static byte[] srgbProfile;

	static OutputIntent()
	{
		// Loads the embedded sRGB profile once per process and shares it with every intent
		// CreateSrgb builds.
		using (Stream stream = BitFlags.GetResourceStream(BitFlags.GetAssembly(typeof(EldeRaDocument)), "sRGB.icm"))
		{
			srgbProfile = new byte[stream.Length];
			// A single Read call assumes the resource stream returns all of its bytes at once.
			stream.Read(srgbProfile, 0, srgbProfile.Length);
		}
	}

	private OutputIntent(IPdfDict dict)
		: base(dict)
	{
	}

	public OutputIntent()
		: this(new PdfDict())
	{
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.Type, PdfName.Std.OutputIntent);
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.S, PdfName.Std.GTS_PDFA1);
	}

	internal static OutputIntent Wrap(EldeRaDocument doc, IPdfDict dict)
	{
		return new OutputIntent(dict);
	}

	private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
	{
		// Output intents are never cloned through the merge path, and any attempt to do so throws.
		throw new InvalidOperationException();
	}

	internal static OutputIntent CreateSrgb()
	{
		var intent = new OutputIntent();
		IPdfDictExt.Set((IPdfDict)intent, PdfName.Std.S, PdfName.Std.GTS_PDFA1);
		IPdfDictExt.Set((IPdfDict)intent, PdfName.Std.OutputConditionIdentifier, PdfString.sRGB);
		// The 3 passed with the profile matches an RGB profile's three components.
		IPdfDictExt.Set((IPdfDict)intent, PdfName.Std.DestOutputProfile, new ICCProfile(srgbProfile, 3));
		return intent;
	}

	/// <summary>
	/// Gets or sets the output intent subtype.
	/// </summary>
	public string Subtype
	{
		get => IPdfDictExt.GetName(m_PdfObject, PdfName.Std.S, null);
		set
		{
			if (Subtype == value)
				return;
			IPdfDictExt.SetName(m_PdfObject, PdfName.Std.S, value, null);
		}
	}

	/// <summary>
	/// Gets or sets the output condition.
	/// </summary>
	public string OutputCondition
	{
		get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.OutputCondition, null);
		set
		{
			if (OutputCondition == value)
				return;
			// The NotEmpty setter is used here and for the other string keys that follow, unlike
			// Subtype, which goes through SetName.
			IPdfDictExt.SetStringNotEmpty(m_PdfObject, PdfName.Std.OutputCondition, value);
		}
	}

	/// <summary>
	/// Gets or sets the output condition identifier.
	/// </summary>
	public string OutputConditionIdentifier
	{
		get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.OutputConditionIdentifier, null);
		set
		{
			if (OutputConditionIdentifier == value)
				return;
			IPdfDictExt.SetStringNotEmpty(m_PdfObject, PdfName.Std.OutputConditionIdentifier, value);
		}
	}

	/// <summary>
	/// Gets or sets the registry name.
	/// </summary>
	public string RegistryName
	{
		get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.RegistryName, null);
		set
		{
			if (RegistryName == value)
				return;
			IPdfDictExt.SetStringNotEmpty(m_PdfObject, PdfName.Std.RegistryName, value);
		}
	}

	/// <summary>
	/// Gets or sets additional information about the output condition.
	/// </summary>
	public string Info
	{
		get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.Info, null);
		set
		{
			if (Info == value)
				return;
			IPdfDictExt.SetStringNotEmpty(m_PdfObject, PdfName.Std.Info, value);
		}
	}

	/// <summary>
	/// Gets or sets the ICC profile of the output device.
	/// </summary>
	public ICCProfile DestOutputProfile
	{
		get => PdfResolveHelpers.GetDictWrapperInline<ICCProfile, PdfStreamObjectBase>(m_PdfObject, PdfName.Std.DestOutputProfile, null, ICCProfile.FromStreamObject);
		set => IPdfDictExt.Set(m_PdfObject, PdfName.Std.DestOutputProfile, value);
	}

	/// <summary>
	/// Creates a new output intent with the specified properties and ICC profile.
	/// </summary>
	public static OutputIntent Create(string outputConditionIdentifier, string outputCondition, string registryName, string info, Stream iccMetadata)
	{
		if (iccMetadata == null)
			throw new ArgumentNullException(nameof(iccMetadata));

		var profile = ICCProfile.Create(iccMetadata);
		// A stream that cannot be parsed as an ICC profile is rejected before any intent is built.
		if (profile == null)
			throw new ArgumentException(Strings.InvalidICCProfile);

		return new OutputIntent
		{
			OutputConditionIdentifier = outputConditionIdentifier,
			OutputCondition = outputCondition,
			RegistryName = registryName,
			Info = info,
			DestOutputProfile = profile
		};
	}
}
}
