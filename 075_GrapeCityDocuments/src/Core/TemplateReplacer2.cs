/*
 * Checks the template tags in a Word document during a text-replacement pass and collects the
 * errors. For each regex match ReplaceMatch builds a tag descriptor, skipping text that already
 * has an error, and sets the replacement from it; SetText then receives the resulting document
 * text. SetText reports names gathered during matching, builds a template node, and pairs block
 * openers with closers on the block stack. Nodes with a formatting override are checked through a
 * lazily created expression engine; all other nodes are resolved against the data. GetRanges,
 * called afterwards, turns every still-open block into an error.
 */
using sys = System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Word.Templates;
using C1.CalcEngine.ExpressionEngine;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class TemplateReplacer2 : ITextReplacer
    {
        private TemplateErrorCollector errorCollector;
        private CultureInfo culture;

        private TemplateResolver resolver;
        private IDictionary<string, object> data;
        private BlockStack blocks;
        /// <summary>
        /// Created on the first node with a formatting override, then reused for all later nodes.
        /// </summary>
        private ValidatingExpressionEngine engine;
        private PendingNameReporter pendingNames;

        public TemplateReplacer2(sys.IDictionary<string, object> data, bool detailedChecking, CultureInfo culture)
        {
            this.data = data;
            this.culture = culture;
            this.resolver = new TemplateResolver(data, detailedChecking);
            this.errorCollector = new TemplateErrorCollector();
            this.blocks = new BlockStack();
            this.pendingNames = new PendingNameReporter(this.errorCollector);
        }

        public IEnumerable<GrapeCity.Documents.Word.Templates.TemplateError> Errors => this.errorCollector.Errors;

        public bool IsUniqueTemplate(TemplateNode item) => this.errorCollector.IsUniqueTemplate(item);

        public bool IsUniqueName(string name) => this.errorCollector.IsUniqueText(name);


        public void Reset()
        {
            // Only the block stack is replaced; collected errors and the engine are kept.
            this.blocks = new BlockStack();
        }

        public List<TemplateNode> GetRanges()
        {
            // Any block still open here never met its closer; each gets an unclosed-block error.
            // The method returns null, not a list.
            foreach (var item in this.blocks.GetOpenBlocks())
            {
                this.errorCollector.Add(CreateUnclosedError(item));
            }
            return null;
        }

        public void SelectRange(GrapeCity.Documents.Word.RangeBase range)
        {
            // Every template match with text in the range is recorded as an Any-mode error,
            // grouped by its range.
            foreach (var item in TemplateParser.FindTemplateMatches(range))
            {
                if (item.Text != null)
                    this.errorCollector.Add(new TemplateError(item, MatchMode.Any));
            }
        }

        public ReplaceAction ReplaceMatch(ReplacingArgs args, bool marked, ref TagDescriptor descriptor)
        {
            // A null descriptor means this matched text already has a whole-text error, so the
            // match is skipped.
            descriptor = MatchTag(args);
            if (descriptor == null)
            {
                return ReplaceAction.SkipWholeMatch;
            }
            descriptor.IsMarked = marked;
            args.Replacement = descriptor.Describe();
            return ReplaceAction.Replace;
        }

        public void SetText(GrapeCity.Documents.Word.Text text, TagDescriptor descriptor)
        {
            // Names collected while matching are reported against this text before the node is
            // built.
            this.pendingNames.Report(text);
            var item = CreateTemplateNode(text, descriptor);
            if (item == null)
                return;
            // Only nodes without a formatting override take part in block pairing: Range pushes,
            // and End must match the innermost open block or becomes an unopened-block error.
            if (!item.HasFormattingOverride())
            {
                switch (item.Type)
                {
                    case TemplateType.Range:
                        this.blocks.Push(item);
                        break;
                    case TemplateType.End:
                        if (!this.blocks.TryPopMatching(item))
                            this.errorCollector.Add(this.CreateUnopenedError(item));
                        break;
                }
            }
            if (item.HasFormattingOverride())
            {
                if (this.engine == null)
                    this.engine = this.CreateEngine(this.data);

                // Of the override kinds, only b and c are validated as expressions here.
                if (item.Formatting.Kind == MarkerKind.b || item.Formatting.Kind == MarkerKind.c)
                {
                    foreach (var item2 in this.ValidateExpression(item))
                        this.errorCollector.Add(item2);
                }
            }
            else
            {
                var error = this.ValidateTemplate(item);
                if (error != null)
                    this.errorCollector.Add(error);
            }
        }

        private TemplateNode CreateTemplateNode(GrapeCity.Documents.Word.Text text, TagDescriptor descriptor)
        {
            // TriState.On builds a special node from the descriptor's IfType; otherwise a regular
            // node is resolved, and a resolver error is recorded but the node is still returned
            // and validated.
            if (descriptor.Kind == TriState.On)
            {
                return this.CreateSpecialNode(text, descriptor);
            }
            else
            {
                var item = new TemplateNode(text, descriptor.TagDescriptor2, this.culture);
                var error2 = this.resolver.Resolve(item);
                if (error2.Error != null)
                {
                    this.errorCollector.Add(new TemplateError(item, error2.Error, MatchMode.Whole));
                }
                return item;
            }
        }

        private TemplateNode CreateSpecialNode(GrapeCity.Documents.Word.Text text, TagDescriptor descriptor)
        {
            // Kind b becomes a calc tag, c and e cond tags with prefixes "#" and "/", and d an
            // else tag with an empty condition; any other kind throws InvalidOperationException.
            switch (descriptor.TemplateDescriptor.IfType)
            {
                case MarkerKind.b:
                    {
                        TemplateTag value = new TemplateTag("calc", "", "", descriptor.TemplateDescriptor.Condition, this.culture, this.data, null); value.Scope.Kind = MarkerKind.b;
                        return new TemplateNode(text, value, this.culture);
                    }
                case MarkerKind.c:
                    {
                        TemplateTag value2 = new TemplateTag("cond", "#", "", descriptor.TemplateDescriptor.Condition, this.culture, this.data, null); value2.Scope.Kind = MarkerKind.c;
                        return new TemplateNode(text, value2, this.culture);
                    }
                case MarkerKind.d:
                    {
                        TemplateTag value3 = new TemplateTag("else", "", "", "", this.culture, this.data, null); value3.Scope.Kind = MarkerKind.d;
                        return new TemplateNode(text, value3, this.culture);
                    }
                case MarkerKind.e:
                    {
                        TemplateTag value4 = new TemplateTag("cond", "/", "", descriptor.TemplateDescriptor.Condition, this.culture, this.data, null); value4.Scope.Kind = MarkerKind.e;
                        return new TemplateNode(text, value4, this.culture);
                    }
                default:
                    throw new InvalidOperationException();
            }
        }

        private TagDescriptor MatchTag(ReplacingArgs args)
        {
            var match = args.RegexDetails.Match;
            string val = match.Value;
            // Cleared per match, so pending names come only from this descriptor's creation
            // through the onName callback.
            this.pendingNames.ClearPendingNames();
            if (this.IsUniqueName(val))
                return this.CreateDescriptor(match, this.pendingNames.AddPendingName);
            return null;
        }
        private TagDescriptor CreateDescriptor(Match match, Action<string> onName = null) =>
            TagDescriptor.Create(match, this.data, this.resolver, this.culture, onName);

        private TemplateError CreateUnclosedError(TemplateNode item) =>
            new TemplateError(new TemplateMatch(string.Format(LocalizedMessages.Label042, "#" + item.Expression), FindTemplate(item), 0), MatchMode.Prefix);

        private TemplateError CreateUnopenedError(TemplateNode item) =>
            new TemplateError(new TemplateMatch(string.Format(LocalizedMessages.Label041, "/" + item.Expression), FindTemplate(item), 0), MatchMode.Prefix);

        private IEnumerable<TemplateError> ValidateExpression(TemplateNode item)
        {
            ErrorMessages.CurrentNode = item;
            var node = this.engine;
            // The shared engine is pointed at this node's text, so fields are parsed from the
            // current expression.
            node.Expression = item.Text.Value;
            var variables = node.ParseFields().Select(x => x.GetPath(true));
            var exp = new ExpressionValidator(node);

            // Each field is validated on its own: a throwing field yields its own Regex-mode error
            // and the rest are still checked. Errors appear only as the caller enumerates.
            foreach (var field in node.ParseFields())
            {
                Exception error = null;
                try
                {
                    exp.Validate(item, field);
                }
                catch (Exception e)
                {
                    error = e;
                }
                if (error != null)
                    yield return new TemplateError(item, error, MatchMode.Regex);
            }
        }

        /// <summary>
        /// Returns error if any
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private TemplateError ValidateTemplate(TemplateNode item)
        {
            ErrorMessages.CurrentNode = item;
            try
            {
                // A SingleTag is looked up at index 0; other types are looked up by a path built
                // from the expression.
                var value = DataResolver.ResolveItem(this.data, item);
                switch (item.Type)
                {
                    case TemplateType.SingleTag:
                        value.GetValue(item.Expression, 0);
                        break;

                    default:
                        var path = new List<System.ValueTuple<string, int>>();
                        FillPath(item, ref path);
                        value.GetValue(item.Expression, path);
                        break;
                }
            }
            catch (Exception ex) when (ex is NullReferenceException || ex is KeyNotFoundException)
            {
                var ex2 = new KeyNotFoundException(ErrorMessages.ForNode(item, string.Format(LocalizedMessages.Label057, item.Expression)));
                return new TemplateError(item, ex2, MatchMode.Suffix);
            }
            catch (Exception ex)
            {
                return new TemplateError(item, ex, MatchMode.Suffix);
            }
            return null;
        }

        private static void FillPath(TemplateNode item, ref List<System.ValueTuple<string, int>> path)
        {
            // Example: "Orders.Items:fmt" is cut at the first colon to "Orders.Items" and becomes
            // [("Orders",0),("Items",0)]; without a colon the whole expression is split.
            path.Clear();
            var items = item.Expression;
            var index = items.IndexOf(':');
            if (index != -1)
                items = items.Substring(0, index);
            var split = items.Split('.');
            foreach (var part in split)
                path.Add(new ValueTuple<string, int>(part, 0));
        }

        private static FindResult FindTemplate(TemplateNode item) =>
            item.Text.GetRange().Find(item.Text.Value, null).Single();

        private ValidatingExpressionEngine CreateEngine(IDictionary<string, object> data)
        {
            // Uses the invariant culture and registers every top-level data entry as a source
            // under its key.
            var node = new ValidatingExpressionEngine(data, null, CultureInfo.InvariantCulture, true);
            foreach (var item in data)
                node.AddSource(item.Key, item.Value);
            return node;
        }
    }
}
