using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Typed property for Visibility.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignVisibility
    {
        /// <summary>
        /// These fields are set only by the constructor, and the struct has no setters. The default
        /// value has both a null hidden expression and a null toggle item.
        /// </summary>
        private string _toggleItem;
        private ExpressionInfo _hidden;

        /// <summary>
        ///  Creates an instance of <see cref="DesignVisibility"/>
        /// </summary>
        /// <param name="hidden">expression defines visibility of controls/sections,
        ///     value of expression is boolean</param>
        /// <param name="toggleItem">defines item that toggles visibility of all controls
        ///     with the same <see cref="ToggleItem"/></param>
        public DesignVisibility(ExpressionInfo hidden, string toggleItem)
        {
            _toggleItem = toggleItem;
            _hidden = hidden;
        }

        /// <summary>
        /// Expression defines visibility of an item with
        /// <see cref="ReportItemDesign.Visibility"/>.
        /// If false display item in the report and if true -  hide item in the report.
        /// </summary>
        [TypeConverter(typeof(BooleanExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [Description("PropertyHiddenDescription")]
        public ExpressionInfo Hidden
        {
            get { return _hidden; }
        }

        /// <summary>
        /// Toggle item defines item that toggles visibility of control or section
        /// by a click on another control or a section  that has the same <c>ToggleItem</c>
        /// specified. 
        /// </summary>
        /// <value>Name of the item toggles visibility.</value>
        [TypeConverter(typeof(ToggleItemConverter))]
        [Description("PropertyToggleItemDescription")]
        public string ToggleItem
        {
            get { return _toggleItem; }
        }
    }

    /// <summary>
    /// Option to define <see cref="Point"/>  in Design Time.
    /// The provider for common set of the ADR properties 
    /// are implemented with point typed property. 
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignPoint : IComparable
    {
        /// <summary>
        /// A length that is not set means undefined, and IsEmtpy checks for undefined on both axes.
        /// </summary>
        private readonly Length left;
        private readonly Length top;
        
        /// <summary>
        /// Creates an instance of the <see cref="DesignPoint"/>.
        /// </summary>
        /// <param name="left"><see cref="Left"/>.</param>
        /// <param name="top"><see cref="Top"/>.</param>
        public DesignPoint(Length left, Length top)
        {
            this.left = left;
            this.top = top;
        }

        /// <summary>
        /// Design time property.
        /// Define horizontal push of an item from the parent container point 
        /// of beginning.
        /// </summary>
        public Length Left { get { return left; } }

        /// <summary>
        /// Design time property.
        /// Define vertical push of an item from the parent container point 
        /// of beginning.
        /// </summary>
        public Length Top { get { return top; } }

        /// <summary>
        /// Initialize default <see cref="DesignPoint"/>.
        /// </summary>
        [Browsable(false)]
        public static DesignPoint Empty
        {
            // The default constructor leaves both lengths at their default values, and IsEmtpy
            // then depends on those counting as undefined.
            get { return new DesignPoint(); }
        }

        /// <summary>
        /// Indicates whether <see cref="DesignPoint"/> is empty.
        /// </summary>
        [Browsable(false)]
        public bool IsEmtpy
        {
            get { return Left.IsUndefined && Top.IsUndefined; }
        }

        /// <preliminary/>
        public override bool Equals(Object obj)
        {
            // Equality is defined as comparison returning 0. A value of any other type compares as
            // -1, so it is never equal to a point.
            return CompareTo(obj) == 0;
        }

        /// <summary>
        /// Overload <see cref="object.Equals(object)"/>.
        /// </summary>
        /// <param name="other">The object to compare with.</param>
        /// <returns>
        /// True if the values are both <see cref="DesignPoint"/> and their properties are equal.
        /// Otherwise, false.
        /// </returns>
        public bool Equals(DesignPoint other)
        {
            return CompareTo(other) == 0;
        }

        /// <summary>
        /// Implement check of <c>DesignPoint</c> values equals. 
        /// </summary>
        /// <param name="p1">First value to compare.</param>
        /// <param name="p2">Second value to compare.</param>
        /// <returns>True if values are equal by specific method call.</returns>
        public static bool operator ==(DesignPoint p1, DesignPoint p2)
        {
            return p1.Equals(p2);
        }

        /// <summary>
        /// Implement check of <c>DesignPoint</c> values not equal. 
        /// </summary>
        /// <param name="p1">First value to compare.</param>
        /// <param name="p2">Second value to compare.</param>
        /// <returns>False if values are equal by specific method call.</returns>
        public static bool operator !=(DesignPoint p1, DesignPoint p2)
        {
            return !(p1==p2);
        }

        /// <summary>
        /// Overload Object.GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the two hashes keeps equal points hashing alike. Swapping left and top gives
            // the same hash, so such points collide.
            return Left.GetHashCode() ^ Top.GetHashCode();
        }

        /// <summary>Comparing point with another object.</summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>-1 - if object is not a Point.
        /// Otherwise, the result of comparing with that Point.</returns>
        public int CompareTo(object obj)
        {
            // A boxed non-point, including null, always ranks before this point, so the order is
            // not symmetric for mixed types.
            if (!(obj is DesignPoint))
            {
                return -1;
            }
            else
            {
                return this.CompareTo((DesignPoint)obj);
            }
        }

        /// <summary>Comparing the point with another Point.</summary>
        /// <param name="other">The second Point.</param>
        /// <returns>0 - if Points are equal.
        /// Otherwise, the result of comparing Left, or Top if Left is equal.</returns>
        public int CompareTo(DesignPoint other)
        {
            // Points are ordered by Left first, and Top decides only when Left is equal. A point
            // at left 1 and top 9 sorts before one at left 2 and top 0.
            int result = this.Left.CompareTo(other.Left);
            if (result == 0)
            {
                result = this.Top.CompareTo(other.Top);
            }
            return result;
        }
    }
}
