/*
 * Describes how data fields map to a plot's channels: values, category, details, color, shape and
 * size. Each encoding exposes its expressions through GetExpressions. PlotEncodings.GetExpressions
 * gathers all of them, including sorting fields, into one array and drops empty-string expressions
 * at the end. A value encoding holds either a simple expression list or named subfields, and its
 * Type tag selects which one is read.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    public class PlotEncodings
    {
        public System.Collections.ObjectModel.Collection<ValueAggregateEncoding> Values { get; set; } = new System.Collections.ObjectModel.Collection<ValueAggregateEncoding>();

        public CategoryEncoding Category { get; set; } = new CategoryEncoding();

        public System.Collections.ObjectModel.Collection<DetailEncoding> Details { get; set; } = new System.Collections.ObjectModel.Collection<DetailEncoding>();

        /// <summary>
        /// Color and Shape start with the List aggregate, while Size uses the enum's default
        /// member.
        /// </summary>
        public AggregateEncoding Color { get; set; } = new AggregateEncoding { Aggregate = AggregateType.List };

        public AggregateEncoding Shape { get; set; } = new AggregateEncoding { Aggregate = AggregateType.List };

        public AggregateEncoding Size { get; set; } = new AggregateEncoding();

        /// <summary>
        /// Expressions are collected in this order: values, detail expressions, detail sorting
        /// fields, category expressions and sorting field, then color, shape and size. Example: one
        /// simple value with two expressions and a category with one expression and an unset
        /// sorting field give four collected entries, and the empty sorting field is filtered out,
        /// leaving three.
        /// </summary>
        public ExpressionInfo[] GetExpressions()
        {
            var expressions = new List<ExpressionInfo>();
            if (Values != null)
            {
                expressions.AddRange(Values.SelectMany(v => v.GetExpressions()));
            }
            if (Details != null)
            {
                expressions.AddRange(Details.SelectMany(v => v.GetExpressions()));
                // The sorting fields of all details are appended after all detail expressions, not
                // interleaved with them.
                expressions.AddRange(Details.Select(v => v?.SortingField));
            }
            if (Category != null)
            {
                expressions.AddRange(Category.GetExpressions());
                expressions.Add(Category.SortingField);
            }
            if (Color != null)
            {
                expressions.AddRange(Color.GetExpressions());
            }
            if (Shape != null)
            {
                expressions.AddRange(Shape.GetExpressions());
            }
            if (Size != null)
            {
                expressions.AddRange(Size.GetExpressions());
            }
            // The filter also drops empty-string expressions that came from values or encoding
            // fields, not just unset sorting fields.
            return expressions.Where(x => !x.IsEmptyString).ToArray();
        }
    }

    /// <summary>
    /// The Type tag tells callers which subclass to cast to, so the tag must match the concrete
    /// class.
    /// </summary>
    public abstract class EncodingField
    {
        public enum FieldType
        {
            Simple,
            Complex
        }

        public abstract FieldType Type { get; }
    }

    public class SimpleField : EncodingField
    {
        public ExpressionInfoCollection Value { get; set; } = new ExpressionInfoCollection();

        public override FieldType Type => FieldType.Simple;
    }

    public class ComplexField : EncodingField
    {
        /// <summary>
        /// Only the dictionary values are collected by GetExpressions; the subfield names are not
        /// returned.
        /// </summary>
        public Dictionary<string, ExpressionInfo> Subfields { get; set; } = new Dictionary<string, ExpressionInfo>();

        public override FieldType Type => FieldType.Complex;
    }

    public class ValueAggregateEncoding
    {
        public EncodingField Field { get; set; } = new SimpleField();

        public AggregateType Aggregate { get; set; }

        public ExpressionInfo[] GetExpressions()
        {
            var expressions = new List<ExpressionInfo>();
            // The cast follows the Type tag, so a field reporting Simple must be a SimpleField;
            // any other tag value adds no expressions.
            switch (Field.Type)
            {
                case EncodingField.FieldType.Simple:
                    expressions.AddRange(((SimpleField)Field).Value);
                    break;
                case EncodingField.FieldType.Complex:
                    expressions.AddRange(((ComplexField)Field).Subfields.Values);
                    break;
            }
            return expressions.ToArray();
        }
    }

    public class Encoding
    {
        public SimpleField Field { get; set; } = new SimpleField();

        /// <summary>
        /// The field's expression list is copied into a new array on each call.
        /// </summary>
        public ExpressionInfo[] GetExpressions() => Field.Value.ToArray();
    }

    public class CategoryEncoding : SortingEncoding
    {
    }

    public class AggregateEncoding : Encoding
    {
        public AggregateType Aggregate { get; set; }
    }

    public class SortingEncoding : Encoding
    {
        public SortType Sort { get; set; }

        /// <summary>
        /// The sorting field starts as an empty string, so unless it is set,
        /// PlotEncodings.GetExpressions filters it out.
        /// </summary>
        public ExpressionInfo SortingField { get; set; } = ExpressionInfo.EmptyString;

        public AggregateType SortingAggregate { get; set; }
    }

    public class DetailEncoding : SortingEncoding
    {
        public bool ExcludeNulls { get; set; }

        /// <summary>
        /// A detail encoding starts with no cluster or stack grouping.
        /// </summary>
        public GroupType Group { get; set; } = GroupType.None;

        public enum GroupType
        {
            None,
            Cluster,
            Stack
        }
    }
}
