/*
 * Builds the tagged-PDF structure tree while a report is rendered, through extension methods on
 * the tree root that open and close nested nodes in matched pairs. The nesting is an optional
 * Document node, then a Page node, then Section and control or link nodes, and each End call
 * closes whatever node is current. Because of that, callers must close nodes in the reverse order
 * they opened them. Controls either get a plain structure node or a marked-content node that is
 * also bracketed on the page with BeginMark and EndMark. Role-map entries translate the custom
 * element types into standard PDF roles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataDynamics.JaldaFen.PdfEngine;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;

namespace GrapeCity.QuaveRen.Export.Pdf.AR
{
    internal static class PdfStructTreeRootExtension
    {
        /// <summary>
        /// These strings become element types in the tree, and CreateRoleMap maps Page and Section
        /// to standard roles.
        /// </summary>
        private const string SectionTag = "Section";
        private const string PageTag = "Page";
        private const string DocumentTag = "Document";
        private const string DefaultMapTag = "Figure";

        /// <summary>
        /// Controls of these types get a plain structure node instead of marked content, except on
        /// PDF/UA pages.
        /// </summary>
        private static readonly HashSet<ControlType> IgnoredControlTypes = new HashSet<ControlType>
        {
            ControlType.TextBox,
            ControlType.Picture,
            ControlType.Shape,
            ControlType.BarCode,
            ControlType.CheckBox,
            ControlType.SubReport,
        };

        /// <summary>
        /// Every method here except CreateRoleMap returns at once when the root is null, so callers
        /// can pass a null root when no tagging is wanted.
        /// </summary>
        public static void StartSection(this PdfStructureTreeRoot root, string sectionName)
        {
            if (root == null)
            {
                return;
            }

            root.StartNode(SectionTag, sectionName);
        }

        public static void EndSection(this PdfStructureTreeRoot root)
        {
            if (root == null)
            {
                return;
            }

            root.EndNode();
        }

        /// <summary>
        /// Must be paired with EndPage using the same flag. The Section opened here carries the
        /// title that EndPage saved when the previous page ended inside an open section.
        /// </summary>
        public static void StartPage(this PdfStructureTreeRoot root, bool withDocumentNode)
        {
            if (root == null)
            {
                return;
            }

            if (withDocumentNode)
            {
                root.StartNode(DocumentTag, null);
            }

            root.StartNode(PageTag, null);

            if (root.LastContainerTitle != null)
            {
                root.StartNode(SectionTag, root.LastContainerTitle);
            }
        }

        public static void EndPage(this PdfStructureTreeRoot root, bool withDocumentNode)
        {
            if (root == null)
            {
                return;
            }

            root.LastContainerTitle = null;

            // A section still open at page end is closed and its title kept. For example, a
            // section titled Detail that spans two pages becomes two Section nodes titled Detail,
            // one under each Page node.
            if (root.CurrentNode is PdfStructureElement element && element.ElemType == SectionTag)
            {
                root.LastContainerTitle = element.Title;
                root.EndSection();
            }

            root.EndNode();

            // Runs after the Page node is closed, so marked-content ids start again on each page.
            root.ResetMcid();

            if (withDocumentNode)
            {
                root.EndNode();
            }
        }

        /// <summary>
        /// Gives null for a null root, otherwise the reference from StartLinkNode. The link node
        /// stays current until EndLink.
        /// </summary>
        public static PdfObjectReference StartLink(this PdfStructureTreeRoot root, RectangleF bounds, string uri)
        {
            if (root == null)
            {
                return null;
            }

            return root.StartLinkNode(bounds, uri);
        }

        public static void EndLink(this PdfStructureTreeRoot root)
        {
            if (root == null)
            {
                return;
            }

            root.EndNode();
        }

        public static void StartControl(this PdfStructureTreeRoot root, PsPage page, RectangleF bounds, ControlType controlType, string name, string altText)
        {
            if (root == null)
            {
                return;
            }

            string type = controlType.ToString();

            // Each control type not yet in the role map is added as Figure, and existing entries
            // such as those from CreateRoleMap are kept.
            if (!root.RoleMap.ContainsKey(type))
            {
                root.RoleMap.Add(type, DefaultMapTag);
            }

            // A TextBox on a page that is not PDF/UA gets a plain node, while the same TextBox on
            // a PDF/UA page gets a mark node. None always gets a plain node.
            if (controlType == ControlType.None || (IgnoredControlTypes.Contains(controlType) && !page.IsPdfUa))
            {
                root.StartNode(bounds, type, name, altText);
            }
            else
            {
                root.StartMarkNode(bounds, controlType, name, altText);

                // Marked content starts only when a mark element is current. EndControl tests the
                // same condition, so BeginMark and EndMark stay balanced.
                if (!(root.CurrentNode is PdfStructureMarkElement markElement))
                {
                    return;
                }

                page.BeginMark(markElement);
            }
        }

        public static void SetControlText(this PdfStructureTreeRoot root, string text)
        {
            if (root == null)
            {
                return;
            }

            if (!(root.CurrentNode is PdfStructureMarkElement element))
            {
                return;
            }

            // Non-empty text becomes ActualText and clears AltText, while null or empty text
            // leaves both unchanged.
            if (!string.IsNullOrEmpty(text))
            {
                element.ActualText = text;
                element.AltText = null;
            }
        }

        public static void EndControl(this PdfStructureTreeRoot root, PsPage page)
        {
            if (root == null)
            {
                return;
            }

            // This mirrors StartControl, which began a mark only for a current mark element.
            if (root.CurrentNode is PdfStructureMarkElement)
            {
                page.EndMark();
            }

            root.EndNode();
        }

        /// <summary>
        /// Has no null-root check and uses Add for fixed keys. These entries override the Figure
        /// default because StartControl never replaces an existing key.
        /// </summary>
        public static void CreateRoleMap(this PdfStructureTreeRoot root)
        {
            root.RoleMap.Add(PageTag, "Part");
            root.RoleMap.Add(SectionTag, "Sect");
            root.RoleMap.Add(ControlType.ReportInfo.ToString(), "Caption");
            root.RoleMap.Add(ControlType.Line.ToString(), "Art");
            root.RoleMap.Add(ControlType.Barcode.ToString(), "P");
            root.RoleMap.Add(ControlType.CheckBoxRdl.ToString(), "P");
        }
    }
}
