using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Holds either a template tag or a conditional block parsed from a template match.
    /// </summary>
    internal class TagDescriptor
    {
        private readonly TemplateTag tag;

        private readonly ConditionalBlock conditional;

        private readonly TriState kind;

        private bool isMarked;

        /// <summary>
        /// Instantiates a descriptor for a template tag.
        /// </summary>
        /// <param name="tag">The template tag.</param>
        public TagDescriptor(TemplateTag tag)
        {
            this.tag = tag;
            // Off marks a template tag and On a conditional block; the accessors below check this.
            kind = TriState.Off;
        }

        /// <summary>
        /// Instantiates a descriptor for a conditional block.
        /// </summary>
        /// <param name="conditional">The conditional block.</param>
        public TagDescriptor(ConditionalBlock conditional)
        {
            this.conditional = conditional;
            kind = TriState.On;
        }

        /// <summary>
        /// Creates a descriptor for a conditional block or a template tag from a match.
        /// </summary>
        /// <param name="match">A <see cref="Regex"/> match.</param>
        /// <param name="data">The data sources.</param>
        public static TagDescriptor Create(Match match, IDictionary<string, object> data, TemplateResolver resolver, CultureInfo culture, Action<string> onError = null)
        {
            // The presence of the "if_type" group decides between a conditional block and a tag.
            if (match.Groups["if_type"].Success)
                return new TagDescriptor(new ConditionalBlock(match, culture, data, resolver));
            else
                return new TagDescriptor(new TemplateTag(match, culture, data, onError));
        }

        public TriState Kind => this.kind;

        public bool IsMarked
        {
            get { return this.isMarked; }
            set { this.isMarked = value; }
        }

        /// <summary>
        /// Returns the template tag if this descriptor holds one.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public TemplateTag TagDescriptor2
        {
            get
            {
                {
                    if (this.Kind != TriState.Off)
                    {
                        throw new InvalidOperationException(string.Format(LocalizedMessages.Label087, (object)"TemplateData", (object)"ConditionalDescriptor"));
                    }
                    return this.tag;
                }
            }
        }

        /// <summary>
        /// Returns the conditional block if this descriptor holds one.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public ConditionalBlock TemplateDescriptor
        {
            get
            {
                {
                    if (this.Kind != TriState.On)
                    {
                        throw new InvalidOperationException(string.Format(LocalizedMessages.Label087, (object)"TemplateData", (object)"TemplateDescriptor"));
                    }
                    return this.conditional;
                }
            }
        }

        /// <summary>
        /// Represents the descriptor as a string the way it would appear in a Word template.
        /// </summary>
        public string Describe()
        {
            switch (this.Kind)
            {
                case TriState.Off:
                    return DescribeTag(TagDescriptor2);
                case TriState.On:
                    return DescribeConditional(TemplateDescriptor);
                default:
                    throw new NotImplementedException();
            }
        }

        private static string DescribeConditional(ConditionalBlock block)
        {
            return block.Condition;
        }

        /// <summary>
        /// Returns the text of the tag in the way that it is found in Word.
        /// </summary>
        /// <param name="value">A template tag.</param>
        private static string DescribeTag(TemplateTag value)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("{{");
            switch (value.Type)
            {
                case TemplateType.Range:
                    stringBuilder.Append("#");
                    break;
                case TemplateType.End:
                    stringBuilder.Append("/");
                    break;
            }
            // The key is followed by one closing brace; with a formatter the result looks like
            // "{{#key}:chain}", and without one "{{key}}".
            stringBuilder.Append(value.Key + "}");
            if (value.Formatter != null)
            {
                stringBuilder.Append(string.Format(":{0}", value.Formatter));
            }
            stringBuilder.Append("}");
            return stringBuilder.ToString();
        }
    }
}
