/*
 * Builds a PdfSettings from a Settings object in two stages. First the settings are converted to a
 * NameValueCollection and four keys handled later are removed. ApplyTo then fills public
 * properties and fields of PdfSettings and of its class-typed members by reflection, matching each
 * member name to a key and parsing the text with invariant culture. Then typed helpers copy
 * watermark, signing, stamp, metadata, attachment and rendering values straight from Settings,
 * overwriting what the reflective pass put in those objects. Members with no key take a
 * DefaultValue attribute's value or keep their current one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Pdf.Page.Core;
using GrapeCity.QuaveRen.Export.Pdf.Section.Signing;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
    internal class PdfSettingsBuilder
    {
        public static PdfSettings ApplySettings(Settings settings)
        {
            var pdfSettings = new PdfSettings();

            var collection = (NameValueCollection)settings;
            // These keys are removed so the reflective pass does not map them onto same-named
            // members; their values reach PdfSettings only through the typed helpers below.
            collection.Remove("Compression");
            collection.Remove("AdditionalMetadata");
            collection.Remove("Attachments");
            collection.Remove("SignatureFormat");
            // With setInnerSetting true, class-typed members of PdfSettings are also filled from
            // the same flat collection. The nested calls leave it false, so filling stops one
            // level down.
            ApplyTo(collection, pdfSettings, setInnerSetting: true);

            // Each subsetting should be done separately because they have different paths for these settings
            SetWatermarkSettings(settings, pdfSettings.Watermark);
            SetSigningInfoSettings(settings, pdfSettings.SigningInfo);
            SetSigningInfoStampSettings(settings, pdfSettings.SigningInfo.Stamp);
            SetAdditionalMetadataSettings(settings, pdfSettings.AdditionalMetadata);
            SetAttachmentsSettings(settings, pdfSettings.Attachments);
            SetRenderingSettings(settings, pdfSettings.RenderingInfo, pdfSettings.PageSettings);

            return pdfSettings;
        }

        /// <summary>
        /// Properties are handled before fields, each against the same collection and target.
        /// </summary>
        private static void ApplyTo<T>(NameValueCollection settings, T target, bool setInnerSetting = false,
            bool suppressExceptions = true)
        {
            SetProperties(target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public), settings,
                target, setInnerSetting, suppressExceptions);
            SetFields(target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public), settings, target,
                setInnerSetting, suppressExceptions);
        }

        private static void SetProperties<T>(PropertyInfo[] properties, NameValueCollection settings, T target,
            bool setInnerSetting, bool suppressExceptions)
        {
            foreach (var property in properties)
            {
                // Indexed properties, whose getter takes parameters, are skipped.
                if (property.GetMethod.GetParameters().Length == 0)
                {
                    try
                    {
                        // The result is either converted key text, a default, or the member's
                        // current value. So a property with no key and no default is set back to
                        // what it already holds.
                        var value = ConvertValue(settings, property, property.PropertyType,
                            () => property.GetValue(target, null));

                        // Strings are classes but are left out of nested filling.
                        if (setInnerSetting && value != null && value.GetType().IsClass && !(value is string))
                            ApplyTo(settings, value, suppressExceptions: suppressExceptions);

                        // Read-only properties can still be filled in place by the nested call
                        // above, but they are never assigned.
                        if (property.GetSetMethod() == null)
                            continue;

                        property.SetValue(target, value, null);
                    }
                    catch (TargetInvocationException e)
                        //in case setter wasn't public and we can't access it we need to take a look to inner exception
                    {
                        // An exception thrown inside the member's own getter or setter is rethrown
                        // unwrapped, even when suppressExceptions is true. A wrapper without an
                        // inner exception is ignored.
                        if (e.InnerException != null)
                            throw e.InnerException;
                    }
                    catch (Exception)
                    {
                        // Other failures, such as text that does not parse, skip just this member
                        // unless suppressExceptions is false.
                        if (!suppressExceptions)
                            throw;
                    }
                }
            }
        }

        private static void SetFields<T>(FieldInfo[] fields, NameValueCollection settings, T target, bool setInnerSetting,
            bool suppressExceptions)
        {
            foreach (var field in fields)
            {
                try
                {
                    var value = ConvertValue(settings, field, field.FieldType, () => field.GetValue(target));

                    // Unlike the property path, the nested call here does not pass
                    // suppressExceptions, so nested field filling always suppresses failures.
                    if (setInnerSetting && value != null && value.GetType().IsClass)
                        ApplyTo(settings, value);

                    field.SetValue(target, value);
                }
                catch (TargetInvocationException e) //same as for properties
                {
                    if (e.InnerException != null)
                        throw e.InnerException;
                }
                catch (Exception)
                {
                    if (!suppressExceptions)
                        throw;
                }
            }
        }

        private static object ConvertValue(NameValueCollection settings, MemberInfo member, Type type,
            Func<object> getCurrentValue)
        {
            // The lookup uses the member's bare name, so a nested member reads the same key as any
            // top-level member with that name.
            var strSetting = settings.Get(member.Name);

            if (string.IsNullOrEmpty(strSetting))
            {
                // Only attributes whose type is exactly DefaultValueAttribute match; derived
                // attributes such as the resource-backed ones are not found here.
                var defaultValueAttribute = member.CustomAttributes.FirstOrDefault(ca => ca.AttributeType == typeof(DefaultValueAttribute));

                object defaultValue;

                if (defaultValueAttribute != null && defaultValueAttribute.ConstructorArguments.Count == 1)
                {
                    defaultValue = defaultValueAttribute.ConstructorArguments[0].Value;
                }
                else if(defaultValueAttribute != null && defaultValueAttribute.ConstructorArguments.Count == 2)
                {
                    var colorType = defaultValueAttribute.ConstructorArguments[0].Value as Type;
                    var colorName = defaultValueAttribute.ConstructorArguments[1].Value as string;

                    defaultValue = colorType == typeof(Color) ? colorName.ToColor() : null;
                }
                else
                {
                    defaultValue = null;
                }

                if (defaultValue != null)
                {
                    // A default of the member's own type is returned as is. Otherwise it is turned
                    // into invariant text and parsed below, so DefaultValue(1) on a float member
                    // becomes "1" and then 1f.
                    if (type == defaultValue.GetType())
                    {
                        return defaultValue;
                    }
                    else
                    {
                        strSetting = Convert.ToString(defaultValue, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // No key and no usable default keeps the member's current value.
                    return getCurrentValue();
                }
            }

            // Reached when a default formats to empty text, which is returned unparsed.
            if (string.IsNullOrEmpty(strSetting))
                return strSetting;

            if (type == typeof(string))
            {
                return strSetting;
            }
            if (type == typeof(bool))
            {
                return Convert.ToBoolean(strSetting, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(int))
            {
                return Convert.ToInt32(strSetting, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(short))
            {
                return Convert.ToInt16(strSetting, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(char))
            {
                return Convert.ToChar(strSetting, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(float))
            {
                return Convert.ToSingle(strSetting, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(double))
            {
                return Convert.ToDouble(strSetting, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(Encoding))
            {
                int codingPage;
                // Text that parses as a number is used as a code page; anything else is used as an
                // encoding name.
                return int.TryParse(strSetting, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out codingPage)
                    ? Encoding.GetEncoding(codingPage)
                    : Encoding.GetEncoding(strSetting);
            }
            if (type == typeof(Color))
            {
                return strSetting.ToColor();
            }
            // Enum text is parsed case-insensitively; any other member type yields null.
            return type.IsEnum ? Enum.Parse(type, strSetting, true) : null;
        }

        private static TimeStamp GetTimeStampSettings(Settings settings)
        {
            // Time-stamp settings become a TimeStamp built from the server URL's original string,
            // the user name and the password. Without them the result is null.
            if (settings.SignatureTimeStamp != null)
                return new TimeStamp(settings.SignatureTimeStamp.ServerUrl.OriginalString,
                                     settings.SignatureTimeStamp.UserName,
                                     settings.SignatureTimeStamp.Password);
            return null;
        }

        private static X509Certificate2 GetCertificate(Settings settings)
        {
            // A missing file name or a path that does not exist leaves the certificate null.
            if (string.IsNullOrEmpty(settings.SignatureCertificateFileName) || !File.Exists(settings.SignatureCertificateFileName))
                return null;
            var bytes = File.ReadAllBytes(settings.SignatureCertificateFileName);
            try
            {
                // The certificate's key is marked exportable and persisted in the machine key
                // store.
                return new X509Certificate2(bytes, settings.SignatureCertificatePassword, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // try without X509KeyStorageFlags.MachineKeySet due to exception in AWS with IIS environment
                return new X509Certificate2(bytes, settings.SignatureCertificatePassword, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            }
        }

        private static void SetAttachmentsSettings(Settings settings,
            ICollection<QuaveRen.Core.Export.Pdf.Settings.AttachmentInfo> collection)
        {
            // Each entry is copied member by member from the export-layer attachment type into the
            // core settings type.
            foreach (GrapeCity.QuaveRen.Export.Pdf.AttachmentInfo info in settings.Attachments)
            {
                collection.Add(new QuaveRen.Core.Export.Pdf.Settings.AttachmentInfo
                {
                    Name = info.Name,
                    Content = info.Content,
                    Description = info.Description
                });
            }
        }

        private static void SetAdditionalMetadataSettings(Settings settings,
            ICollection<QuaveRen.Core.Export.Pdf.Settings.AdditionalMetadataInfo> collection)
        {
            foreach (GrapeCity.QuaveRen.Export.Pdf.AdditionalMetadataInfo info in settings.AdditionalMetadata)
            {
                collection.Add(new QuaveRen.Core.Export.Pdf.Settings.AdditionalMetadataInfo
                {
                    Namespace = info.Namespace,
                    Key = info.Key,
                    Value = info.Value
                });
            }
        }

        private static void SetWatermarkSettings(Settings settings, WatermarkSettings data)
        {
            data.Title = settings.WatermarkTitle;
            data.Angle = settings.WatermarkAngle;
            // A missing font name falls back to the default font, and the weight is always normal.
            data.Font = new FontInfo(settings.WatermarkFontName ?? InternalConstants.DefaultFontName,
                settings.WatermarkFontSize, settings.WatermarkFontStyle, FontWeight.Normal);
            data.Color = settings.WatermarkColor;
            data.PrintOnly = settings.WatermarkPrintOnly;
        }

        private static void SetSigningInfoSettings(Settings settings,
            GrapeCity.QuaveRen.Export.Pdf.Settings.SigningInfo data)
        {
            data.Pkcs7SignatureFormat = settings.SignatureFormat;
            // The hash algorithm is stored as the text of its OID.
            data.HashAlgorithms = GetHashAlgorithm(settings.SignatureDigestAlgorithm).ToString();
            data.ContactInfo = settings.SignatureContact?.Value;
            data.TimeStamp = GetTimeStampSettings(settings);
            data.Certificate = GetCertificate(settings);
            data.Reason = settings.SignatureReason;
            data.Location = settings.SignatureLocation;
            data.SigningDateTime = settings.SignatureSignDate;
            // The certification level is only overwritten when one is given, so PdfSettings keeps
            // its own value otherwise.
            if (settings.SignatureCertificationLevel.HasValue)
            {
                data.SignatureCertificationLevel = settings.SignatureCertificationLevel.Value;
            }
        }

        private static OID GetHashAlgorithm(SignatureDigestAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case SignatureDigestAlgorithm.SHA256:
                    return OID.HashAlgorithms.SHA256;
                case SignatureDigestAlgorithm.SHA384:
                    return OID.HashAlgorithms.SHA384;
                case SignatureDigestAlgorithm.SHA512:
                    return OID.HashAlgorithms.SHA512;
                // Any algorithm other than the three SHA-2 sizes, including SHA1 itself, maps to
                // SHA1.
                default:
                    return OID.HashAlgorithms.SHA1;
            }
        }

        private static void SetSigningInfoStampSettings(Settings settings,
            GrapeCity.QuaveRen.Export.Pdf.Settings.SignatureStamp data)
        {
            data.Font = new FontInfo(settings.SignatureStampFontName ?? InternalConstants.DefaultFontName,
                settings.SignatureStampFontSize, settings.SignatureStampFontStyle, FontWeight.Normal);
            data.Text = settings.SignatureStampCustomText;
            // Each ?? keeps the stamp's existing value when the setting is absent.
            data.PageIndex = settings.SignatureStampPageIndex ?? data.PageIndex;
            data.TextColor = settings.SignatureStampTextColor ?? data.TextColor;
            if (settings.SignatureStampImageAlignment != null)
                data.ImageAlignment = settings.SignatureStampImageAlignment.Value;
            if (settings.SignatureStampTextAlignment != null)
                data.TextAlignment = settings.SignatureStampTextAlignment.Value;
            data.ImageRectangle = settings.SignatureStampImageRectangle ?? data.ImageRectangle;
            data.TextRectangle = settings.SignatureStampTextRectangle ?? data.TextRectangle;

            var filePath = settings.SignatureStampImageFileName;
            // The image file's bytes are typed by content and passed through the image converter
            // service. The converted stream is then loaded as the stamp image. An empty or missing
            // path leaves the image as it was.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                byte[] bts = File.ReadAllBytes(filePath);
                var mimeType = ImageHelper.GetMimeType(bts);
                var imageInfo = ImageConverterService.Instance.Convert(
                    new ImageInfo(new MemoryStream(bts), mimeType)
                    );
                data.Image = Image.FromStream(imageInfo.Stream);
            }
            data.Bounds = settings.SignatureStampBounds ?? data.Bounds;

            data.VisibilityType = settings.SignatureVisibilityType;
        }

        private static void SetRenderingSettings(
            Settings settings,
            GrapeCity.QuaveRen.Export.Pdf.Settings.RenderingInfo renderingInfo,
            PageControllerSettings pageInfo)
        {
            // The bool setting picks Optimal or NoCompression.
            renderingInfo.Compression = settings.Compression ? CompressionLevel.Optimal : CompressionLevel.NoCompression;
            // Pagination goes to the page controller settings rather than to the rendering info.
            pageInfo.IsPaginated = settings.Pagination;
        }
    }
}
