/*
 * Produces a Word document from a report and writes the package straight into the caller's stream.
 * Render opens one WordprocessingDocument over that stream and runs a fixed series of writers over
 * it. Closing the document writes the package out, and only then is the stream patched and, if a
 * password is set, replaced with an encrypted copy.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.SpreadBuilder;
using DocumentFormat.OpenXml;

namespace GrapeCity.QuaveRen.Export.Word.Docx
{
    public static class DocxRenderer
    {
        public static void Render(IReport report, Stream stream, GrapeCity.QuaveRen.Export.Word.Page.Settings wordSettings)
        {
            Report reportItem = ((IServiceProvider)report).GetService(typeof(Report)) as Report;
            bool autoUpdateFlag = wordSettings.TOCAutoUpdate;
            // The TOC auto-update setting decides whether the package is created as a
            // macro-enabled document.
            using (WordprocessingDocument wordDocument = CreateDocument(stream, autoUpdateFlag))
            {
                Fonts.Write(wordDocument, report, reportItem);
                Headers.Write(wordDocument, report, reportItem);
                PreRender.Write(wordDocument, report, wordSettings);
                StyleManager.Write(wordDocument, wordSettings);
                OutlineSortManager.Write(wordDocument, wordSettings);
                HeaderManager.Write(wordDocument, wordSettings);
                BodyPart.Write(wordDocument, wordSettings);
            }
            // Patching and encryption come after the using block because they need the finished
            // package bytes, which exist only once the document is disposed.
            StreamPatcher.Patch(stream);
            Encrypt(stream, wordSettings.SecuritySettings);
        }

        private static WordprocessingDocument CreateDocument(Stream stream, bool macroEnabled)
        {
            var docType = macroEnabled ? WordprocessingDocumentType.MacroEnabledDocument : WordprocessingDocumentType.Document;
            // The final true turns on autosave, so disposing the document saves its parts into the
            // stream.
            var document = WordprocessingDocument.Create(stream, docType, true);
            document.AddMainDocumentPart().Document = new Document();
            return document;
        }


        private static void Encrypt(Stream stream, WordSecurity securitySettings)
        {
            if(!string.IsNullOrEmpty(securitySettings.Password))
            {
                using (MemoryStream tempMemoryStream = new MemoryStream())
                {
                    EncryptedOpenXmlTools.Export(stream, tempMemoryStream, securitySettings.Password);
                    // put back encrypted memory stream to the original stream
                    stream.Position = 0;
                    tempMemoryStream.WriteTo(stream);
                    // Truncation matters when the encrypted copy is shorter than the package it
                    // replaces, since otherwise unencrypted bytes would remain after it.
                    stream.SetLength(tempMemoryStream.Length);
                }
            }
        }
    }
}
