/*
 * Converts document-protection settings and drawing data between Open XML SDK elements and the
 * GrapeCity Word object model, in both directions. On reading, the Apply* methods copy
 * writeProtection, documentProtection and extent elements onto the model, and the Collect* methods
 * load image and extended parts into dictionaries keyed by content hash or external URI. On
 * writing, AddProtectionElements and the Create* methods build SDK elements from the model, and
 * WriteImageParts re-creates the parts from those dictionaries. The collect methods also update
 * shared instance state (relationshipIdMap, externalRelationships, pendingParts), removing each
 * handled part or relationship from the pending collections.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Reads a documentProtection element into settings.DocumentProtection.EditProtection; a
        /// null element leaves the settings untouched. Each cryptographic attribute that is absent
        /// becomes 0 or null.
        /// </summary>
        private void ApplyEditProtection(DocumentProtection protection, GrapeCity.Documents.Word.Settings settings)
        {
            if (protection == null) return;

            var ctrl = settings.DocumentProtection;

            // The triple holds name, id extensibility and id source as First, Second and Third,
            // which is the order CreateWriteProtection and CreateDocumentProtection read them back
            // in.
            var algorithmIdExtensibility = (string)protection.AlgorithmIdExtensibility;
            var algorithmIdSource = (string)protection.AlgorithmIdExtensibilitySource;
            var algorithmNames = new StringTriple((string)protection.AlgorithmName, algorithmIdExtensibility, algorithmIdSource);

            var algorithmClass = protection.CryptographicAlgorithmClass?.HasValue ?? false
                ? (int)protection.CryptographicAlgorithmClass.Value
                : 0;

            var algorithmSid = (GrapeCity.Documents.Word.CryptographicAlgorithmSid)(protection.CryptographicAlgorithmSid?.HasValue ?? false
                ? protection.CryptographicAlgorithmSid.Value
                : 0);

            var algorithmType = (VisibilityMode)(protection.CryptographicAlgorithmType?.HasValue ?? false
                ? (int)protection.CryptographicAlgorithmType.Value
                : 0);

            var provider = (string)protection.CryptographicProvider;

            var providerType = (ScaleMode)(protection.CryptographicProviderType?.HasValue ?? false
                ? (int)protection.CryptographicProviderType.Value
                : 0);

            var providerTypeExtensibility = (string)protection.CryptographicProviderTypeExtensibility;
            var providerTypeExtSource = (string)protection.CryptographicProviderTypeExtSource;

            // The checked cast throws OverflowException for a spin count above int.MaxValue
            // instead of wrapping to a negative number.
            var cryptoSpinCount = protection.CryptographicSpinCount?.HasValue ?? false
                ? checked((int)protection.CryptographicSpinCount.Value)
                : 0;

            var cryptoSettings = new ProtectionSettings((OrientationMode)algorithmClass, algorithmSid, algorithmType, providerType, cryptoSpinCount, provider, providerTypeExtensibility, providerTypeExtSource);

            var hash = (string)protection.Hash;
            var salt = (string)protection.Salt;
            var saltValue = (string)protection.SaltValue;
            var hashValue = (string)protection.HashValue;

            // The Salt and Hash attributes take priority; SaltValue and HashValue are used only
            // when the primary attribute is empty and the alternate is not.
            if (string.IsNullOrEmpty(salt) && !String.IsNullOrEmpty(saltValue)) salt = saltValue;
            if (string.IsNullOrEmpty(hash) && !String.IsNullOrEmpty(hashValue)) hash = hashValue;

            // A non-zero cryptographic spin count wins; the plain SpinCount attribute is used only
            // when it is 0 or absent. For example, cryptographicSpinCount absent and
            // spinCount=100000 gives 100000.
            var spinCount = cryptoSpinCount;
            if (cryptoSpinCount == 0 && protection.SpinCount != null)
                spinCount = Convert.ToInt32(protection.SpinCount.Value);

            // The SDK value is converted to EditProtectionMode by its numeric value, and
            // CreateDocumentProtection converts back the same way, so both enumerations must keep
            // matching numbers.
            if (protection.Edit != null) ctrl.EditProtection.EditMode = (GrapeCity.Documents.Word.EditProtectionMode)(protection.Edit.Value);

            ctrl.EditProtection.LimitFormattingToUnlockedStyles = protection.Formatting?.Value ?? false;
            // autoFormatOverride is a sibling in the parent settings element. It counts as true
            // when present with no val or val=true, and as false when missing or val=false.
            ctrl.EditProtection.AllowAutoformatToOverrideFormatRestrictions =
                protection.Parent?.GetFirstChild<AutoFormatOverride>() is AutoFormatOverride autoFormatOverride && (autoFormatOverride.Val?.Value ?? true);
            ctrl.EditProtection.IsActive = (protection.Enforcement?.Value ?? false);

            // The false argument marks this password as the edit password; ApplyWriteProtection
            // passes true.
            ctrl.EditProtection.Password =
                new GrapeCity.Documents.Word.Password(algorithmNames, cryptoSettings, salt, hash, false, spinCount);

        }

        /// <summary>
        /// Reads a writeProtection element using the same attribute mapping and fallbacks as
        /// ApplyEditProtection, but stores the result in WritePassword and also copies the
        /// read-only-recommended flag.
        /// </summary>
        private void ApplyWriteProtection(WriteProtection protection, GrapeCity.Documents.Word.Settings settings)
        {
            if (protection == null) return;

            var ctrl = settings.DocumentProtection;

            var algorithmIdExtensibility = (string)protection.AlgorithmIdExtensibility;
            var algorithmIdSource = (string)protection.AlgorithmIdExtensibilitySource;
            var algorithmNames = new StringTriple((string)protection.AlgorithmName, algorithmIdExtensibility, algorithmIdSource);

            var algorithmClass = protection.CryptographicAlgorithmClass?.HasValue ?? false
                ? (int)protection.CryptographicAlgorithmClass.Value
                : 0;

            var algorithmSid = (GrapeCity.Documents.Word.CryptographicAlgorithmSid)(protection.CryptographicAlgorithmSid?.HasValue ?? false
                ? protection.CryptographicAlgorithmSid.Value
                : 0);

            var algorithmType = (VisibilityMode)(protection.CryptographicAlgorithmType?.HasValue ?? false
                ? (int)protection.CryptographicAlgorithmType.Value
                : 0);

            var provider = (string)protection.CryptographicProvider;

            var providerType = (ScaleMode)(protection.CryptographicProviderType?.HasValue ?? false
                ? (int)protection.CryptographicProviderType.Value
                : 0);

            var providerTypeExtensibility = (string)protection.CryptographicProviderTypeExtensibility;
            var providerTypeExtSource = (string)protection.CryptographicProviderTypeExtSource;

            var cryptoSpinCount = protection.CryptographicSpinCount?.HasValue ?? false
                ? checked((int)protection.CryptographicSpinCount.Value)
                : 0;

            var cryptoSettings = new ProtectionSettings((OrientationMode)algorithmClass, algorithmSid, algorithmType, providerType, cryptoSpinCount, provider, providerTypeExtensibility, providerTypeExtSource);

            var hash = (string)protection.Hash;
            var salt = (string)protection.Salt;
            var saltValue = (string)protection.SaltValue;
            var hashValue = (string)protection.HashValue;

            if (string.IsNullOrEmpty(salt) && !String.IsNullOrEmpty(saltValue)) salt = saltValue;
            if (string.IsNullOrEmpty(hash) && !String.IsNullOrEmpty(hashValue)) hash = hashValue;

            var spinCount = cryptoSpinCount;
            if (cryptoSpinCount == 0 && protection.SpinCount != null)
                spinCount = Convert.ToInt32(protection.SpinCount.Value);

            ctrl.WritePassword =
                new GrapeCity.Documents.Word.Password(algorithmNames, cryptoSettings, salt, hash, true, spinCount);

            // ReadOnlyRecommended is changed only when the attribute exists, so an absent
            // attribute keeps any earlier value.
            if (protection.Recommended != null) ctrl.ReadOnlyRecommended = protection.Recommended.Value;
        }

        /// <summary>
        /// Appends the protection-related settings elements to the list in a fixed order:
        /// writeProtection, then documentProtection with its autoFormatOverride, then the two
        /// style-lock flags.
        /// </summary>
        private void AddProtectionElements(List<OpenXmlElement> elements, GrapeCity.Documents.Word.DocumentProtection protection)
        {
            if (protection.IsProtected())
            {
                var writeProtection = CreateWriteProtection(protection);
                if (writeProtection != null) elements.Add(writeProtection);
            }

            if (protection.HasEditProtection())
            {
                var documentProtection = CreateDocumentProtection(protection.EditProtection);
                if (documentProtection != null)
                {
                    elements.Add(documentProtection);
                    // autoFormatOverride is added only right after a documentProtection element
                    // that was actually produced, so the flag is dropped when
                    // CreateDocumentProtection returns null.
                    if (protection.EditProtection.AllowAutoformatToOverrideFormatRestrictions)
                        elements.Add(new AutoFormatOverride());
                }
            }

            if (protection.BlockQuickStylesetSwitching)
                elements.Add(new StyleLockStylesPart());

            if (protection.BlockThemeOrSchemeSwitching)
                elements.Add(new StyleLockThemesPart());
        }

        /// <summary>
        /// Builds writeProtection, or null when the model is not protected. Without a write
        /// password that has a hash, the element carries only the optional recommended flag.
        /// </summary>
        private WriteProtection CreateWriteProtection(GrapeCity.Documents.Word.DocumentProtection protection)
        {
            if (!protection.IsProtected()) return null;

            var ctrl = new WriteProtection();

            if (protection.ReadOnlyRecommended)
                ctrl.Recommended = true;

            if (!protection.HasWritePassword()) return ctrl;
            if (String.IsNullOrEmpty(protection.WritePassword.HashValue)) return ctrl;

            var ctrl1 = protection.WritePassword;
            if (ctrl1.AlgorithmInfo != null)
            {
                // Algorithm attributes are written only when non-empty; null and empty strings
                // both leave the attribute absent.
                if (ctrl1.AlgorithmInfo.Second != null ||
                    ctrl1.AlgorithmInfo.Third != null ||
                    ctrl1.AlgorithmInfo.First != null)
                {
                    if (!string.IsNullOrEmpty(ctrl1.AlgorithmInfo.Second))
                        ctrl.AlgorithmIdExtensibility = ctrl1.AlgorithmInfo.Second;
                    if (!string.IsNullOrEmpty(ctrl1.AlgorithmInfo.Third))
                        ctrl.AlgorithmIdExtensibilitySource = ctrl1.AlgorithmInfo.Third;
                    if (!string.IsNullOrEmpty(ctrl1.AlgorithmInfo.First))
                        ctrl.AlgorithmName = ctrl1.AlgorithmInfo.First;
                }
            }

            if (!String.IsNullOrEmpty(ctrl1.HashValue))
                ctrl.Hash = ctrl1.HashValue;

            if (!String.IsNullOrEmpty(ctrl1.SaltValue))
                ctrl.Salt = ctrl1.SaltValue;

            // When cryptographic settings are present, Mode, AlgorithmSid, Scheme and Level go to
            // the algorithm class, SID, algorithm type and provider type. Spin count then goes
            // only to cryptographicSpinCount; otherwise the plain spinCount attribute is used.
            if (!ctrl1.CryptoSettings.IsDefault())
            {
                ctrl.CryptographicAlgorithmClass = (CryptAlgorithmClassValues)(int)ctrl1.CryptoSettings.Mode;
                ctrl.CryptographicAlgorithmSid = (int)ctrl1.CryptoSettings.AlgorithmSid;
                ctrl.CryptographicAlgorithmType = (CryptAlgorithmValues)(int)ctrl1.CryptoSettings.Scheme;
                ctrl.CryptographicProviderType = (CryptProviderValues)(int)ctrl1.CryptoSettings.Level;

                // The provider and its two extensibility attributes are written only when the
                // provider string (held in Password) is non-empty. Salt and Hash of the settings
                // carry the extensibility and source values here, not the password salt or hash.
                if (!string.IsNullOrEmpty(ctrl1.CryptoSettings.Password))
                {
                    ctrl.CryptographicProvider = ctrl1.CryptoSettings.Password;
                    if (!String.IsNullOrEmpty(ctrl1.CryptoSettings.Salt))
                        ctrl.CryptographicProviderTypeExtensibility = ctrl1.CryptoSettings.Salt;
                    if (!String.IsNullOrEmpty(ctrl1.CryptoSettings.Hash))
                        ctrl.CryptographicProviderTypeExtSource = ctrl1.CryptoSettings.Hash;
                }

                if (ctrl1.CryptoSettings.SpinCount != 0)
                {
                    ctrl.CryptographicSpinCount = (uint)ctrl1.CryptoSettings.SpinCount;
                }
            }

            else if (ctrl1.SpinCount != 0)
            {
                // Reached only when the cryptographic settings are default, so a non-zero spin
                // count is emitted as the plain spinCount attribute.
                ctrl.SpinCount = ctrl1.SpinCount;
            }

            return ctrl;
        }

        /// <summary>
        /// Builds documentProtection from EditProtection, or returns null when protection is
        /// inactive and neither an edit mode nor formatting restriction is set. For example,
        /// NoProtection, no formatting limit and inactive gives null.
        /// </summary>
        private DocumentProtection CreateDocumentProtection(GrapeCity.Documents.Word.EditProtection protection)
        {
            // Tracks whether anything besides enforcement was set, so an inactive protection with
            // no restrictions is not written at all.
            bool hasSettings = false;

            var ctrl = new DocumentProtection();

            if (protection.EditMode != GrapeCity.Documents.Word.EditProtectionMode.NoProtection)
            {
                hasSettings = true;
                ctrl.Edit = (DocumentFormat.OpenXml.Wordprocessing.DocumentProtectionValues)(protection.EditMode);
            }

            // Enforcement is always written, including false, whenever an element is returned.
            ctrl.Enforcement = protection.IsActive;

            if (protection.LimitFormattingToUnlockedStyles)
            {
                hasSettings = true;
                ctrl.Formatting = true;
            }

            // An inactive protection never carries password attributes, even if a password is
            // stored.
            if (!protection.IsActive)
            {
                if (!hasSettings) return null;
                return ctrl;
            }

            // An active protection without a hash is returned with edit mode, formatting and
            // enforcement only.
            if (string.IsNullOrEmpty(protection.Password.HashValue)) return ctrl;

            var ctrl1 = protection.Password;
            var ctrl2 = ctrl1.AlgorithmInfo;

            if (ctrl2 != null)
            {
                if (ctrl2.Second != null ||
                    ctrl2.Third != null ||
                    ctrl2.First != null)
                {
                    if (!String.IsNullOrEmpty(ctrl1.AlgorithmInfo.Second))
                        ctrl.AlgorithmIdExtensibility = ctrl1.AlgorithmInfo.Second;
                    if (!String.IsNullOrEmpty(ctrl1.AlgorithmInfo.Third))
                        ctrl.AlgorithmIdExtensibilitySource = ctrl1.AlgorithmInfo.Third;
                    if (!String.IsNullOrEmpty(ctrl1.AlgorithmInfo.First))
                        ctrl.AlgorithmName = ctrl1.AlgorithmInfo.First;
                }
            }

            if (!String.IsNullOrEmpty(ctrl1.HashValue))
                ctrl.Hash = ctrl1.HashValue;

            if (!String.IsNullOrEmpty(ctrl1.SaltValue))
                ctrl.Salt = ctrl1.SaltValue;

            // Unlike the write-protection path, this checks CryptoSettings for null and writes the
            // provider type only together with a non-empty provider.
            if (ctrl1.CryptoSettings != null && !ctrl1.CryptoSettings.IsDefault())
            {
                ctrl.CryptographicAlgorithmClass = (CryptAlgorithmClassValues)(int)ctrl1.CryptoSettings.Mode;
                ctrl.CryptographicAlgorithmSid = (int)ctrl1.CryptoSettings.AlgorithmSid;
                ctrl.CryptographicAlgorithmType = (CryptAlgorithmValues)(int)ctrl1.CryptoSettings.Scheme;

                if (!string.IsNullOrEmpty(ctrl1.CryptoSettings.Password))
                {
                    ctrl.CryptographicProvider = ctrl1.CryptoSettings.Password;
                    ctrl.CryptographicProviderType = (CryptProviderValues)(int)ctrl1.CryptoSettings.Level;
                    if (!String.IsNullOrEmpty(ctrl1.CryptoSettings.Salt))
                        ctrl.CryptographicProviderTypeExtensibility = ctrl1.CryptoSettings.Salt;
                    if (!String.IsNullOrEmpty(ctrl1.CryptoSettings.Hash))
                        ctrl.CryptographicProviderTypeExtSource = ctrl1.CryptoSettings.Hash;
                }

                if (ctrl1.CryptoSettings.SpinCount != 0)
                {
                    ctrl.CryptographicSpinCount = (uint)ctrl1.CryptoSettings.SpinCount;
                }
            }

            else if (ctrl1.SpinCount != 0)
            {
                ctrl.SpinCount = ctrl1.SpinCount;
            }

            return ctrl;
        }

        // Copies the main document part parts into a brabevel document.
        private void CollectMainDocumentParts(MainDocumentPart part, GrapeCity.Documents.Word.BrabeVelDocument document)
        {
            // The body's item map receives the stored entries and its value map the relationship
            // keys; false is passed as the flag that also goes into each entry and relationship
            // key.
            CollectPartImages(part, document.Body.NamedItemMap, document.Body.NamedValueMap, false);
        }

        private void WriteMainDocumentParts(MainDocumentPart part, GrapeCity.Documents.Word.BrabeVelDocument document)
        {
            // Re-creates every image entry of the body as a part or external relationship of the
            // main document part.
            WriteImageParts(part, document.Body.NamedItemMap);
        }

        // Copies the images of the Numbering Definitions part into a document
        private void CollectMainNumberingParts(MainDocumentPart part, GrapeCity.Documents.Word.BrabeVelDocument document, bool flag)
        {
            // Documents without a numbering part have no list-template images, so nothing is
            // collected.
            if (part.NumberingDefinitionsPart == null) return;
            // Numbering images go into the list templates' map, and their relationship keys go
            // into the shared relationshipIdMap field.
            CollectPartImages(part.NumberingDefinitionsPart, document.ListTemplates.ImageDataByName, relationshipIdMap, flag);
        }

        private void CollectGlossaryNumberingParts(GlossaryDocumentPart part, GrapeCity.Documents.Word.GlossaryDocument document, bool flag)
        {
            if (part.NumberingDefinitionsPart == null) return;
            // Same as the main-document numbering case, but for the glossary document's numbering
            // part.
            CollectPartImages(part.NumberingDefinitionsPart, document.ListTemplates.ImageDataByName, relationshipIdMap, flag);
        }

        // Copies the images from one container to another
        private void CollectPartImages(OpenXmlPart part, Dictionary<string, FormatDefinition> images,
                       Dictionary<string, string> relationshipMap, bool flag)
        {

            // Only external relationships of this type are collected; other external relationships
            // are left as they are.
            const string imageRelationship =
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

            // Copy all image and extended parts

            foreach (var ctrl in part.Parts)
            {
                // Image parts are tagged BorderKind.None and other extended parts
                // BorderKind.Double; WriteImageParts uses this tag to pick which kind of part to
                // re-create. Other part types are skipped.
                if (ctrl.OpenXmlPart is ImagePart ctrl2)
                {
                    StoreImagePart(ctrl2, part.GetIdOfPart(ctrl2), images, relationshipMap, flag, BorderKind.None);
                    continue;
                }

                if (ctrl.OpenXmlPart is ExtendedPart ctrl3)
                {
                    StoreImagePart(ctrl3, part.GetIdOfPart(ctrl3), images, relationshipMap, flag, BorderKind.Double);
                    continue;
                }
            }

            // Copy all external relationships that are images

            foreach (var ctrl in part.ExternalRelationships)
            {
                switch (ctrl.RelationshipType)
                {
                    case imageRelationship:
                        // External images are keyed by their URI with no data; a URI already
                        // present keeps its first entry, and the duplicate is neither added nor
                        // removed from externalRelationships.
                        if (!images.ContainsKey(ctrl.Uri.ToString()))
                        {
                            images.Add(ctrl.Uri.ToString(),
                                new FormatDefinition(null, ctrl.Id));
                            externalRelationships.Remove(ctrl);
                        }
                        continue;

                }
            }
        }

        /// <summary>
        /// Reads a part's bytes into the image dictionary under a content-hash key and records the
        /// relationship id to key mapping, so later references can find the stored image.
        /// </summary>
        private void StoreImagePart(OpenXmlPart part, string relationshipId,
                       Dictionary<string, FormatDefinition> images, Dictionary<string, string> relationshipMap,
                       bool flag, BorderKind kind)
        {

            const string fmt = "{0}{1}";
            byte[] bs;

            // The part stream is copied into memory so the bytes outlive the package and can be
            // written into a new part later.
            using (var stream = new MemoryStream())
            {
                part.GetStream().CopyTo(stream);
                bs = stream.ToArray();
            }

            var key = GrapeCity.Documents.Word.EmbeddedImageData.ComputeBase64Hash(bs);

            // Identical content under another relationship gets a numbered key instead of sharing
            // the entry. For example, if "K" and "K0" exist, the new key becomes "K1".
            if (images.ContainsKey(key))
            {
                var suffix = 0;
                while (images.ContainsKey(string.Format(CultureInfo.InvariantCulture, fmt, key, suffix)))
                    suffix++;
                key = string.Format(CultureInfo.InvariantCulture, fmt, key, suffix);
            }

            FormatDefinition entry = new FormatDefinition(bs, relationshipId, part.ContentType, flag, kind);

            entry.RelationshipType = part.RelationshipType;

            if (part.Uri != null)
            {
                // The extension is the text after the last dot of the part URI; a URI with no dot
                // yields the whole URI string.
                entry.Extension = (part.Uri.OriginalString.Split('.')).Last();
            }

            // Dictionary.Add throws if the relationship key built from the id and flag was already
            // recorded, for example when the same part is collected twice with the same flag.
            images.Add(key, entry);
            relationshipMap.Add(BuildRelationshipKey(relationshipId, flag), key);

            // Removing the part from pendingParts marks it as handled, so it is not processed
            // again as a pending part.
            pendingParts.Remove(part);
        }

        /// <summary>
        /// Writes each dictionary entry back under the given part. Entries without data become
        /// external image relationships, and entries with data become new image or extended parts.
        /// </summary>
        private void WriteImageParts(OpenXmlPart part, Dictionary<string, FormatDefinition> images)
        {
            foreach (var ctrl in images)
            {
                var entry = ctrl.Value;

                if (entry.Data == null)
                {
                    // The key of an external entry is its URI and must parse as absolute,
                    // otherwise the Uri constructor throws. A null Name lets the SDK assign the
                    // relationship id.
                    var ctrl2 = part.AddExternalRelationship(
                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image",
                        new Uri(ctrl.Key, UriKind.Absolute), entry.Name);

                    // Newly assigned ids are stored back into the entry so later lookups by name
                    // resolve to the written relationship.
                    if (entry.Name == null) entry.Name = ctrl2.Id;
                }
                else
                {
                    OpenXmlPart ctrl3;
                    // Entries tagged Double were read from extended parts and are re-created with
                    // their relationship type and extension; all others become image parts.
                    if (entry.Border == BorderKind.Double)
                    {
                        ctrl3 = part.AddExtendedPart(entry.RelationshipType, entry.Description, entry.Extension, entry.Name);
                    }
                    else
                    {
                        ctrl3 = part.AddNewPart<ImagePart>(entry.Description, entry.Name);
                    }

                    using (var stream = new MemoryStream(entry.Data))
                    {
                        ctrl3.FeedData(stream);
                    }

                    // As with external entries, an unnamed part takes the relationship id the SDK
                    // generated.
                    if (entry.Name == null) entry.Name = part.GetIdOfPart(ctrl3);

                }
            }
        }

        /// <summary>
        /// Copies the effect-extent edges from EMUs to points; absent edges leave the model's
        /// current values unchanged.
        /// </summary>
        private void ApplyEffectExtent(DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent extent,
            GrapeCity.Documents.Word.ShapeSize size)
        {
            if (extent == null) return;

            if (extent.BottomEdge != null)
                size.EffectExtent.BottomEdge = EmuToPoints(extent.BottomEdge.Value);

            if (extent.LeftEdge != null)
                size.EffectExtent.LeftEdge = EmuToPoints(extent.LeftEdge.Value);

            if (extent.RightEdge != null)
                size.EffectExtent.RightEdge = EmuToPoints(extent.RightEdge.Value);

            if (extent.TopEdge != null)
                size.EffectExtent.TopEdge = EmuToPoints(extent.TopEdge.Value);
        }

        private DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent CreateEffectExtent(GrapeCity.Documents.Word.EdgeExtent extent)
        {
            // An empty extent writes no element at all. Otherwise all four edges are written, zero
            // included, and the conversion to long drops any fractional EMU.
            if (extent.IsEmpty) return null;

            return new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
            {
                BottomEdge = (long)PointsToEmu(extent.BottomEdge),
                LeftEdge = (long)PointsToEmu(extent.LeftEdge),
                RightEdge = (long)PointsToEmu(extent.RightEdge),
                TopEdge = (long)PointsToEmu(extent.TopEdge)
            };
        }

        /// <summary>
        /// Reads l, r, t and b by local name from a relative-rectangle element, whose DrawingML
        /// values are integers in thousandths of a percent. Other attributes are ignored, and
        /// missing ones leave the extent unchanged.
        /// </summary>
        private void ReadEdgeExtent(OpenXmlElement element, GrapeCity.Documents.Word.EdgeExtent extent)
        {
            if (element == null) return;

            var attributes = element.GetAttributes();
            foreach (var attribute in attributes)
            {
                switch (attribute.LocalName)
                {
                    case "l":
                        // int.Parse throws on a non-integer or out-of-range value instead of
                        // skipping the attribute.
                        extent.LeftEdge = ThousandthsToUnits(int.Parse(attribute.Value, CultureInfo.InvariantCulture));
                        break;
                    case "r":
                        extent.RightEdge = ThousandthsToUnits(int.Parse(attribute.Value, CultureInfo.InvariantCulture));
                        break;
                    case "t":
                        extent.TopEdge = ThousandthsToUnits(int.Parse(attribute.Value, CultureInfo.InvariantCulture));
                        break;
                    case "b":
                        extent.BottomEdge = ThousandthsToUnits(int.Parse(attribute.Value, CultureInfo.InvariantCulture));
                        break;
                }
            }
        }

        /// <summary>
        /// Builds any relative-rectangle element type from the model, returning an element with no
        /// attributes when the extent is empty.
        /// </summary>
        private T CreateRelativeRectangle<T>(GrapeCity.Documents.Word.EdgeExtent extent)
            where T : DocumentFormat.OpenXml.Drawing.RelativeRectangleType, new()
        {
            var ctrl = new T();
            if (extent.IsEmpty) return ctrl;

            // Zero edges are omitted because an absent attribute reads as 0. ReadEdgeExtent leaves
            // absent edges unchanged, so such a round trip depends on the target extent starting
            // at zero.
            if (extent.LeftEdge != 0)
            {
                ctrl.Left = UnitsToThousandths(extent.LeftEdge);
            }

            if (extent.RightEdge != 0)
            {
                ctrl.Right = UnitsToThousandths(extent.RightEdge);
            }

            if (extent.TopEdge != 0)
            {
                ctrl.Top = UnitsToThousandths(extent.TopEdge);
            }

            if (extent.BottomEdge != 0)
            {
                ctrl.Bottom = UnitsToThousandths(extent.BottomEdge);
            }

            return ctrl;
        }

        /// <summary>
        /// Sets width from cx and height from cy in points; each missing dimension is left
        /// unchanged.
        /// </summary>
        private void ApplyExtent(DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent extent,
            GrapeCity.Documents.Word.ShapeSize size)
        {
            if (extent == null) return;

            if (extent.Cx != null)
                size.Width.Value = EmuToPoints(extent.Cx.Value);
            if (extent.Cy != null)
                size.Height.Value = EmuToPoints(extent.Cy.Value);
        }

        /// <summary>
        /// Same conversion as ApplyExtent, for DrawingML positive-size elements rather than the
        /// wordprocessing extent.
        /// </summary>
        private void ApplyPositiveSize(DocumentFormat.OpenXml.Drawing.PositiveSize2DType extent,
            GrapeCity.Documents.Word.ShapeSize size)
        {
            if (extent == null) return;

            if (extent.Cx != null)
                size.Width.Value = EmuToPoints(extent.Cx.Value);
            if (extent.Cy != null)
                size.Height.Value = EmuToPoints(extent.Cy.Value);
        }

        /// <summary>
        /// Both dimensions are always written, truncated to whole EMUs.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent CreateExtent(GrapeCity.Documents.Word.ShapeSize size)
        {
            return new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent()
            {
                Cx = (long)PointsToEmu(size.Width.Value),
                Cy = (long)PointsToEmu(size.Height.Value),
            };
        }

        /// <summary>
        /// Null points are skipped, so the list holds only points that were present in the source.
        /// </summary>
        private void AddPoint(DocumentFormat.OpenXml.Drawing.Wordprocessing.Point2DType point, List<PointF> points)
        {
            if (point == null) return;

            points.Add(this.CreatePoint(point));
        }

        /// <summary>
        /// A null point or missing coordinate yields 0 for that coordinate, not an error.
        /// </summary>
        private PointF CreatePoint(DocumentFormat.OpenXml.Drawing.Wordprocessing.Point2DType point)
        {
            var ctrl = new PointF();
            if (point != null)
            {
                if (point.X != null)
                    ctrl.X = EmuToPoints(point.X.Value);
                if (point.Y != null)
                    ctrl.Y = EmuToPoints(point.Y.Value);
            }
            return ctrl;
        }
    }
}
