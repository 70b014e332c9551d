/*
 * Reads the XML digital-signature parts of a workbook package and puts their data into the
 * workbook's signature collection. EnumerateSignatureParts selects the entries. LoadSignatures
 * parses each entry into a SignatureInfo through a chain of nested readers, then queues a
 * SignatureBinding whose Attach later calls AddSignature to link it to a matching picture shape.
 * VerifySignatures separately records whether the package reports a valid signature for each part,
 * using the same "/"+name key. Each nested reader notes the depth of its start element, reads
 * until the depth falls back to that level, and passes recognised child elements down to the next
 * reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
internal static class XmlSignatureReader
{
    /// <summary>
    /// Records a validity flag for each signature part, keyed by "/"+entry name, in
    /// SignaturenvoZoity. The caller's stream position is saved and restored in the finally block,
    /// so the caller can keep using the stream whether verification succeeds or throws.
    /// </summary>
    public static void VerifySignatures(IPackageArchive archive, System.IO.Stream stream, WorkbookDocument document)
	{
		long position = stream.Position;
		GrapeCity.Documents.Excel.Cryptography.SignatureCollection signatures = document.Signatures;
		GrapeCity.Documents.Excel.Cryptography.SignatureWriter.SignaturePackage package = null;
		try
		{
			// The package is opened lazily. If the archive has no signature parts, the stream is
			// never rewound or opened as a package.
			foreach (IPackageEntry item in EnumerateSignatureParts(archive))
			{
				string text = "/" + item.Name;
				if (package == null)
				{
					// OpenSignaturePackage reads the whole package, so the stream is rewound
					// first. This runs only once, for the first part; later parts reuse the same
					// package.
					stream.Position = 0L;
					package = GrapeCity.Documents.Excel.Cryptography.SignatureWriter.OpenSignaturePackage(stream);
				}
				bool value = package.HasValidSignature(text);
				signatures.SignaturenvoZoity.Add(text, value);
			}
		}
		finally
		{
			if (package != null)
			{
				package.Dispose();
			}
			// Restored even after an exception, so whoever is reading the stream resumes at the
			// position it had on entry.
			stream.Position = position;
		}
	}

	/// <summary>
	/// Each part is parsed at once, but attaching the result to the workbook is deferred through
	/// PendingActions. FindSignatureLineShape then searches the sheets and shapes as they exist
	/// when the action runs, not as they are now.
	/// </summary>
	public static void LoadSignatures(IPackageArchive archive, WorkbookDocument document)
	{
		// One context is shared by every binding created in this call. All the bindings therefore
		// point at the same workbook.
		SignatureContext context = new SignatureContext();
		context.Workbook = document;
		foreach (IPackageEntry item in EnumerateSignatureParts(archive))
		{
			SignatureBinding binding = new SignatureBinding();
			binding.Context = context;
			binding.Info = new GrapeCity.Documents.Excel.Cryptography.SignatureInfo();
			// The entry stream is disposed after parsing. The SignatureInfo keeps only the decoded
			// values, not the stream.
			using (Stream stream = item.OpenStream())
			{
				XmlReader reader = XmlReader.Create(stream);
				ReadSignature(reader, binding.Info);
			}
			// The leading "/" gives the same key form that VerifySignatures uses for
			// SignaturenvoZoity, so the two can be matched.
			string signatureId = "/" + item.Name;
			binding.Info.SignatureId = signatureId;
			// A delegate to Attach is added, not the result of calling it. AddSignature runs only
			// when the workbook invokes its pending actions.
			binding.Context.Workbook.PendingActions.Add(binding.Attach);
		}
	}

	/// <summary>
	/// Links a parsed signature to its signature-line picture when SetupIdentifier is a GUID in the
	/// "B" format: 32 hex digits in hyphenated groups, wrapped in braces. An empty identifier, one
	/// in another format, or one with no matching picture still adds a SignatureShape, but with a
	/// null shape.
	/// </summary>
	private static void AddSignature(WorkbookDocument document, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		string setupIdentifier = info.SetupIdentifier;
		GrapeCity.Documents.Excel.Drawing.PictureShape2 shape = null;
		if (!string.IsNullOrEmpty(setupIdentifier) && Guid.TryParseExact(setupIdentifier, "B", out var result))
		{
			shape = FindSignatureLineShape(document, result);
			if (shape != null)
			{
				// On a match, the picture is marked Added and SetupIdentifier is cleared on the
				// SignatureInfo. The GUID parsed in ReadSignatureInfoV1 stays in SignatureGuid.
				shape.LifecycleState = GrapeCity.Documents.Excel.Drawing.PictureShape2.SignaturesCollectionSynchronizationState.Added;
				info.SetupIdentifier = null;
			}
		}
		GrapeCity.Documents.Excel.Cryptography.SignatureCollection signatures = document.Signatures;
		GrapeCity.Documents.Excel.Cryptography.SignatureShape signatureShape = new GrapeCity.Documents.Excel.Cryptography.SignatureShape(signatures, shape);
		signatureShape.Signature = info;
		signatures.Add(signatureShape);
	}

	/// <summary>
	/// Lazy iterator: the archive's entries are walked only as the caller enumerates. Both
	/// VerifySignatures and LoadSignatures therefore read the archive again.
	/// </summary>
	public static IEnumerable<IPackageEntry> EnumerateSignatureParts(IPackageArchive archive)
	{
		
			foreach (IPackageEntry item in archive.GetEntries())
			{
				string name = item.Name;
				// The prefix test is ordinal and case-sensitive, while the ".xml" suffix test
				// ignores case. For example, a name ending in ".XML" under "_xmlsignatures"
				// matches, but one ending in ".rels" does not.
				if (name.StartsWith("_xmlsignatures", StringComparison.Ordinal) && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
				{
					yield return item;
				}
			}
	}

	/// <summary>
	/// Returns the first picture, in sheet order and then shape order, whose ClientData carries the
	/// given GUID. Pictures without ClientData are skipped, and null is returned when none match.
	/// </summary>
	private static GrapeCity.Documents.Excel.Drawing.PictureShape2 FindSignatureLineShape(WorkbookDocument document, Guid guid)
	{
		foreach (Worksheet3 item in document.Sheets)
		{
			foreach (GrapeCity.Documents.Excel.Drawing.ShapeBase shape in item.Shapes)
			{
				GrapeCity.Documents.Excel.Drawing.PictureShape2 picture;
				if ((object)shape is GrapeCity.Documents.Excel.Drawing.PictureShape2 && (picture = (shape as GrapeCity.Documents.Excel.Drawing.PictureShape2)).ClientData != null && picture.ClientData.ShapeGuid == guid)
				{
					return picture;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Entry point for one signature part. At the start the reader sits before the document, so
	/// depth is taken at the outermost level. Only Object and KeyInfo elements are handed on; all
	/// other elements are read past.
	/// </summary>
	private static void ReadSignature(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		bool flag = false;
		while (xmlReader.Read())
		{
			// The exit is armed only after an Object or KeyInfo has been handled. Nodes at the top
			// level before that, such as an XML declaration, therefore do not end the loop early.
			if (flag && xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "Object")
				{
					flag = true;
					ReadObject(xmlReader, info);
				}
				else if (xmlReader.LocalName == "KeyInfo")
				{
					flag = true;
					ReadKeyInfo(xmlReader, info);
				}
			}
		}
	}

	/// <summary>
	/// Each sub-reader stops on the first node at or above its start depth, normally the element's
	/// own end tag. The caller's next Read then moves past it.
	/// </summary>
	private static void ReadKeyInfo(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "X509Data")
			{
				ReadX509Data(xmlReader, info);
			}
		}
	}

	private static void ReadX509Data(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "X509Certificate")
			{
				// The certificate is Base64 text inside the element. If there are several
				// X509Certificate elements, each one replaces the previous, so the last one is
				// kept.
				byte[] rawData = Convert.FromBase64String(xmlReader.ReadString());
				info.Certificate = new X509Certificate2(rawData);
			}
		}
	}

	/// <summary>
	/// Two shapes of Object are handled. Without attributes, its children are searched for
	/// QualifyingProperties. With attributes, the Id value chooses which reader runs, and an Object
	/// with attributes but no matching Id contributes nothing.
	/// </summary>
	private static void ReadObject(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		if (!xmlReader.HasAttributes)
		{
			int depth = xmlReader.Depth;
			// This loop checks depth in its own condition, so it ends on the Object's closing node
			// without needing a separate break.
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "QualifyingProperties")
				{
					ReadQualifyingProperties(xmlReader, info);
				}
			}
			return;
		}
		while (xmlReader.MoveToNextAttribute())
		{
			if (!(xmlReader.Name == "Id"))
			{
				continue;
			}
			switch (xmlReader.Value)
			{
			case "idOfficeObject":
				ReadOfficeObject(xmlReader, info);
				break;
			case "idValidSigLnImg":
				// MoveToElement puts the reader back on the element from the Id attribute, so that
				// ReadString reads the element's Base64 text rather than working on the attribute
				// node.
				xmlReader.MoveToElement();
				info.ValidLineImage = Convert.FromBase64String(xmlReader.ReadString());
				break;
			case "idInvalidSigLnImg":
				xmlReader.MoveToElement();
				info.InvalidLineImage = Convert.FromBase64String(xmlReader.ReadString());
				break;
			}
		}
	}

	private static void ReadQualifyingProperties(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "SignedProperties")
			{
				ReadSignedProperties(xmlReader, info);
			}
		}
	}

	private static void ReadSignedProperties(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "SignedSignatureProperties")
				{
					ReadSignedSignatureProperties(xmlReader, info);
				}
				else if (xmlReader.LocalName == "SignedDataObjectProperties")
				{
					ReadSignedDataObjectProperties(xmlReader, info);
				}
			}
		}
	}

	/// <summary>
	/// Only CommitmentTypeIndication children are read; other data-object properties are read past.
	/// </summary>
	private static void ReadSignedDataObjectProperties(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "CommitmentTypeIndication")
			{
				ReadCommitmentTypeIndication(xmlReader, info);
			}
		}
	}

	private static void ReadCommitmentTypeIndication(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "CommitmentTypeId")
				{
					ReadCommitmentTypeId(xmlReader, info);
				}
				else if (!(xmlReader.LocalName == "AllSignedDataObjects") && xmlReader.LocalName == "CommitmentTypeQualifiers")
				{
					ReadCommitmentTypeQualifiers(xmlReader, info);
				}
			}
		}
	}

	private static void ReadCommitmentTypeQualifiers(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "CommitmentTypeQualifier")
			{
				// If there are several qualifiers, each one overwrites the last, so only the final
				// CommitmentTypeQualifier is kept.
				info.CommitmentTypeQualifier = xmlReader.ReadString();
			}
		}
	}

	private static void ReadCommitmentTypeId(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "Identifier")
				{
					info.ProviderNote = xmlReader.ReadString();
				}
				else if (xmlReader.LocalName == "Description")
				{
					info.CommitmentTypeDescription = xmlReader.ReadString();
				}
			}
		}
	}

	private static void ReadSignedSignatureProperties(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (xmlReader.LocalName == "SigningTime")
			{
				string text = xmlReader.ReadString();
				// The last character of the value is dropped before parsing. An empty value makes
				// Substring throw, because Length - 1 is -1.
				string dateTimeString = text.Substring(0, text.Length - 1);
				// DateTime.Parse gives an Unspecified kind for text without a zone marker, and
				// ToLocalTime treats an Unspecified value as UTC. The stored time is therefore the
				// parsed value converted from UTC to local time.
				info.SigningTime = DateTime.Parse(dateTimeString).ToLocalTime();
			}
			else if (xmlReader.LocalName == "SigningCertificate")
			{
				ReadSigningCertificate(xmlReader, info);
			}
			else if (xmlReader.LocalName == "SignaturePolicyIdentifier")
			{
				SkipSignaturePolicyIdentifier(xmlReader, info);
			}
			else if (xmlReader.LocalName == "SignatureProductionPlace")
			{
				ReadSignatureProductionPlace(xmlReader, info);
			}
			else if (xmlReader.LocalName == "SignerRole")
			{
				ReadSignerRole(xmlReader, info);
			}
		}
	}

	private static void ReadSignerRole(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "ClaimedRoles")
			{
				ReadClaimedRoles(xmlReader, info);
			}
		}
	}

	private static void ReadClaimedRoles(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "ClaimedRole")
			{
				// Only the last ClaimedRole in the list is kept.
				info.SignerRole = xmlReader.ReadString();
			}
		}
	}

	private static void ReadSignatureProductionPlace(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "City")
				{
					info.City = xmlReader.ReadString();
				}
				else if (xmlReader.LocalName == "StateOrProvince")
				{
					info.StateOrProvince = xmlReader.ReadString();
				}
				else if (xmlReader.LocalName == "PostalCode")
				{
					info.PostalCode = xmlReader.ReadString();
				}
				else if (xmlReader.LocalName == "CountryName")
				{
					info.CountryName = xmlReader.ReadString();
				}
			}
		}
	}

	/// <summary>
	/// Consumes the whole SignaturePolicyIdentifier subtree without storing anything. This keeps
	/// its descendants from being seen by the SignedSignatureProperties loop; the info argument is
	/// not used.
	/// </summary>
	private static void SkipSignaturePolicyIdentifier(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read() && xmlReader.Depth > depth)
		{
		}
	}

	private static void ReadSigningCertificate(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "Cert")
			{
				ReadCert(xmlReader, info);
			}
		}
	}

	private static void ReadCert(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "CertDigest")
				{
					ReadCertDigest(xmlReader, info);
				}
				else if (xmlReader.LocalName == "IssuerSerial")
				{
					ReadIssuerSerial(xmlReader, info);
				}
			}
		}
	}

	private static void ReadIssuerSerial(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "X509IssuerName")
				{
					info.IssuerName = xmlReader.ReadString();
				}
				else if (xmlReader.LocalName == "X509SerialNumber")
				{
					info.SerialNumber = xmlReader.ReadString();
				}
			}
		}
	}

	private static void ReadCertDigest(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			// DigestMethod carries its value in the Algorithm attribute, so attributes are walked
			// instead of reading element text.
			if (xmlReader.LocalName == "DigestMethod")
			{
				while (xmlReader.MoveToNextAttribute())
				{
					if (xmlReader.Name == "Algorithm")
					{
						string text = xmlReader.Value;
						// Keeps only the part after the last '#'. For example, "a#b" gives "b",
						// while "abc#" (a '#' at the end) and a value with no '#' are stored
						// whole.
						int num = text.LastIndexOf("#", StringComparison.Ordinal);
						if (num >= 0 && num != text.Length - 1)
						{
							string text2 = text.Substring(num + 1);
							info.AdditionalText = text2;
						}
						else
						{
							info.AdditionalText = text;
						}
					}
				}
			}
			else if (xmlReader.LocalName == "DigestValue")
			{
				// The digest is stored as raw bytes decoded from Base64. Text that is not valid
				// Base64 throws FormatException.
				info.DigestValue = Convert.FromBase64String(xmlReader.ReadString());
			}
		}
	}

	/// <summary>
	/// Called while the reader is on the Id attribute. MoveToElement comes first so that the depth
	/// recorded is the Object element's depth, not the attribute's, which is one level deeper.
	/// Otherwise the loop would stop at the wrong level.
	/// </summary>
	private static void ReadOfficeObject(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		xmlReader.MoveToElement();
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "SignatureProperties")
			{
				ReadSignatureProperties(xmlReader, info);
			}
		}
	}

	private static void ReadSignatureProperties(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "SignatureProperty")
			{
				ReadSignatureProperty(xmlReader, info);
			}
		}
	}

	/// <summary>
	/// Each SignatureProperty can carry a SignatureInfoV1 block, a SignatureInfoV2 block, or both;
	/// both write into the same SignatureInfo.
	/// </summary>
	private static void ReadSignatureProperty(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "SignatureInfoV1")
				{
					ReadSignatureInfoV1(xmlReader, info);
				}
				else if (xmlReader.LocalName == "SignatureInfoV2")
				{
					ReadSignatureInfoV2(xmlReader, info);
				}
			}
		}
	}

	private static void ReadSignatureInfoV2(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "Address1")
				{
					info.Address1 = xmlReader.ReadString();
				}
				else if (xmlReader.LocalName == "Address2")
				{
					info.Address2 = xmlReader.ReadString();
				}
			}
		}
	}

	private static void ReadSignatureInfoV1(XmlReader xmlReader, GrapeCity.Documents.Excel.Cryptography.SignatureInfo info)
	{
		int depth = xmlReader.Depth;
		while (xmlReader.Read())
		{
			if (xmlReader.Depth <= depth)
			{
				break;
			}
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (xmlReader.LocalName == "SetupID")
			{
				string text = xmlReader.ReadString();
				info.SetupIdentifier = text;
				// SetupIdentifier keeps the raw text even when it is not a GUID in "B" format, and
				// SignatureGuid is set only when parsing succeeds. AddSignature parses the raw
				// text again to look for a picture.
				if (Guid.TryParseExact(text, "B", out var result))
				{
					info.SignatureGuid = result;
				}
			}
			else if (xmlReader.LocalName == "SignatureText")
			{
				info.SignatureText = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "SignatureImage")
			{
				string s = xmlReader.ReadString();
				// A blank or whitespace-only image leaves SignatureImage unset instead of decoding
				// to an empty array.
				if (!string.IsNullOrWhiteSpace(s))
				{
					info.SignatureImage = Convert.FromBase64String(s);
				}
			}
			else if (xmlReader.LocalName == "SignatureComments")
			{
				info.SignatureComments = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "WindowsVersion")
			{
				info.WindowsVersion = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "OfficeVersion")
			{
				info.OfficeVersion = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "ApplicationVersion")
			{
				info.ApplicationVersion = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "Monitors")
			{
				// Convert.ToInt32 throws FormatException on text that is empty or not an integer,
				// and that stops the loading of this signature part. The same applies to the three
				// numeric fields that follow.
				info.Monitors = Convert.ToInt32(xmlReader.ReadString());
			}
			else if (xmlReader.LocalName == "HorizontalResolution")
			{
				info.HorizontalResolution = Convert.ToInt32(xmlReader.ReadString());
			}
			else if (xmlReader.LocalName == "VerticalResolution")
			{
				info.VerticalResolution = Convert.ToInt32(xmlReader.ReadString());
			}
			else if (xmlReader.LocalName == "ColorDepth")
			{
				info.ColorDepth = Convert.ToInt32(xmlReader.ReadString());
			}
			else if (xmlReader.LocalName == "SignatureProviderId")
			{
				info.ProviderUrl = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "SignatureProviderUrl")
			{
				info.ProviderDetails = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "SignatureProviderDetails")
			{
				info.ProviderId = xmlReader.ReadString();
			}
			else if (xmlReader.LocalName == "SignatureType")
			{
				info.ProviderName = xmlReader.ReadString();
			}
		}
	}

	/// <summary>
	/// Holds the workbook that all bindings from one LoadSignatures call share.
	/// </summary>
	private sealed class SignatureContext
	{
		public WorkbookDocument Workbook;
	}

	/// <summary>
	/// Pairs one parsed SignatureInfo with its context, so that the deferred Attach action has
	/// everything AddSignature needs.
	/// </summary>
	private sealed class SignatureBinding
	{
		public GrapeCity.Documents.Excel.Cryptography.SignatureInfo Info;

		public SignatureContext Context;

		internal void Attach()
		{
			AddSignature(Context.Workbook, Info);
		}
	}
}
}
