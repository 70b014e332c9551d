/*
 * Groups seven typed lists of drawing models with a theme, a title, a version number and a
 * visibility flag in one mutable holder. The constructor gives every list an empty instance, so a
 * new object can be added to at once, while theme and title start null, version at 0 and IsVisible
 * false. Each property hands out or replaces the stored reference directly, so adding to a
 * returned list changes this object, and a null assignment is accepted without a check. No copy
 * method exists here, so two holders share a list only when a caller assigns the same list to
 * both.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System;
    using System.Collections.Generic;
    internal class ChartDataSet
    {
        private System.Collections.Generic.List<OoDrawingModel> rows;
        private System.Collections.Generic.List<SheetDrawingModel> columns;
        private System.Collections.Generic.List<SheetDrawingInfo> merges;
        private System.Collections.Generic.List<DrawingContainer> validations;
        private System.Collections.Generic.List<DrawingContainerLite> hyperlinks;
        private System.Collections.Generic.List<DrawingModelCollections> comments;
        private System.Collections.Generic.List<ChartElements> elements;
        private ShapeItemList theme;
        private string title;
        private uint version;
        private bool isVisible;

        /// <summary>
        /// Only the seven lists are created; theme stays null until assigned, so readers of Theme
        /// must expect null.
        /// </summary>
        public ChartDataSet()
        {
            this.elements = new List<ChartElements>();
            this.comments = new List<DrawingModelCollections>();
            this.hyperlinks = new List<DrawingContainerLite>();
            this.validations = new List<DrawingContainer>();
            this.merges = new List<SheetDrawingInfo>();
            this.columns = new List<SheetDrawingModel>();
            this.rows = new List<OoDrawingModel>();
        }

        public System.Collections.Generic.List<OoDrawingModel> Rows { get { return this.rows; } set { this.rows = value; } }
        public System.Collections.Generic.List<SheetDrawingModel> Columns { get { return this.columns; } set { this.columns = value; } }
        public System.Collections.Generic.List<SheetDrawingInfo> Merges { get { return this.merges; } set { this.merges = value; } }
        public System.Collections.Generic.List<DrawingContainer> Validations { get { return this.validations; } set { this.validations = value; } }
        public System.Collections.Generic.List<DrawingContainerLite> Hyperlinks { get { return hyperlinks; } set { hyperlinks = value; } }
        public System.Collections.Generic.List<DrawingModelCollections> Comments { get { return comments; } set { comments = value; } }
        public System.Collections.Generic.List<ChartElements> Elements { get { return elements; } set { elements = value; } }
        public ShapeItemList Theme { get { return theme; } set { theme = value; } }
        public string Title { get { return title; } set { title = value; } }
        public uint Version { get { return version; } set { version = value; } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
    }
}
