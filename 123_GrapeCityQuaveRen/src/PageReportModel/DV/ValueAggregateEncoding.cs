/*
 * Models field encodings as values. ValueAggregateEncoding pairs an aggregate with an
 * EncodingField, and the nested classes build on Encoding, which holds one SimpleField, adding
 * sort settings, an aggregate, a text target or detail grouping. Every class overrides Equals and
 * GetHashCode so instances compare by their settings rather than by reference, and the nested
 * Equals methods require the exact runtime type, so a derived instance never equals a base one
 * with the same values. GetFieldItems, on both the outer class and Encoding, flattens the bound
 * field into a new FieldItem array.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Encoding by value aggregate
    /// </summary>
	public class ValueAggregateEncoding
    {
        /// <summary>
        /// Holds the enum's zero value until set, and takes part in both Equals and GetHashCode.
        /// </summary>
        public AggregateType Aggregate { get; set; }
        /// <summary>
        /// Starts as a new SimpleField and must stay non-null, because Equals, GetHashCode and
        /// GetFieldItems all dereference it.
        /// </summary>
        public EncodingField Field { get; set; } = new SimpleField();

        #region Members of Object
        /// <summary>
        /// The as-cast turns null or any other type into null, which the private overload reports
        /// as unequal.
        /// </summary>
        public override bool Equals(object obj) {
            return this.Equals(obj as ValueAggregateEncoding);
        }

        /// <summary>
        /// Equal only when Aggregate matches and Field reports itself equal; the field comparison
        /// is left to the EncodingField's own Equals.
        /// </summary>
        private bool Equals(ValueAggregateEncoding other) {
            if (other != null)
                if (this.Aggregate == other.Aggregate)
                    return this.Field.Equals(other.Field);
            return false;
        }

        /// <summary>
        /// XORs the field hash with the aggregate's underlying value, so equal instances hash
        /// alike; for example, a field hash of 8 and an aggregate value of 3 give 8 ^ 3 = 11.
        /// </summary>
        public override int GetHashCode() {
            return this.Field.GetHashCode() ^ (int)this.Aggregate;
        }
        #endregion

        /// <summary>
        /// Collects the field's items into a fresh array, so callers can change the result without
        /// touching the field.
        /// </summary>
        public IEnumerable<FieldItem> GetFieldItems() {
            var items = new List<FieldItem>();
            // Dispatches on the Type tag, and the casts below assume it agrees with Field's
            // runtime class; any tag other than Simple or Complex yields an empty array.
            switch (this.Field.Type) {
                case EncodingField.FieldType.Simple:
                    items.AddRange(((SimpleField)this.Field).Items);
                    break;
                case EncodingField.FieldType.Complex:
                    // Takes only the Values of the complex field's Items; the keys are dropped.
                    var fieldItems = ((ComplexField)(this.Field)).Items.Values;
                    items.AddRange(fieldItems);
                    break;
            }
            return items.ToArray();
        }

		/// <summary>
		/// Base class for simple field
		/// </summary>
		public class Encoding
        {
            public SimpleField Field { get; set; } = new SimpleField();

            /// <summary>
            /// Copies the items into a new array on each call.
            /// </summary>
            public FieldItem[] GetFieldItems() {
                return this.Field.Items.ToArray();
            }

            #region Members of Object
            public override bool Equals(object obj) {
                if (obj != null)
                    if (obj.GetType() == typeof(ValueAggregateEncoding.Encoding))
                        return this.Field.Equals(((ValueAggregateEncoding.Encoding)obj).Field);
                return false;
            }

            /// <summary>
            /// Uses only Field, the single value that Equals compares.
            /// </summary>
            public override int GetHashCode() {
                return this.Field.GetHashCode();
            }
            #endregion
        }

        /// <summary>
        /// Encoding by category
        /// </summary>
		public class CategoryEncoding : ValueAggregateEncoding.SortingEncoding
        {
            #region Members of Object
            /// <summary>
            /// Compares the same four values as SortingEncoding but demands the exact
            /// CategoryEncoding type, so a CategoryEncoding and a SortingEncoding with identical
            /// settings are unequal.
            /// </summary>
            public override bool Equals(object obj) {
                if (obj != null)
                    if (obj.GetType() == typeof(ValueAggregateEncoding.CategoryEncoding))
                        return this.Field.Equals(((ValueAggregateEncoding.CategoryEncoding)obj).Field) &&
                        this.Sort == ((ValueAggregateEncoding.CategoryEncoding)obj).Sort &&
                        this.SortingAggregate == ((ValueAggregateEncoding.CategoryEncoding)obj).SortingAggregate &&
                        this.SortingField == ((ValueAggregateEncoding.CategoryEncoding)obj).SortingField;
                return false;
            }

            public override int GetHashCode() {
                // SortingField is left out of the hash, which stays consistent with Equals because
                // equal instances still match on every hashed value; encodings that differ only in
                // SortingField share a hash.
                return this.Field.GetHashCode() ^ (int)this.Sort ^ (int)this.SortingAggregate;
            }
            #endregion
        }

        /// <summary>
        /// Encoding by Aggregate
        /// </summary>
		public class AggregateEncoding : ValueAggregateEncoding.Encoding
        {
            public AggregateType Aggregate { get; set; }
            /// <summary>
            /// Starts as a new instance so it is non-null by default; it takes no part in Equals or
            /// GetHashCode, so encodings that differ only in Action compare equal.
            /// </summary>
            public Action Action { get; set; } = new Action();

            #region Members of Object
            public override bool Equals(object obj) {
                if (obj != null)
                    if (obj.GetType() == typeof(ValueAggregateEncoding.AggregateEncoding))
                        return this.Field.Equals(((ValueAggregateEncoding.AggregateEncoding)obj).Field) &&
                        this.Aggregate == ((ValueAggregateEncoding.AggregateEncoding)obj).Aggregate;
                return false;
            }

            public override int GetHashCode() {
                return this.Field.GetHashCode() ^ (int)this.Aggregate;
            }
            #endregion
        }

        /// <summary>
        /// Encoding by text
        /// </summary>
		public class TextAggregateEncoding : ValueAggregateEncoding.AggregateEncoding
        {
            /// <summary>
            /// Compared and hashed along with Field and Aggregate, while Action stays excluded as
            /// in the base class.
            /// </summary>
            public TextEncodingTarget Target { get; set; }

            #region Members of Object
            public override bool Equals(object obj) {
                if (obj != null)
                    if (obj.GetType() == typeof(ValueAggregateEncoding.TextAggregateEncoding))
                        return this.Field.Equals(((ValueAggregateEncoding.TextAggregateEncoding)obj).Field) &&
                        this.Aggregate == ((ValueAggregateEncoding.TextAggregateEncoding)obj).Aggregate &&
                        this.Target == ((ValueAggregateEncoding.TextAggregateEncoding)obj).Target;
                return false;
            }

            public override int GetHashCode() {
                return this.Field.GetHashCode() ^ (int)this.Aggregate ^ (int)this.Target;
            }
            #endregion
        }

        /// <summary>
        /// Base class for encoding by order
        /// </summary>
		public class SortingEncoding : ValueAggregateEncoding.Encoding
        {
            public SortType Sort { get; set; }
            public AggregateType SortingAggregate { get; set; }
            /// <summary>
            /// Starts as the shared ExpressionInfo.EmptyString instead of null.
            /// </summary>
            public ExpressionInfo SortingField { get; set; } = ExpressionInfo.EmptyString;

            #region Members of Object
            /// <summary>
            /// SortingField is compared with ==, so that term follows whatever equality
            /// ExpressionInfo's == operator gives.
            /// </summary>
            public override bool Equals(object obj) {
                if (obj != null)
                    if (obj.GetType() == typeof(ValueAggregateEncoding.SortingEncoding))
                        return this.Field.Equals(((ValueAggregateEncoding.SortingEncoding)obj).Field) &&
                        this.Sort == ((ValueAggregateEncoding.SortingEncoding)obj).Sort &&
                        this.SortingAggregate == ((ValueAggregateEncoding.SortingEncoding)obj).SortingAggregate &&
                        this.SortingField == ((ValueAggregateEncoding.SortingEncoding)obj).SortingField;
                return false;
            }

            public override int GetHashCode() {
                // When Sort and SortingAggregate have the same underlying value, for example both
                // 1, they cancel (1 ^ 1 = 0) and the hash equals Field's hash alone.
                return this.Field.GetHashCode() ^ (int)this.Sort ^ (int)this.SortingAggregate;
            }
            #endregion
        }

        /// <summary>
        /// Encoding by Detail
        /// </summary>
		public class DetailEncoding : ValueAggregateEncoding.SortingEncoding
        {
            public GroupType Group { get; set; }
            /// <summary>
            /// Compared in Equals but not included in the hash.
            /// </summary>
            public bool ExcludeNulls { get; set; }

            #region Members of Object
            public override bool Equals(object obj) {
                if (obj != null)
                    if (obj.GetType() == typeof(ValueAggregateEncoding.DetailEncoding))
                        return this.Field.Equals(((ValueAggregateEncoding.DetailEncoding)obj).Field) &&
                       this.Sort == ((ValueAggregateEncoding.DetailEncoding)obj).Sort &&
                       this.SortingAggregate == ((ValueAggregateEncoding.DetailEncoding)obj).SortingAggregate &&
                       this.SortingField == ((ValueAggregateEncoding.DetailEncoding)obj).SortingField &&
                       this.ExcludeNulls == ((ValueAggregateEncoding.DetailEncoding)obj).ExcludeNulls &&
                       this.Group == ((ValueAggregateEncoding.DetailEncoding)obj).Group;
                return false;
            }

            public override int GetHashCode() {
                // Group enters the hash by its implicit value (None 0, Cluster 1, Stack 2), while
                // ExcludeNulls and SortingField are left out.
                return this.Field.GetHashCode() ^ (int)this.Sort ^ (int)this.SortingAggregate ^ (int)Group;
            }
            #endregion

            /// <summary>
            /// Values are implicit and start at 0 for None, so reordering the members changes the
            /// integers fed into GetHashCode.
            /// </summary>
            public enum GroupType
            {
                None,
                Cluster,
                Stack,
            }
        }
    }
}
