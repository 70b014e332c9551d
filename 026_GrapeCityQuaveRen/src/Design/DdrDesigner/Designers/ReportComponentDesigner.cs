using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.ReportsCore.Tools;

using ARPgReports = GrapeCity.QuaveRen.PageReportModel;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using BorderStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BorderStyle;
using DesignerActionListCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListCollection;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionService = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;
using DesignerActionItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItem;
using DesignerActionMethodItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionMethodItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

using GrapeCity.QuaveRen.Design.ArDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Used as a base to <see cref="SectionDesigner"/> and <see cref="ReportItemDesigner"/>. 
    /// Responsible for widgets synchronization. 
    /// </summary>
    public abstract partial class ReportComponentDesigner : Control, IDesigner, IDesignerFilter
    {
        private DesignerActionListCollection _actionLists;
        private Glyph controlGlyph;
        private bool renderingObjectsInitialized;
        protected SolidBrush bgBrush;
        protected ComponentBorders cachedBorderStyles;
        private IComponent _component;
        private DesignerVerbCollection _verbs;
        private bool isDisposed;
        private IARDesignerService _eudService;
        private ITrackSelectionService _trackSelectionService;
        private bool isComponentSelected;
        private readonly Stack _transactionStack;
        private ExpressionEvaluator _expressionEvaluator;
        private IImageLocator _imageLocator;
        private Image _designBackgroundImage;

        /// <summary>
        /// Gets the top position of the component.
        /// </summary>
        public abstract ARPgReports.Length ComponentTop { get; }

        /// <summary>
        /// Gets the left position of the component.
        /// </summary>
        public abstract ARPgReports.Length ComponentLeft { get; }

        /// <summary>
        /// Gets the width of the component.
        /// </summary>
        public abstract ARPgReports.Length ComponentWidth { get; }

        /// <summary>
        /// Gets the height of the component.
        /// </summary>
        public abstract ARPgReports.Length ComponentHeight { get; }

        internal DesignerCultureService DesignerCultureService { get; private set; }
       
        #region SECTION 1.  Content Structure

        /// <summary>
        /// Gets the collections of DesignerActionLists  for this component designer.
        /// </summary>
        public virtual DesignerActionListCollection ActionLists
        {
            get { return _actionLists; }
        }

        /// <summary>
        /// Gets the parent designer object for this component designer.
        /// </summary>
        public ReportComponentDesigner Parent
        {
            get
            {
                // Walks the Windows Forms control chain rather than the component model, so a
                // plain control between two designers is skipped and the nearest designer ancestor
                // is returned; null when none exists.
                for (Control control = base.Parent; control != null; control = control.Parent)
                {
                    ReportComponentDesigner parent = control as ReportComponentDesigner;

                    if (parent != null)
                        return parent;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets whether parent has grid UI.
        /// </summary>
        internal bool IsParentGrid
        {
            get
            {
                return Parent is IGridUIAdapter || Parent is TablixDesigner;
            }
        }

        /// <summary>
        /// Gets the cell size beginning of its location in parent.
        /// </summary>
        internal void GetParentCellSize(out ARPgReports.Length availableWidth, out ARPgReports.Length availableHeight)
        {
            TablixDesigner tableDesigner = Parent as TablixDesigner;
            if (tableDesigner != null)
            {
                // First throws if the table view model holds no cell for this component, so
                // callers must only ask while the item sits in the table.
                var cell = tableDesigner.ViewModel.Cells.First(c => c.ReportItem == Component);
                availableWidth = tableDesigner.ViewModel.GetColumnIntervalLength(cell.StartColumnIndex, cell.EndColumnIndex);
                availableHeight = tableDesigner.ViewModel.GetRowIntervalLength(cell.StartRowIndex, cell.EndRowIndex);
            }
            else if (Parent is IGridUIAdapter && Component is ARPgReports.ReportItem)
            {
                var gridAdapter = Parent as IGridUIAdapter;
                var cell = gridAdapter.GridUI.GetIemCell((ARPgReports.ReportItem)Component);
                availableWidth = gridAdapter.GridUI.GetColumnsWidthLength(cell.FirstColumn, cell.NumberOfColumns);
                availableHeight = gridAdapter.GridUI.GetRowsHeightLength(cell.FirstRow, cell.NumberOfRows);
            }
            else
                availableWidth = availableHeight = ARPgReports.Length.Zero;
        }

        /// <summary>
        /// Updates grid.
        /// </summary>
        internal void UpdateGrid()
        {
            // Both checks run independently, so a designer that is both a grid adapter and a
            // tablix refreshes both views.
            if (this is IGridUIAdapter)
                (this as IGridUIAdapter).Update();
            if (this is TablixDesigner)
                (this as TablixDesigner).ViewModel.Update(false, false);
        }
        #endregion

        #region SECTION 2. Control glyph

        /// <summary>
        /// Gets the value indicates whether the component's design background is transparent.
        /// </summary>
        internal virtual bool IsTransparent { get { return false; } }
        /// <summary>
        /// Gets the value indicates whether the parent designer's background is transparent.
        /// </summary>
        internal virtual bool IsTransparentParent { get { return false; } }

        /// <summary>
        /// Indicates designer being a container - can contain other rerport items
        /// </summary>
        public virtual bool SupportsComposition
        {
            get
            {
                return Utils.ItemSupportsComposition(Component as ARPgReports.IReportComponent);
            }
            // The setter ignores the value; composition support always comes from the component
            // type.
            set
            {
            }
        }

		/// <summary>
		/// Gets or sets ControlBodyGlyph.
		/// </summary>
      public virtual Glyph ControlGlyph
        {
            get
            {
                // Created lazily on first access, so BehaviorService must already be set by
                // Initialize or the glyph is built with a null service.
                if (this.controlGlyph == null)
                    this.controlGlyph = new ControlBodyGlyph(BehaviorService, this, null);
                return this.controlGlyph;
            }
        }

        /// <summary>
        /// Returns the collections of glyphs that are used to represent all aspects of a component.
        /// </summary>
        /// <returns>The collections of glyphs.</returns>
        public virtual GlyphCollection GetDefaultGlyphs()
        {
            GlyphCollection glyphs = new GlyphCollection();
            if (this.ControlGlyph != null)
                glyphs.Add(this.ControlGlyph);
            return glyphs;
        }
        #endregion

        #region 3. SynchronizeWith* - Synchronizes drop-down panel widgets with the component
        #region 3.1. SynchronizeWithDesigner - Synchronizes widgets with the component designer
        /// <summary>
        /// Synchronizes diver's properties with the widgets if there are any
        /// </summary>
        /// <remarks>Do not call directly. Called via <see cref="BehaviorService"/></remarks>
        public virtual void SynchronizeWithDesigner()
        { }
        #endregion
        #region 3.2. SynchronizeWithComponent - Synchronizes widgets with component
        /// <summary>
        /// Synchronizes widgets with component
        /// </summary>
        public virtual void SynchronizeWithComponent() { }
        #endregion
        #endregion
        #region 4. Do - Component's command execution
        #region 4.2. Do* - Provides strictly typed wrappers above Execute method
        #region DoDefaultAction
        /// <summary>
        /// Does default actions
        /// </summary>
        public virtual void DoDefaultAction() { }
        #endregion
        #endregion
        #endregion

        #region Redundant code
        /// <summary>
        /// Dirty the ControlGlyph's selection frame to make it repaint soon
        /// </summary>
        protected virtual void InvalidateSelectionGlyph()
        {
            ControlBodyGlyph glyph = ControlGlyph as ControlBodyGlyph;
            if (glyph != null && BehaviorService != null)
                BehaviorService.Invalidate(glyph.GetSelectionFrameBounds());
        }

        #region MinimalSize, MaximalSize and MaximalLocation

        /// <summary>
        /// Gets the minimum size of items.
        /// By default getting the value from the underlied type.
        /// </summary>
        protected internal virtual DesignSize MinimalSize
        {
            get
            {
                // The default empty size means no minimum is imposed.
                return new DesignSize();
            }
        }
        /// <summary>
        /// Gets the maximum size for the item
        /// </summary>
        protected internal virtual DesignSize MaximalSize
        {
            get
            {
                ReportComponentDesigner parent = Parent;
                if (parent == null)
                    return new DesignSize();

                // An empty result from the parent means the parent is unbounded, and that
                // propagates down as an empty size for this item too.
                DesignSize bouds = parent.MaximalSize;
                if (bouds == DesignSize.Empty)
                    return new DesignSize();

                // The room left is the parent's limit minus this item's offset, e.g. a 5in limit
                // and 1in left gives 4in maximum width.
                return new DesignSize(bouds.Width - ComponentLeft, bouds.Height - ComponentTop);
            }
        }
        /// <summary>
        /// Gets the maximum location for the item
        /// </summary>
        internal virtual DesignPoint MaximalLocation
        {
            get
            {
                ReportComponentDesigner parent = Parent;
                if (parent == null)
                    return new DesignPoint();

                DesignSize bouds = parent.MaximalSize;
                if (bouds == DesignSize.Empty)
                    return new DesignPoint();

                // Uses the fixed size where the component has one, so the maximum location keeps
                // the whole item inside the parent's bounds.
                DesignSize size = Utils.GetFixedSize(Component, new DesignSize(ComponentWidth, ComponentHeight));
                return new DesignPoint(bouds.Width - size.Width, bouds.Height - size.Height);
            }
        }

        #endregion
        #region Style
        /// <summary>
        /// Updates design time display of rendering objects
        /// </summary>
        protected void EnsureRenderingObjects()
        {
            if (!renderingObjectsInitialized)
                UpdateRenderingObjects();
        }
        /// <summary>
        /// Updates design time display of rendering objects
        /// </summary>
        protected virtual void UpdateRenderingObjects()
        {
            // Always frees the old brush first, so a rebuild never leaks a brush even when the
            // style designer is missing.
            DeleteRenderingObjects();
            // Without a style designer the flag stays false, so every later access retries the
            // rebuild.
            if (StyleDesigner == null)
                return;

            Color cBackground = GetBackgroundColor();
            if (!(cBackground.IsEmpty || cBackground == Color.Transparent))
            {
                try
                {
                    // Setting BackColor throws ArgumentException for colors the control cannot
                    // take, which leaves the item transparent instead of failing the paint.
                    BackColor = cBackground;
                    this.bgBrush = new SolidBrush(BackColor);
                }
                catch (ArgumentException)
                {//some booger name passed as ARGB code, defaulting to transparent
                    this.bgBrush = null;
                }
            }
            else
            {//empty or "Transparent" color name - transparent
                BackColor = Color.Empty;
                this.bgBrush = null;
            }
            // Borders are rebuilt together with the brush, so one invalidation refreshes both.
            this.cachedBorderStyles = InitializeBorderStyles();
            // Set last, so an exception above makes the next EnsureRenderingObjects call try
            // again.
            this.renderingObjectsInitialized = true;
        }
        /// <summary>
        /// Frees design time display objects allocated for background color/image and border styles
        /// </summary>
        protected internal virtual void DeleteRenderingObjects()
        {
            if (this.bgBrush != null)
            {
                this.bgBrush.Dispose();
                this.bgBrush = null;
            }
            // Clearing the flag is what forces the next BackgroundBrush or BorderStyles read to
            // rebuild; deleting without clearing it would leave a null brush cached.
            this.renderingObjectsInitialized = false;
        }
        /// <summary>
        /// Background brush to solidly fill the body with as dictated by the report design
        /// </summary>
        public virtual SolidBrush BackgroundBrush
        {
            get
            {
                EnsureRenderingObjects();
                return this.bgBrush;
            }
        }
        /// <summary>
        /// Returns the background color
        /// </summary>
        /// <returns>Color for the background, may return empty or "Transparent" named color</returns>
        public virtual Color GetBackgroundColor()
        {
            string name = string.Empty;
            // Only items that shadow BackgroundColor are asked; the others yield an empty string,
            // which gives the empty (transparent) color.
            if (ShadowProperties["BackgroundColor"] != null)
            {
                if (StyleDesigner != null)
                    name = Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.BackgroundColor);
            }
            return Utils.ColorFromString(name);
        }
     

        /// <summary>
        /// A struct that defines a simple container for data related to report item borders.
        /// </summary>
        public struct ComponentBorders
        {
            /// <summary>
            /// Widths are in display pixels once converted by the designer; a width forced to zero
            /// by a "None" or empty style later makes the style and color getters fall back to
            /// defaults.
            /// </summary>
            private readonly int leftWidth;
            private readonly int topWidth;
            private readonly int rightWidth;
            private readonly int bottomWidth;

            
            private BorderStyle leftStyle;
            private BorderStyle topStyle;
            private BorderStyle bottomStyle;
            private BorderStyle rightStyle;

            private readonly Color leftColor;
            private readonly Color topColor;
            private readonly Color rightColor;
            private readonly Color bottomColor;
            /// <summary>
            /// The default color - silver
            /// </summary>
            public static readonly Color DefaultColor = Color.Silver;

            /// <summary>
            /// With alwaysShow a zero-width border still reports 1, so a borderless item keeps a
            /// visible outline on the design surface; sections pass false and show nothing.
            /// </summary>
            private readonly int minWidth; //used to suppress grid display

            /// <summary>
            /// Create border info
            /// </summary>
            /// <param name="leftWidth"></param>
            /// <param name="topWidth"></param>
            /// <param name="rightWidth"></param>
            /// <param name="bottomWidth"></param>
            /// <param name="leftStyle"></param>
            /// <param name="topStyle"></param>
            /// <param name="rightStyle"></param>
            /// <param name="bottomStyle"></param>
            /// <param name="leftColor"></param>
            /// <param name="topColor"></param>
            /// <param name="rightColor"></param>
            /// <param name="bottomColor"></param>
            /// <param name="alwaysShow"></param>
            public ComponentBorders(int leftWidth, int topWidth, int rightWidth, int bottomWidth,
                string leftStyle, string topStyle, string rightStyle, string bottomStyle,
                Color leftColor, Color topColor, Color rightColor, Color bottomColor, bool alwaysShow)
            {
                // Widths are computed before styles because a "None" or empty style must zero the
                // width whatever width was given.
                this.leftWidth = FromWidthAndStyle(leftWidth, leftStyle);
                this.topWidth = FromWidthAndStyle(topWidth, topStyle);
                this.rightWidth = FromWidthAndStyle(rightWidth, rightStyle);
                this.bottomWidth = FromWidthAndStyle(bottomWidth, bottomStyle);

                this.leftStyle = StyleFromString(leftStyle);
                this.rightStyle = StyleFromString(rightStyle);
                this.topStyle = StyleFromString(topStyle);
                this.bottomStyle = StyleFromString(bottomStyle);

                this.leftColor = leftColor;
                this.topColor = topColor;
                this.rightColor = rightColor;
                this.bottomColor = bottomColor;
                this.minWidth = alwaysShow ? 1 : 0;
            }

            /// <summary>
            /// Create Border info from component info assuming alwaysShow is true
            /// </summary>
            /// <param name="leftWidth"></param>
            /// <param name="topWidth"></param>
            /// <param name="rightWidth"></param>
            /// <param name="bottomWidth"></param>
            /// <param name="leftStyle"></param>
            /// <param name="topStyle"></param>
            /// <param name="rightStyle"></param>
            /// <param name="bottomStyle"></param>
            /// <param name="leftColor"></param>
            /// <param name="topColor"></param>
            /// <param name="rightColor"></param>
            /// <param name="bottomColor"></param>
            public ComponentBorders(int leftWidth, int topWidth, int rightWidth, int bottomWidth,
                string leftStyle, string topStyle, string rightStyle, string bottomStyle,
                Color leftColor, Color topColor, Color rightColor, Color bottomColor)
                : this(leftWidth, topWidth, rightWidth, bottomWidth, leftStyle, topStyle, rightStyle, bottomStyle, leftColor, topColor, rightColor, bottomColor, true)
            {
            }

            /// <summary>
            /// Gets left width
            /// </summary>
            public int LeftWidth
            {
                get
                {
                    // For example a stored width of 0 with alwaysShow gives 1, and a width of 3
                    // stays 3.
                    return Math.Max(minWidth, leftWidth);
                }
            }

            /// <summary>
            /// Gets top width
            /// </summary>
            public int TopWidth
            {
                get
                {
                    return Math.Max(minWidth, topWidth);
                }
            }

            /// <summary>
            /// Gets right width
            /// </summary>
            public int RightWidth
            {
                get
                {
                    return Math.Max(minWidth, rightWidth);
                }
            }

            /// <summary>
            /// Gets bottom width
            /// </summary>
            public int BottomWidth
            {
                get
                {
                    return Math.Max(minWidth, bottomWidth);
                }
            }
            
            internal BorderStyle LeftStyle
            {
                get
                {
                    // Zero-width borders are drawn as the solid outline in the default color;
                    // these tests use the raw width, not the alwaysShow minimum.
                    if (leftWidth == 0)
                        return BorderStyle.Solid;
                    return leftStyle;
                }
            }

            internal BorderStyle TopStyle
            {
                get
                {
                    if (topWidth == 0)
                        return BorderStyle.Solid; // When BorderWidth==0, do nothing.    
                    return topStyle;
                }
            }

            internal BorderStyle BottomStyle
            {
                get
                {
                    if (bottomWidth == 0)
                        return BorderStyle.Solid; // When BorderWidth==0, do nothing.    
                    return bottomStyle;
                }
            }

            internal BorderStyle RightStyle
            {
                get
                {
                    if (rightWidth == 0)
                        return BorderStyle.Solid; // When BorderWidth==0, do nothing.    
                    return rightStyle;
                }
            }         

            /// <summary>
            /// Gets Color for the left border
            /// </summary>
            public Color LeftColor
            {
                get
                {
                    // A hidden border is outlined in silver rather than in its configured color.
                    if (leftWidth == 0)
                        return DefaultColor;
                    return leftColor;
                }
            }

            /// <summary>
            /// Gets Color for the top border
            /// </summary>
            public Color TopColor
            {
                get
                {
                    if (topWidth == 0)
                        return DefaultColor;
                    return topColor;
                }
            }

            /// <summary>
            /// Gets Color for the right border
            /// </summary>
            public Color RightColor
            {
                get
                {
                    if (rightWidth == 0)
                        return DefaultColor;
                    return rightColor;
                }
            }

            /// <summary>
            /// Gets Color for the bottom border
            /// </summary>
            public Color BottomColor
            {
                get
                {
                    if (bottomWidth == 0)
                        return DefaultColor;
                    return bottomColor;
                }
            }

            /// <summary>
            /// Gets width for the border
            /// </summary>
            /// <param name="borders"><see cref="Border"/> flags</param>
            /// <returns>Width in 1/100 inch</returns>
            public int GetWidth(Border borders)
            {
                switch (borders)
                {
                    case Border.Left:
                        return LeftWidth;
                    case Border.Top:
                        return TopWidth;
                    case Border.Right:
                        return RightWidth;
                    case Border.Bottom:
                        return BottomWidth;
                    default:
                        // Any value outside the four sides gives 0, a null color or Solid, never
                        // an exception.
                        return 0;
                }
            }
            /// <summary>
            /// Gets color for the border
            /// </summary>
            /// <param name="borders"><see cref="Border"/> flags</param>
            /// <returns>Value of the <see cref="Color"/> property</returns>
            public Color GetColor(Border borders)
            {
                switch (borders)
                {
                    case Border.Left:
                        return LeftColor;
                    case Border.Top:
                        return TopColor;
                    case Border.Right:
                        return RightColor;
                    case Border.Bottom:
                        return BottomColor;
                    default:
                        return Color.Empty;
                }
            }

            internal BorderStyle GetStyle(Border border)
            {
                switch (border)
                {
                    case Border.Left:
                        return LeftStyle;
                    case Border.Top:
                        return TopStyle;
                    case Border.Right:
                        return RightStyle;
                    case Border.Bottom:
                        return BottomStyle;
                    default:
                        return BorderStyle.Solid;
                }
            }

            private static BorderStyle StyleFromString(string style)
            {
                // Matching ignores case and accepts the short forms "Dot" and "Dash";
                // "Transparent" gives None, and any unknown name falls back to Solid.
                if (string.IsNullOrEmpty(style))
                    return BorderStyle.Solid;
                if (string.Compare("Dotted", style, true, CultureInfo.InvariantCulture) == 0 || string.Compare("Dot", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Dotted;
                if (string.Compare("Dashed", style, true, CultureInfo.InvariantCulture) == 0 || string.Compare("Dash", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Dashed;
                if (string.Compare("Double", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Double;
                if (string.Compare("Groove", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Groove;
                if (string.Compare("Ridge", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Ridge;
                if (string.Compare("Inset", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Inset;
                if (string.Compare("WindowInset", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.WindowInset;
                if (string.Compare("Outset", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.Outset;
                if (string.Compare("Transparent", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.None;
                if (string.Compare("DashDot", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.DashDot;
                if (string.Compare("DashDotDot", style, true, CultureInfo.InvariantCulture) == 0)
                    return BorderStyle.DashDotDot;
                return BorderStyle.Solid; //backup
            }
            private static int FromWidthAndStyle(int width, string style)
            {
                // The style must not be null here; callers pass string.Empty when no style is set.
                if (style.Length == 0 || string.Compare(style, "None", true, CultureInfo.InvariantCulture) == 0)
                    return 0;
                return width;
            }
        }
        /// <summary>
        /// Defines which border to ask about.
        /// </summary>
        public enum Border
        {
            /// <summary>
            /// Left border
            /// </summary>
            Left,
            /// <summary>
            /// Top Border
            /// </summary>
            Top,
            /// <summary>
            /// Right Border
            /// </summary>
            Right,
            /// <summary>
            /// Bottom border
            /// </summary>
            Bottom
        };
        /// <summary>
        /// Gets the border info to use for rendering.
        /// </summary>
        public virtual ComponentBorders BorderStyles
        {
            get
            {
                EnsureRenderingObjects();
                return this.cachedBorderStyles;
            }
        }
        /// <summary>
        /// Construct border info to suit for rendering
        /// </summary>
        /// <returns><see cref="ComponentBorders"/> structure initialized to fit current report item</returns>
        protected virtual ComponentBorders InitializeBorderStyles()
        {
          // initialStyles is not read again; each section below checks StyleDesigner on its own.
          var initialStyles = StyleDesigner;

            //border widths
            IBorderWidth width = null;
            // Only the properties the designer shadows are read; an unshadowed group keeps its
            // zero, empty color or empty style defaults.
            if (ShadowProperties["BorderWidth"] != null)
            {
                if (StyleDesigner != null)
                    width = StyleDesigner.ComputedStyle.BorderWidth;
            }

            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;

            if (width != null)
            {
                left = GetWidthFromStyle(width, Border.Left);
                top = GetWidthFromStyle(width, Border.Top);
                right = GetWidthFromStyle(width, Border.Right);
                bottom = GetWidthFromStyle(width, Border.Bottom);
            }

            //border color
            IBorderColor color = null;
            if (ShadowProperties["BorderColor"] != null)
            {
                if(StyleDesigner != null)
                color = StyleDesigner.ComputedStyle.BorderColor;
            }

            Color leftColor = Color.Empty;
            Color topColor = Color.Empty;
            Color rightColor = Color.Empty;
            Color bottomColor = Color.Empty;
            if (color != null)
            {
                leftColor = GetColorFromStyle(color, Border.Left);
                topColor = GetColorFromStyle(color, Border.Top);
                rightColor = GetColorFromStyle(color, Border.Right);
                bottomColor = GetColorFromStyle(color, Border.Bottom);
            }

            //border style
            IBorderStyle style = null;
            if (ShadowProperties["BorderStyle"] != null)
            {
                if (StyleDesigner != null)
                    style = StyleDesigner.ComputedStyle.BorderStyle;
            }

            string leftStyle = string.Empty;
            string topStyle = string.Empty;
            string rightStyle = string.Empty;
            string bottomStyle = string.Empty;
            if (style != null)
            {
                // Each side falls back to the Default expression when its own style is empty or
                // "None".
                leftStyle = EvaluateBorderStyle(style.Left, style.Default);
                topStyle = EvaluateBorderStyle(style.Top, style.Default);
                rightStyle = EvaluateBorderStyle(style.Right, style.Default);
                bottomStyle = EvaluateBorderStyle(style.Bottom, style.Default);

            }
            return new ComponentBorders(left, top, right, bottom,
                leftStyle, topStyle, rightStyle, bottomStyle,
                leftColor, topColor, rightColor, bottomColor, !(this is SectionDesigner));
        }
        private Color GetColorFromStyle(IBorderColor borderColor, Border border)
        {
            ExpressionInfo borderColorExpression;
            switch (border)
            {
                case Border.Left:
                    borderColorExpression = borderColor.Left; break;
                case Border.Top:
                    borderColorExpression = borderColor.Top; break;
                case Border.Right:
                    borderColorExpression = borderColor.Right; break;
                case Border.Bottom:
                    borderColorExpression = borderColor.Bottom; break;
                default: borderColorExpression = null; break;
            }
            // An empty side color falls back to the Default color expression.
            string color = Evaluator.EvaluateAsString(borderColorExpression);
            if (color.Length == 0)
            {
                color = Evaluator.EvaluateAsString(borderColor.Default);
            }
            Color result;
            if (color.Length > 0)
            {
                try
                {
                    // ColorTranslator.FromHtml throws on names it cannot parse; such colors become
                    // empty instead of breaking rendering.
                    result = ColorTranslator.FromHtml(color);
                }
                catch
                {
                    result = Color.Empty;
                }
            }
            else
            {
                return Color.Empty;
            }
            return result;
        }
        private int GetWidthFromStyle(IBorderWidth borderWidth, Border border)
        {
            ExpressionInfo borderWidthExpression;
            switch (border)
            {
                case Border.Left:
                    borderWidthExpression = borderWidth.Left; break;
                case Border.Top:
                    borderWidthExpression = borderWidth.Top; break;
                case Border.Right:
                    borderWidthExpression = borderWidth.Right; break;
                case Border.Bottom:
                    borderWidthExpression = borderWidth.Bottom; break;
                default: borderWidthExpression = null; break;
            }

            // An empty per-side width falls back to the Default width.
            if (Utils.IsEmptyExpression(borderWidthExpression))
                borderWidthExpression = borderWidth.Default;
            
            var val = new ARPgReports.Length(Evaluator.EvaluateAsString(borderWidthExpression));
            // Left and right widths are converted on the horizontal axis and top and bottom on the
            // vertical, so non-square display scaling stays correct.
            if (border == Border.Left || border == Border.Right)
            {
                return ConversionService.ToDisplayWidth(val);
            }
            return ConversionService.ToDisplayHeight(val);
        }
        private string EvaluateBorderStyle(ExpressionInfo expression, ExpressionInfo defaultStyle)
        {
            string style = Evaluator.EvaluateAsString(expression);
            // An explicit "None" on a side also takes the default, so a per-side None cannot hide
            // a border whose default style is visible.
            if (style.Length == 0 || string.Compare(style, "None", true, CultureInfo.InvariantCulture) == 0)
                style = Evaluator.EvaluateAsString(defaultStyle);
            return style;
        }
        #endregion
        #endregion

        #region IDesigner interface
        /// <summary>
        /// Gets the component that is being designed.
        /// </summary>
        public IComponent Component
        {
            get { return _component; }
        }

        /// <summary>
        /// Initializes the designer with the specified component
        /// </summary>
        /// <param name="component"></param>
        public virtual void Initialize(IComponent component)
        {
            this._component = component;
            // Opaque with user paint means the designer paints its whole background itself.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();

            DesignerActionService das = GetService(typeof(DesignerActionService)) as DesignerActionService;
            // Without the action service Initialize stops here, so every service property and
            // event subscription below stays null.
            if (das == null)
                return;

            this._actionLists = new DesignerActionListCollection(component, das);
            ActionLists.Add(new ReportComponentActionList(this));

            BehaviorService = GetService(typeof(BehaviorService)) as BehaviorService;
            ConversionService = GetService(typeof(ConversionService)) as ConversionService;
            MasterContentService = GetService(typeof(ARPgReports.IMasterContentService)) as ARPgReports.IMasterContentService;
            SelectionService = GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
            UndoService = GetService(typeof(UndoService)) as UndoService;
            NotificationService = GetService(typeof(CoreNotificationService)) as CoreNotificationService;
            if (NotificationService != null)
            {
                // These handlers must be removed in Dispose or the notification service keeps the
                // designer alive.
                NotificationService.ComponentChanged += OnComponentChanged;
                NotificationService.SelectionChanged += SynchronizeSelectionHandler;
                NotificationService.ScaleChanged += OnScaleChanged;
            }
            // Assumes the designer host is available; a null host here throws.
            this._trackSelectionService = GetDesignerHost().GetService(typeof(ITrackSelectionService)) as ITrackSelectionService;
        }

        /// <summary>
        /// Gets the collection of designer verbs supported by the designer.
        /// </summary>
        public virtual DesignerVerbCollection Verbs
        {
            get
            {
                // Built once; action lists added after the first read are not reflected.
                if (this._verbs == null)
                {
                    this._verbs = new DesignerVerbCollection();
                    DesignerActionListCollection lists = ActionLists;
                    if (lists != null && lists.Count > 0)
                    {
                        foreach (DesignerActionList list in lists)
                        {
                            foreach (DesignerActionItem item in list.GetSortedActionItems())
                            {
                                DesignerActionMethodItem methodItem = item as DesignerActionMethodItem;//include all DesignerVerbs.
                                if (methodItem != null && methodItem.IncludeAsDesignerVerb)
                                {
                                    this._verbs.Add(new DesignerVerb(methodItem.DisplayName, methodItem.Handler, methodItem.CommandID));   
                                }
                            }
                        }
                    }
                    if (this is IWizardProvider)
                    {
                        var packageService = GetService(typeof(IPackageService)) as IPackageService;
                        // The smart panel is opened inside the package's system-aware DPI scope
                        // when the package service exists.
                        var newVerb = new DesignerVerb(CommonResources.OpenSmartPanelLinkText, delegate (object sender, EventArgs args)
                        {
                          if (packageService != null)
                              packageService.RunInSystemAwareDpiScope(OpenSmartPanel);
                          else
                              OpenSmartPanel();
                        });
                        this._verbs.Add(newVerb);
                    }
                }

                return this._verbs;
            }
        }

        /// <summary>
        /// Opens Definition Wizard
        /// </summary>
        protected virtual void OpenSmartPanel()
        {
            DesignerActionUIService actionUIService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (actionUIService != null)
            {
                actionUIService.ShowUI(this.Component);
                this.Focus();
            }
        }

        /// <summary>
        /// Disposes designer
        /// </summary>
        /// <param name="disposing">Determines whether to confirm disposing or stop</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against the second Dispose call that Control's own disposal can trigger.
            if (this.isDisposed)
                return;

            try
            {
                if (disposing)
                {
                    // Transactions still open at dispose are cancelled newest first, so unfinished
                    // edits are rolled back rather than committed.
                    if (this._transactionStack.Count > 0)
                    {
                        while (this._transactionStack.Count > 0)
                        {
                            DesignerTransaction trans = this._transactionStack.Pop() as DesignerTransaction;
                            if (trans != null)
                                trans.Cancel();
                        }
                    }

                    if (NotificationService != null)
                    {
                        NotificationService.ComponentChanged -= OnComponentChanged;
                        NotificationService.SelectionChanged -= SynchronizeSelectionHandler;
                        NotificationService.ScaleChanged -= OnScaleChanged;
                    }

                    if (StyleDesigner != null)
                    {
                        StyleDesigner.Dispose();
                    }
                    DeleteRenderingObjects();
                }
                this.isDisposed = true;

                // IsDisposed is the Control's own flag, separate from isDisposed, so the base is
                // disposed only once.
                if (!this.IsDisposed)
                    base.Dispose(disposing);
            }
            catch
            { }
        }

        internal ReportDesigner ReportDesigner
        {
            get
            {
                var design = GetDesignerHost();
                if (design != null)
                {
                    var rept = design.RootComponent as PageReport;
                    if (rept != null)
                    {
                        // The report designer is looked up through the host from the root page
                        // report's inner report.
                        return design.GetDesigner(rept.Report) as ReportDesigner;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Whether the control will paint itself.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode),
            System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                // Clipping children and siblings stops overlapping designers from painting over
                // each other.
                cp.Style = cp.Style | 0x00010000 /*WS_TABSTOP*/ | 0x02000000 /*WS_CLIPCHILDREN*/ | 0x04000000 /*WS_CLIPSIBLINGS*/;
                return cp;
            }
        }

        /// <summary>
        /// Gets a service from the site.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            // Returns null before Initialize or after the component loses its site, so every
            // service lookup must tolerate null.
            if (this.Component == null || this.Component.Site == null)
            {
                Trace.TraceError("ReportItemDesigner Component not initialized.");
                return null;
            }
            return this.Component.Site.GetService(serviceType);
        }

        /// <summary>
        /// Get <see cref="IDesignerHost"/> service
        /// </summary>
        /// <returns>The obtained service</returns>
        protected IDesignerHost GetDesignerHost()
        {
            return GetService(typeof(IDesignerHost)) as IDesignerHost;
        }
        #endregion

        #region UI Widget interface
        /// <summary>
        /// Cached after the first non-null lookup; a null result is looked up again next time.
        /// </summary>
        internal IARDesignerService EudService => _eudService ?? (_eudService = GetService(typeof(IARDesignerService)) as IARDesignerService);
        
        internal virtual bool RaiseLayoutChanging(LayoutChangeType changeType, string name, object newValue = null, object oldValue = null)
        {
            // Defaults to allowed when no designer service is present; the service can veto
            // through the ref flag.
            bool allowed = true;
            if (EudService != null)
            {
                EudService.OnLayoutChanging(changeType, SelectionType.Control, name, newValue, oldValue, string.Empty, string.Empty, ref allowed);
            }
            return allowed;
        }

        internal virtual void RaiseLayoutChanged(LayoutChangeType changeType)
        {
            if (EudService != null)
                EudService.OnLayoutChanged(changeType);
        }
        #endregion
     
        #region Utilities
        /// <summary>
        /// Whether the design is inside a page report
        /// </summary>
        /// <returns></returns>
        protected PageReport GetReportDefinition()
        {
            IDesignerHost host = GetDesignerHost();
            return (host != null) ? host.RootComponent as PageReport : null;
        }

        /// <summary>
        /// Converts a width and height in twips to display units
        /// </summary>
        /// <param name="width">Width in twips</param>
        /// <param name="height">Height in twips</param>
        /// <returns>A <see cref="Size"/> value in display units</returns>
        protected Size ToDisplaySize(ARPgReports.Length width, ARPgReports.Length height)
        {
            return ConversionService.ToDisplaySize(width, height);
        }

        /// <summary>
        /// Converts a width and height in twips to display units
        /// </summary>
        /// <param name="x">Width in twips</param>
        /// <param name="y">Height in twips</param>
        /// <returns>A <see cref="Point"/> value in display units</returns>
        protected Point ToDisplayPoint(ARPgReports.Length x, ARPgReports.Length y)
        {
            return ConversionService.ToDisplayPoint(x, y);
        }
        #endregion

        #region Services

        #region Behavior service

        /// <summary>
        /// Gets <see cref="BehaviorService"/>
        /// </summary>
        protected internal BehaviorService BehaviorService { get; private set; }

        #endregion
        #region Conversion service

        /// <summary>
        /// Gets <see cref="Tools.ConversionService"/>
        /// </summary>
        protected internal ConversionService ConversionService { get; private set; }

        #endregion
        #region MasterContent service

        /// <summary>
        /// Gets <see cref="ARPgReports.IMasterContentService"/>
        /// </summary>
        protected internal ARPgReports.IMasterContentService MasterContentService { get; private set; }

        #endregion
        #region Selection service

        /// <summary>
        /// Gets <see cref="ICoreSelectionTrackService"/> implementation.
        /// </summary>
        protected internal ICoreSelectionTrackService SelectionService { get; private set; }

        #endregion

        #region NotificationService service

        internal CoreNotificationService NotificationService { get; private set; }


        #endregion
        #region Undo service
        protected internal UndoService UndoService { get; private set; }

        #endregion
        #endregion

        #region Overlap analysis

        internal virtual void OnControlGlyphInitialized()
        {
        }

        /// <summary>
        /// Indicates whether the report item overlaps other ReportItems.
        /// </summary>
        /// <param name="reportItem">The check the overlap for.</param>
        /// <returns></returns>
        protected internal virtual bool IsItemOverlapped(ARPgReports.ReportItem reportItem)
        {
            if (reportItem == null)
                return false;

            var currentContainer = Component as ARPgReports.IReportComponentContainer;
            if (currentContainer == null)
                return false;

            return AreComponentsOverlapped(currentContainer, reportItem);
        }

        /// <summary>
        /// Indicates whether the report item overlaps lies in container.
        /// </summary>
        /// <param name="container">Parent container</param>
        /// <param name="reportItem">The check the overlap for.</param>
        /// <returns></returns>
        protected static bool AreComponentsOverlapped(ARPgReports.IReportComponentContainer container, ARPgReports.ReportItem reportItem)
        {
            return AreComponentsOverlapped(container, reportItem, PointF.Empty);
        }

        private static bool AreComponentsOverlapped(ARPgReports.IReportComponentContainer container, ARPgReports.ReportItem reportItem, PointF offset)
        {
            if (container == null)
                return false;

            if (reportItem == null)
                return false;

            var container1 = container as ARPgReports.ReportItem;
            // Names are compared ignoring case, so an item is never reported as overlapping its
            // own container.
            if (container1 != null && string.Equals(reportItem.Name, container1.Name,
                    StringComparison.InvariantCultureIgnoreCase))
                return false;

            foreach (System.Object childComponent in container.Components)
            {
                if (AreItemsOverlapped(childComponent as ARPgReports.ReportItem, reportItem, offset))
                    return true;
            }

            return false;
        }

        protected static bool AreItemsOverlapped(ARPgReports.ReportItem childItem, ARPgReports.ReportItem reportItem, PointF offset)
        {
            // The item is never compared with itself; children of containers are then checked
            // recursively.
            if (childItem != null && !ReferenceEquals(childItem, reportItem) && Utils.AreItemsOverlapped(childItem, reportItem, offset))
                return true;

            var cont = childItem as ARPgReports.IReportComponentContainer;
            if (cont != null)
            {
                PointF newOffset = new PointF(offset.X, offset.Y);
                // Offsets add up in twips through nested containers, so deep children are tested
                // in the outer container's coordinates.
                newOffset.X += childItem.Left.ToTwips();
                newOffset.Y += childItem.Top.ToTwips();

                if (AreComponentsOverlapped(cont, reportItem, newOffset))
                    return true;
            }
            return false;
        }

        internal virtual SizeF GetReportOffsetForChild(ARPgReports.ReportComponent child)
        {
            // A child's report offset is this designer's position plus this designer's own report
            // offset, summed up to the root.
            return new SizeF(ComponentLeft.ToTwips(), ComponentTop.ToTwips()) + GetReportOffset();
        }

        internal virtual SizeF GetReportOffset()
        {
            return Parent == null ? new SizeF() : Parent.GetReportOffsetForChild(Component as ARPgReports.ReportComponent);
        }

        #endregion

        #region Changes synchronization
        /// <summary>
        /// Whether the component designer of the control is selected
        /// </summary>
        internal virtual bool IsComponentSelected
        {
            get { return isComponentSelected; }
            set { isComponentSelected = value; }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Tried to start transaction scope
        /// </summary>
        protected virtual void StartTransaction(TransactionOption option)
        {
            // SuspendLayout runs before the host check, so a missing host leaves layout suspended
            // with nothing pushed for EndTransaction to resume.
            SuspendLayout();

            IDesignerHost host = GetDesignerHost();
            if (host == null)
                return;

            // Each start pushes one transaction; EndTransaction pops the newest, so start and end
            // calls must pair in nested order.
            _transactionStack.Push(host.CreateTransaction(Guid.NewGuid().ToString()));
            if (option == TransactionOption.CompleteSerialization && NotificationService != null)
            {
                // A changing notification with a null member announces a whole-component change
                // for full serialization.
                NotificationService.OnComponentChanging(this, new ComponentChangingEventArgs(Component, null));
            }
        }

        /// <summary>
        /// Tried to start transaction scope
        /// </summary>
        internal virtual void StartTransaction()
        {
            StartTransaction(TransactionOption.Default);
        }

        internal void EndTransaction()
        {
            EndTransaction(true);
        }
        /// <summary>
        /// Tried to end transaction scope
        /// </summary>
        /// <param name="commit">Determinates whether to confirm doing transaction or stop</param>
        internal virtual void EndTransaction(bool commit)
        {
            // Extra EndTransaction calls with an empty stack do nothing and do not resume layout.
            if (_transactionStack.Count == 0)
                return;
            DesignerTransaction trans = _transactionStack.Pop() as DesignerTransaction;
            if (trans == null)
                return;

            if (commit)
                trans.Commit();
            else
                trans.Cancel();

            // Layout resumes only after a transaction is popped, matching the SuspendLayout in
            // StartTransaction.
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Synchronizes selected state of component if it being holded by the designer.
        /// </summary>
        protected virtual void SynchronizeSelectionHandler(object sender, System.EventArgs e)
        {
            if (SelectionService == null)
                return;
            bool isSelectedTmp = SelectionService.GetComponentSelected(Component);
            bool anyChanged = false;
            if (isSelectedTmp != IsComponentSelected)
            {//Collection of selected components sent back from the control/adapter is different from the one held by the designer
                isComponentSelected = isSelectedTmp;
                anyChanged = true;
            }
            // A selected item repaints its glyph on every selection change, not only when its own
            // state changes.
            if (isSelectedTmp || anyChanged)
            {
                InvalidateSelectionGlyph();
            }
        }
        /// <summary>
        /// Determines whether to block the changed event and control performing an undo/redo operation
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <returns>Whether the change needs to be persisted</returns>
        protected virtual bool ShouldAddUndoUnit(ComponentChangedEventArgs e)
        {
            // Changes with no member, with the same reference for old and new value, or on
            // observable shadow properties are not recorded for undo.
            return (e.Member != null && e.OldValue != e.NewValue && !(e.Member is ObservableShadowProperty));
        }

        /// <summary>
        /// Processes changes to personal properties
        /// </summary>
        /// <param name="sender">Component sender</param>
        /// <param name="e">Event arguments</param>
        protected virtual void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e == null)
                return;

            if (e.Component == this.Component || IsComponentStyleDesigner(e.Component))
            {
                // No undo units are recorded while the host is loading or while an undo is
                // replaying.
                if (e.Member != null && !GetDesignerHost().Loading &&
                    this.UndoService != null && !UndoService.UndoInProgress
                    && this.ShouldAddUndoUnit(e))
                {
                    this.UndoService.AddUndoUnit(new PropertyChangeUndoUnit(e.Component as IComponent, e.Member, e.OldValue, e.NewValue));
                }

                // A change with no member or one on the style designer may touch colors or
                // borders, so the cached brush and borders are dropped.
                bool updateRenderingObjects = e.Member == null || IsComponentStyleDesigner(e.Component);

                UpdateComponent(updateRenderingObjects);
            }
            // A style sheet change only affects items that use a named style, and their computed
            // style must be invalidated before repainting.
            if (e.Component is StyleSheetDesigner)
            {
                if (HasStyleName())
                {
                    if (this.StyleDesigner != null)
                        this.StyleDesigner.InvalidateComputedStyle();
                    UpdateComponent(true);
                }
            }
        }

        /// <summary>
        /// Processes the scale's changes
        /// </summary>
        /// <param name="sender">Component sender</param>
        /// <param name="e">Event arguments</param>
        protected virtual void OnScaleChanged(object sender, EventArgs e)
        {

        }

        private void UpdateComponent(bool updateRenderingObjects)
        {
            if (updateRenderingObjects)
            {
                DeleteRenderingObjects();
            }
            if (BehaviorService != null)
            {
                // The early return also skips the property browser refresh below.
                if (ControlGlyph == null)
                    return;

                Rectangle dirty = ControlGlyph.Bounds;

                const int adornerSpacer = 2;

                // The area is widened by the selection frame plus a 2-pixel spacer and grown by
                // the fixed-size frame, so the adorners around the item repaint too.
                dirty.Inflate(new Size(ControlBodyGlyph.SelectionFrameSize.Height + adornerSpacer, ControlBodyGlyph.SelectionFrameSize.Height + adornerSpacer));
                dirty.Size += FixedSizeGlyph.FixedSizeFrameSize;

                BehaviorService.Invalidate(dirty);
            }
            if (_trackSelectionService != null)
            {
                _trackSelectionService.RefreshPropertyBrowser();
            }
        }
        #endregion
        #region Property Filter

        /// <summary>
        /// Processes attributes declared on the component [property filter interface method]
        /// </summary>
        /// <param name="attributes">An dictionary of attributes for the component</param>
        public virtual void PreFilterAttributes(IDictionary attributes)
        {
        }

        /// <summary>
        /// Processes attributes declared on the component [property filter interface method]
        /// </summary>
        /// <param name="events">An dictionary of events</param>
        public virtual void PreFilterEvents(IDictionary events)
        {
        }
        /// <summary>
        /// Processes attributes declared on the component [property filter interface method]
        /// </summary>
        /// <param name="attributes">An dictionary of attributes for the component</param>
        public virtual void PostFilterAttributes(IDictionary attributes)
        {
        }

        /// <summary>
        /// Processes the properties declared for the component [property filter interface method]
        /// </summary>
        /// <param name="properties">An dictionary of component properties</param>
        public virtual void PreFilterProperties(IDictionary properties)
        {
        }
        /// <summary>
        /// Processes the events declared for the component [property filter interface method]
        /// </summary>
        /// <param name="events">An dictionary of events</param>
        public virtual void PostFilterEvents(IDictionary events)
        {
        }
        /// <summary>
        /// Filter properties
        /// </summary>
        /// <param name="properties">Properties</param>
        public virtual void PostFilterProperties(IDictionary properties)
        {
            // The incoming list is dropped and rebuilt only from shadow properties, so a component
            // property that is not shadowed never shows.
            properties.Clear();
            //Filtering takes place inside of the shadow properties.
            PropertyFilterImpl.Apply(properties, ShadowProperties.Properties, IsApplicable, GetDesignerHost());
        }
        #endregion
        #region ICSProperties - A component accessor to it's enriched properties
        /// <summary>
        /// Gets the collection of enriched properties
        /// </summary>
        public virtual Styles[] StyleProperties { get { return null; } }


        private bool _updateBackgroundCache = true;

        /// <summary>
        /// Initializes conversion service and properties of designer
        /// </summary>
        protected ReportComponentDesigner()
        {
            // Lets BackColor accept transparent colors.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            ShadowProperties = new ShadowPropertyCollection();
            this._transactionStack = new Stack();
            DesignerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
        }

        /// <summary>
        /// Style which for the context of the item can be instantiated. 
        /// Especially useful in inherited designers who override this property.
        /// </summary>
        internal virtual StyleDesigner StyleDesigner { get { return null; } }
        #endregion


        #region Shadow Properties
        /// <summary>
        /// Collection of property descriptors that realize proper behavior of report items and
        /// can clone on demand
        /// </summary>
        internal ShadowPropertyCollection ShadowProperties { get; }

        protected void AddProperty<T, TValue>(T owner, Expression<Func<T, TValue>> expression, params Attribute[] attributes)
        {
            PropertyDescriptor pd = TypeDescriptorHelper.CreatePropertyDescriptor(owner, expression, attributes);
            // Keyed by display name, so a later registration with the same display name replaces
            // the earlier one.
            ShadowProperties[pd.DisplayName] = new ShadowProperty(pd, pd.DisplayName, false);
            AddByName(pd);
        }

        protected void AddProperty<T, TValue>(T owner, Expression<Func<T, TValue>> expression, bool useTransaction, params Attribute[] attributes)
        {
            PropertyDescriptor pd = TypeDescriptorHelper.CreatePropertyDescriptor(owner, expression, attributes);
            ShadowProperties[pd.DisplayName] = new ShadowProperty(pd, pd.DisplayName, useTransaction);
            AddByName(pd);
        }

        /// <summary>
        /// The text tables are not in the sources, so a display name reads as its resource key (PropertyDataElementName),
        /// not as the property's name its text holds (DataElementName): the callers that look a shadow property up by
        /// that name (SetShadowProperty) find it under the name too, unless the name is taken.
        /// </summary>
        private void AddByName(PropertyDescriptor pd)
        {
            if (!ShadowProperties.Contains(pd.Name))
                ShadowProperties[pd.Name] = ShadowProperties[pd.DisplayName];
        }


        protected void InitializeShadowProperties()
        {
            ShadowProperties.InferShadowProperties(this.GetType());
        }

        /// <summary>
        /// Gets <see cref="PropertyDescriptor"/> in the manner of "Width", "Left", "Top", ...
        /// </summary>
        /// <param name="propName">Property name</param>
        /// <returns></returns>
        protected PropertyDescriptor GetPropertyByName(string propName)
        {
            // Looks on the component type, not the shadow collection; an unknown name throws
            // ArgumentException.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(this.Component.GetType()).Find(propName, false);
            if (pd == null)
                throw new ArgumentException(propName);
            return pd;
        }

        /// <summary>
        /// Sets the value for component shadowed property
        /// </summary>
        /// <param name="propertyName">Shadowed property name</param>
        /// <param name="value">New value</param>
        internal void SetShadowProperty(string propertyName, object value)
        { 
            PropertyDescriptor prop = ShadowProperties[propertyName];
            if (prop == null)
                throw new ArgumentException(propertyName);

            // Goes through the shadow descriptor, so designer-side behavior such as transactions
            // applies.
            prop.SetValue(Component, value);
        }

        /// <summary>
        /// Gets value for shadow property
        /// </summary>
        /// <param name="forComponent">The component to get value for</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>Defined or default value of the property</returns>
        internal object GetShadowProperty(IComponent forComponent, string propertyName)
        {
            PropertyDescriptor pd = ShadowProperties[propertyName];
            if (pd == null)
                throw new ArgumentException(propertyName);

            return pd.GetValue(forComponent);
        }

        /// <summary>
        /// Gets value for shadow property
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Defined or default value of the property</returns>
        internal object GetShadowProperty(string propertyName)
        {
            return GetShadowProperty(Component, propertyName);
        }
        
        /// <summary>
        /// Allows to filter the properties based on current state of designers glyph
        /// </summary>
        /// <param name="propertyName">Name of component's style  property</param>
        /// <returns>True if the property can be used for the current instance</returns>
        protected virtual bool IsApplicable(string propertyName)
        {
            return 
                (this is SectionDesigner) ||
                (ControlGlyph != null && ControlGlyph.Behavior != null && ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph)) ||
                (propertyName != "ComponentSize" && propertyName != "ComponentLocation");
        }
       
        /// <summary>
        /// Tests whether the descriptor should be attributed to the designer (True)
        /// or to the component.
        /// </summary>
        /// <param name="propertyDescriptor">Property descriptor to test</param>
        /// <param name="componentType">The run-time type of the serving component</param>
        /// <returns>True - if designer, False or not applicable</returns>
        internal static bool IsDesignerProperty(PropertyDescriptor propertyDescriptor, Type componentType)
        {
            if (propertyDescriptor == null || propertyDescriptor.ComponentType == null)
                throw new ArgumentNullException("propertyDescriptor");
            if (componentType == null)
                throw new ArgumentNullException("componentType");

            Type designerType = null;            
            // Takes the first designer attribute that names neither of the generic framework
            // designers.
            DesignerAttribute designerAttribute = (from x in TypeDescriptor.GetAttributes(componentType).OfType<DesignerAttribute>()
                                                    where Type.GetType(x.DesignerTypeName, false) != typeof(ComponentDesigner)
                                                        && Type.GetType(x.DesignerTypeName, false) != typeof(System.Windows.Forms.Design.ComponentDocumentDesigner)
                                                    select x).FirstOrDefault();
            if (designerAttribute != null)
                designerType = Type.GetType(designerAttribute.DesignerTypeName, false);


            // designer is more specific and can be modified later if documentation is wrong
            if (propertyDescriptor.ComponentType == componentType
                || designerType != null && designerType.IsAssignableFrom(propertyDescriptor.ComponentType))
                return true;
            return ((propertyDescriptor.ComponentType == typeof(StyleDesigner)) ||
                    (propertyDescriptor.ComponentType == typeof(GrapeCity.QuaveRen.PageReportModel.Style))) &&
                   IsComponentShadowStyle(propertyDescriptor.Name, designerType);
        }
        /// <summary>
        /// Tests whether the component is the designer's style designer.
        /// </summary>
        /// <param name="instance">The item to test</param>
        /// <returns>True if the item is the component's designer's style instance.</returns>
        protected bool IsComponentStyleDesigner(object instance)
        {
            StyleDesigner sd = instance as StyleDesigner;
            // Also matches a style designer whose report component is this component, so changes
            // from another style designer instance for the same item are handled too.
            return sd != null && (ReferenceEquals(StyleDesigner, sd) || ReferenceEquals(Component, sd.ReportComponent));
        }

        /// <summary>
        /// A StyleSheet is associated and is not selected
        /// </summary>
        /// <returns>True if StyleSheet is selected</returns>
        protected virtual bool HasStyleName()
        {
            // An item counts as styled only when its style name differs from the default style's
            // name.
            return StyleDesigner != null && StyleDesigner.StyleName != ARPgReports.Style.DefaultStyle.StyleName;
        }

        private static bool IsComponentShadowStyle(string styleName, Type designerType)
        {
            if (designerType == null || string.IsNullOrEmpty(styleName))
                return false;

            // Style shadowing is declared through a static StylesArray field found by reflection;
            // a designer without it shadows no style properties.
            FieldInfo fieldInfo = designerType.GetField("StylesArray", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (fieldInfo == null)
                return false;
            var stylesArray = fieldInfo.GetValue(null) as Styles[];
            if (stylesArray == null || stylesArray.Length == 0)
                return false;

            return Array.FindIndex(stylesArray, s => styleName == s.ToString()) >= 0;
        }

        private void GrabProperties<T>(T item) where T : ItemDesignerBase
        {
            foreach (PropertyDescriptor pd in item.GetProperties().OfType<PropertyDescriptor>())
            {
                // Keyed by name, so style properties replace any shadow property with the same
                // name.
                ShadowProperties[pd.Name] = pd; 
            }
        }

        /// <summary>
        /// Assigns the style designer to the report item
        /// </summary>
        /// <param name="owner"><see cref="IComponent"/> to use as a owner for the style</param>
        protected void RegisterStyles(IComponent owner)
        {
            if (StyleDesigner == null)
            {
                Trace.TraceError("Unable to resolve StyleDesigner");
                return;
            }

            StyleDesigner.Site = new ItemSite(owner, StyleDesigner, string.Empty);
            // The site is assigned even when no style properties are exposed; only the property
            // grab is skipped.
            if (StyleProperties == null)
                return;

            GrabProperties(StyleDesigner);
        }

        #endregion

        #region BackgroundImage

        /// <summary>
        /// Gets the background image evaluator.
        /// </summary>
        internal 
            ExpressionEvaluator Evaluator
        {
            get { return _expressionEvaluator ?? (_expressionEvaluator = new ExpressionEvaluator(_component)); }
        }

        internal bool
            SuppressValidation { get; set; }

        /// <summary>
        /// Gets the value indicates whether the background image presents.
        /// </summary>
        protected virtual ARPgReports.BackgroundImage BackgroundImage
        {
            get { return null; }
        }

        internal Image DesignBackgroundImage => _designBackgroundImage;

        protected void SetBackgroundCacheDirty()
        {
            this._updateBackgroundCache = true;
        }

        protected void UpdateBackgroundCache(Graphics graphics, Rectangle bounds)
        {
            // A change in bounds marks the cache stale, so the image is rebuilt at the new size.
            if (_designBackgroundImage != null
                && (_designBackgroundImage.Width != bounds.Width || _designBackgroundImage.Height != bounds.Height))
                this._updateBackgroundCache = true;
            if (!_updateBackgroundCache)
                return;

            // The flag is cleared before the work, so a failure here does not retry on every paint
            // until marked dirty again.
            _updateBackgroundCache = false;
            if (_designBackgroundImage != null)
            {
                _designBackgroundImage.Dispose();
                _designBackgroundImage = null;
            }
            
            if (graphics == null)
            {
                Trace.TraceError("Graphics is null");
                return;
            }
            
            BackgroundRepeat repeatOption = BackgroundRepeat.NoRepeat;

            if (this.Evaluator != null && this.BackgroundImage != null)
            {
                repeatOption = Utils.ParseRepeatOption(
                    this.Evaluator.EvaluateAsString(this.BackgroundImage.BackgroundRepeat));
            }
            
            using (var img = this.GetDesignBackgroundImage(graphics, bounds))
            {
                if (img != null)
                {
                    // The rectangle is unscaled and moved to the origin, and the scale transform
                    // below brings it back up to the cached bitmap's pixel size.
                    var rc = this.ConversionService.ReverseScale(bounds);
                    rc.X = rc.Y = 0;

                    Bitmap cache = new Bitmap(bounds.Width, bounds.Height, graphics);
                    Graphics gmp = Graphics.FromImage(cache);
                    var scale = this.ConversionService.ScalingFactor;
                    gmp.ScaleTransform(scale, scale);

                    Utils.FillBackground(gmp, img, repeatOption, rc);

                    _designBackgroundImage = cache;
                }
            }
        }
        internal IImageLocator ImageLocator => this._imageLocator ?? (this._imageLocator = this.GetService(typeof(IImageLocator)) as IImageLocator);
        
        private Image GetDesignBackgroundImage(Graphics graphics, Rectangle bounds)
        {
            Debug.Assert(this.ImageLocator != null);

            if (this.Evaluator != null && this.BackgroundImage != null)
            {
                // A data visualizer result is rendered directly at the bounds size and takes
                // priority over the image locator.
                var result = this.Evaluator.Evaluate(this.BackgroundImage.Value) as GrapeCity.QuaveRen.Rendering.GraphicalRenderers.DataVisualizerInfo;
                if (result != null)
                {
                    if (!Enum.TryParse(this.Evaluator.EvaluateAsString(this.BackgroundImage.BackgroundRepeat), true,
                        out GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption repeatOption))
                    {
                        // An unparsable repeat value falls back to Repeat here, while the cache
                        // path above uses its own parser.
                        repeatOption = GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption.Repeat;
                    }
                    
                    var img = result.GetImage(bounds.Width, bounds.Height, graphics.DpiX, graphics.DpiY, repeatOption);
                    return Image.FromStream(img.Stream);
                }
            }
            
            if (this.BackgroundImage == null || this.ImageLocator == null)
                return null;

            if (Utils.IsEmptyExpression(this.BackgroundImage.Value))
                return null;
            
            var mimeType = this.Evaluator.EvaluateAsString(this.BackgroundImage.MIMEType);

            var value = this.Evaluator.Evaluate(this.BackgroundImage.Value);
            
            return this.ImageLocator.GetImage(this.BackgroundImage.Source, mimeType, value);
        }
      
        #endregion

        internal virtual Color BackgroundColor => BackColor;

        /// <summary>
        /// Gets the design background color for item. 
        /// If item does not has its own - an appropriate color from its parents will be get.
        /// </summary>
        internal Color GetDesignerBackColor()
        {
            // An opaque item uses its own color; a transparent one takes the nearest opaque
            // ancestor's color.
            if (!IsTransparent)
                return this.BackgroundColor;

            var parent = Parent;

            while (parent != null && parent.IsTransparent)
                parent = parent.Parent;

            if (parent != null && parent.BackgroundBrush != null)
                return parent.BackgroundBrush.Color;

            while (parent != null)
            {
                // Items in a content placeholder show the window color instead of any outer
                // background.
                if (parent is ContentPlaceHolderDesigner)
                    return SystemColors.Window;

                var backColor = parent.GetBackgroundColor();
                if (!backColor.IsEmpty && backColor != Color.Transparent)
                    return backColor;

                parent = parent.Parent;
            }

            // With no colored ancestor the system window color is used.
            return Color.FromKnownColor(KnownColor.Window);
        }
        /// <summary>
        /// Resize all parents.
        /// </summary>
        /// <param name="value">Designer size</param>
        protected internal void ResizeParents(DesignSize value)
        {
            var par = Parent;
            var lw = ComponentLeft;
            var tw = ComponentTop;
            while (par != null)
            {
                var size = DesignSize.Empty;
                // Each parent grows only in the directions the child overflows, e.g. child left
                // 1in with width 3in in a 2in-wide parent sets width 4in and keeps its height.
                if (lw + value.Width > par.ComponentWidth && tw + value.Height > par.ComponentHeight)
                {
                    size = new DesignSize(lw + value.Width, tw + value.Height);
                }
                else if (lw + value.Width > par.ComponentWidth)
                {
                    size = new DesignSize(lw + value.Width, par.ComponentHeight);
                }
                else if (tw + value.Height > par.ComponentHeight)
                {
                    size = new DesignSize(par.ComponentWidth, tw + value.Height);
                }
                if (size != DesignSize.Empty)
                {
                    par.SetShadowProperty("ComponentSize", size);
                }
                // Moves to the parent's offset so the same test runs one level up with the
                // parent's possibly grown size.
                value = size != DesignSize.Empty ? size : new DesignSize(par.ComponentWidth, par.ComponentHeight);
                lw = par.ComponentLeft;
                tw = par.ComponentTop;
                par = par.Parent;
            }
        }

        /// <summary>
        /// Gets the part of the item that lies before the center of the visible body area, doubled, in twips.
        /// Returns an empty size if the center is outside the item.
        /// </summary>
        protected internal virtual SizeF GetVisibleArea()
        {
            if (BehaviorService == null || ConversionService == null)
                return SizeF.Empty;

            Rectangle bounds = GetGlobalBounds();
            SectionDesigner body;
            if (this is BodyDesigner bodyDesigner)
                body = bodyDesigner;
            else if (this is ReportItemDesigner itemDesigner)
                body = itemDesigner.BodyDesigner;
            else
                return SizeF.Empty;

            // The visible area is the adorner window moved by the body's scroll offset.
            var visibleRect = new Rectangle(new Point(-body.Bounds.Location.X, -body.Bounds.Location.Y), body.BehaviorService.AdornerWindowControl.Size);
            bounds.X += visibleRect.X;
            bounds.Y += visibleRect.Y;

            var center = new Point(visibleRect.X + visibleRect.Width / 2, visibleRect.Y + visibleRect.Height / 2);
            if (!bounds.Contains(center))
                return SizeF.Empty;

            center.X -= bounds.X;
            center.Y -= bounds.Y;
            // Doubles the distance from the item's corner to the view center, e.g. a center 50
            // pixels in gives 100 pixels, converted in the body's unit.
            DesignPoint point = ConversionService.ToDesignPoint(new Point(center.X * 2, center.Y * 2), body.ComponentWidth.OriginalUnit);
            return new SizeF(point.Left.ToTwips(), point.Top.ToTwips());
        }

        /// <summary>
        /// Gets the bounds of the item relative to the body designer.
        /// </summary>
        protected internal Rectangle GetGlobalBounds()
        {
            Rectangle bounds = Bounds;
            ReportComponentDesigner designer = this;
            // Stops at the body designer, or at the top when no body designer is found.
            while (!(designer is BodyDesigner))
            {
                designer = designer.Parent;
                if (designer == null)
                    break;
                bounds.X += designer.Location.X;
                bounds.Y += designer.Location.Y;
            }
            return bounds;
        }

        internal void SetLocation(Point location)
        {
            // Workaround #31560
            Visible = false;
            Location = location;
            Visible = true;
            Select();
        }
    }
}
