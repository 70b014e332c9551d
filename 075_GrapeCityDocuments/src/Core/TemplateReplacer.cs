/*
 * Feeds regex tag matches from a text-replace pass into a TemplateTree. ReplaceMatch turns each
 * match into a TagDescriptor and sets the replacement text. SetText then records plain tags as
 * nodes and expands block markers (repeat, condition, else, condition-end) by inserting "phantom"
 * tag texts and inner_range start/end markers around the matched text. The ids of inserted
 * phantoms are kept in phantomIds, so that later passes can blank phantom texts they did not
 * create. Reset must run before SetText or GetRanges, because it creates the tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Word;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Word.Templates;


namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
	internal class TemplateReplacer : ITextReplacer
    {
        #region Private members

        RangeTemplateManager rangeManager;

    	IDictionary<string, object> sources;

		TemplateTree tree;

        ValidatingExpressionEngine engine;

        TemplateResolver resolver;

		/// <summary>
		/// Not cleared by Reset, so ids recorded in earlier passes still count as current in later
		/// ones.
		/// </summary>
		HashSet<Guid> phantomIds = new HashSet<Guid>();

        System.Globalization.CultureInfo cultureInfo;

    #endregion Private members

    #region constructor

	    public TemplateReplacer(IDictionary<string, object> dataSources,
				TemplateReplacer2 globalization,
	        bool isHtmlMode, GrapeCity.Documents.Word.DataTemplateOptions options, CultureInfo culture)
	    {
	        sources = dataSources;

	        rangeManager = new RangeTemplateManager();

            resolver = new TemplateResolver(dataSources, isHtmlMode);

            cultureInfo = culture;

	        InitEngine(dataSources, options, culture);
	    }

        public TemplateReplacer(IDictionary<string, object> dataSources,
            bool isHtmlMode, GrapeCity.Documents.Word.DataTemplateOptions options, CultureInfo culture)
            : this(dataSources, null, isHtmlMode, options, culture)
        {
	    }

        #endregion

        public IDictionary<string, object> DataSourceMap
        {
            get { return sources; }
        }
        public RangeTemplateManager State
        {
            get { return rangeManager; }
        }

        public ValidatingExpressionEngine Aliases
        {
            get { return engine; }
        }

    /// <summary>
    /// Only the tree is rebuilt here; rangeManager, the engine and phantomIds carry over between
    /// passes.
    /// </summary>
    public void Reset()
        {
            tree = new TemplateTree(rangeManager);
        }

        /// <summary>
        /// Finish runs before Roots is returned, so callers get the completed tree.
        /// </summary>
        public List<TemplateNode> GetRanges()
        {
			tree.Finish();
			return tree.Roots;
        }

        public void SelectRange(RangeBase range)
        {
            TemplateParser.Validate(range);
        }

        /// <summary>
        /// Always returns Replace: the matched text is swapped for the descriptor's own rendering,
        /// and the descriptor is handed back through the ref parameter for SetText.
        /// </summary>
        public ReplaceAction ReplaceMatch(ReplacingArgs args,
            bool marked, ref TagDescriptor descriptor)
        {
            descriptor = CreateDescriptor(args.RegexDetails.Match);

            descriptor.IsMarked = marked;

            args.Replacement = descriptor.Describe();

            return ReplaceAction.Replace;
        }

        /// <summary>
        /// Off is a plain tag. On is a block marker, expanded according to IfType.
        /// </summary>
        public void SetText(Text text, TagDescriptor descriptor)
        {

            switch (descriptor.Kind)
            {
                case TriState.Off:
                    // A plain tag under a phantom block is never added as a node here: stale ones
                    // have their text emptied, and the rest are skipped.
                    if (descriptor.TagDescriptor2.HasAncestorOfType(typeof(PhantomBlockBehavior)))
                    {
                        if (IsStalePhantom(text, descriptor, phantomIds))
                        {
                            text.Value = "";
                            return;
                        }
                    }
                    else
                    {
                        AddNode(text, descriptor.TagDescriptor2);
                    }
                    break;
                case TriState.On:   // block outer
                    AddAliases(descriptor.TemplateDescriptor, engine);


                    switch (descriptor.TemplateDescriptor.IfType)
                    {
                        case MarkerKind.Repeat:  // repeat
                            // The block's nodes are inserted as phantoms before the text and
                            // recorded in Targets. Without targets, an inner_range start is
                            // inserted instead.
                            InsertTargetsBefore(text, descriptor.TemplateDescriptor);  // repeat-begin

                            if (!descriptor.TemplateDescriptor.HasTargets)
                            {
                                InsertRangeStart(text, InsertLocation.Before, SizeMode.Auto);

                            }

                            var calcTag = new TemplateTag("calc", "", "", descriptor.TemplateDescriptor.Condition, cultureInfo, sources);

                            calcTag.Scope.Kind = MarkerKind.Repeat;

                            CopyBlockValues(descriptor.TemplateDescriptor, calcTag.Scope, phantomIds);

                            AddNode(text, calcTag);

                            // Targets are cleared and the nodes are inserted again after the text,
                            // so Targets now holds the trailing copies. CopyBlockValues has
                            // already recorded the ids of the leading copies.
                            if (descriptor.TemplateDescriptor.HasTargets)
                            {
                                descriptor.TemplateDescriptor.Targets.Clear();
                                InsertTargetsAfter(text, descriptor.TemplateDescriptor);
                            }
                            else
                            {
                                InsertRangeEnd(text, InsertLocation.After, SizeMode.Auto);
                            }

                            AddIds(phantomIds, descriptor.TemplateDescriptor.Targets);

                            break;
                        // The condition tag is followed by an inner_range start with Exact size,
                        // which the matching else or condition-end closes.
                        case MarkerKind.Condition: // condition
                            InsertTargetsBefore(text, descriptor.TemplateDescriptor);  // condition-begin

                            var condTag = new TemplateTag("cond", "#", "", descriptor.TemplateDescriptor.Condition, cultureInfo, sources);

                            condTag.Scope.Kind = MarkerKind.Condition;
                            CopyBlockValues(descriptor.TemplateDescriptor, condTag.Scope, phantomIds);

                            AddNode(text, condTag);

                            phantomIds.Add(InsertRangeStartAfter(text, SizeMode.Exact).Id);
                            break;
                        // Closes the preceding condition's range, then opens the else range. Both
                        // markers are recorded as phantoms.
                        case MarkerKind.Else:  // else
                            phantomIds.Add(InsertRangeEndBefore(text, SizeMode.AtLeast).Id);  // prev condition-end

                            var elseTag = new TemplateTag("else", "", "", "", cultureInfo, sources);

                            elseTag.Scope.Kind = MarkerKind.Else;

                            // The else node gets an empty Guid and Else formatting before it is
                            // added to the tree.
                            AddNode(text, elseTag, node =>
                            {
                                node.Formatting.Kind = MarkerKind.Else;
                                node.Id = Guid.Empty;
                            });

                            phantomIds.Add(InsertRangeStartAfter(text, SizeMode.AtLeast).Id); // else-begin

                            break;
                        // Closes the open range with Relative size, inserts the trailing targets,
                        // then adds the closing "/" condition tag.
                        case MarkerKind.ConditionEnd:  // condition-end
                            phantomIds.Add(InsertRangeEndBefore(text, SizeMode.Relative).Id);  // else-end
                            InsertTargetsAfter(text, descriptor.TemplateDescriptor);
                            var endTag = new TemplateTag("cond", "/", "",
                                descriptor.TemplateDescriptor.Condition, cultureInfo, sources);

                            endTag.Scope.Kind = MarkerKind.ConditionEnd;
                            CopyBlockValues(descriptor.TemplateDescriptor, endTag.Scope, phantomIds);


                            AddNode(text, endTag); // condition-end
                            break;
                    }
                    break;
            }
        }

        #region Phantoms

    private void InitEngine(IDictionary<string, object> dataSources,
            GrapeCity.Documents.Word.DataTemplateOptions options, CultureInfo culture)
    {
        engine = new ValidatingExpressionEngine(dataSources, options, culture, true);

        // Since sources may only be added to the source dictionary
        // lazily, we need to make a snapshot of the objects that
        // were added thus far and use them in the source resolver

        foreach (var kvp in dataSources)
        {
            engine.AddSource(kvp.Key, kvp.Value);
        }
    }

    private TagDescriptor CreateDescriptor(System.Text.RegularExpressions.Match match)
    {
        return TagDescriptor.Create(match, sources, resolver, cultureInfo);
    }

		/// <summary>
		/// Does nothing for a block without targets. Otherwise it copies the target values into
		/// scope.Values, records the target ids, and adds any value field labels to
		/// scope.ValueKeys.
		/// </summary>
		static void CopyBlockValues(ConditionalBlock block, TemplateScope scope, HashSet<Guid> ids)
		{
			if (!block.HasTargets)
			{
				return;
			}

			// copy constants
			TemplateScope.CopyValues(block.Targets, scope.Values);

			AddIds(ids, block.Targets);

			if (!block.HasValueFields)
			{
				return;
			}

			// copy labels
			foreach (var lbl in block.ValueFields)
			{
				scope.ValueKeys.Add(lbl);
			}
		}

        /// <summary>
        /// Registers every alias of the block on the shared engine through TryAddAlias before the
        /// block's tags are added.
        /// </summary>
        static void AddAliases(ConditionalBlock block, ValidatingExpressionEngine expressionEngine)
        {
            foreach (var alias in block.Aliases)
            {
                expressionEngine.TryAddAlias(alias.Key, alias.Value);
            }
        }

		static void AddIds(HashSet<Guid> hashSet, Dictionary<string, TemplateNode> dictionary)
		{
			foreach (var item in dictionary)
			{
				hashSet.Add(item.Value.Id);
			}
		}

        /// <summary>
        /// Inserts an "inner_range" start phantom. The SizeMode is stored in the scope state for
        /// later range processing.
        /// </summary>
        TemplateNode InsertRangeStart(Text text,
            InsertLocation location, SizeMode mode)
        {
            var tag = new TemplateTag("inner_range", "#", "", "#inner_range", cultureInfo, sources);

            tag.Scope.Kind = MarkerKind.RangeStart;
            tag.Scope.State = mode;

            return InsertPhantom(text, tag, location);
        }

        TemplateNode InsertRangeStartAfter(Text text,
            SizeMode mode)
        {
            return InsertRangeStart(text, InsertLocation.After, mode);
        }

        TemplateNode InsertRangeEnd(Text text,
            InsertLocation location,
            SizeMode mode)
        {
            // The end marker's formatting kind is set to RangeEnd in the callback, after the node
            // has been added to the tree.
            var tag = new TemplateTag("inner_range", "/", "",
                "/inner_range", cultureInfo, sources);

            tag.Scope.Kind = MarkerKind.RangeEnd;
            tag.Scope.State = mode;

            return InsertPhantom(text, tag, location, node =>
            {
                node.Formatting.Kind = MarkerKind.RangeEnd;

            });
        }

        TemplateNode InsertRangeEndBefore(Text text,
            SizeMode mode)
        {
            return InsertRangeEnd(text, InsertLocation.Before, mode);
        }



        // add phantom
        TemplateNode AddNode(Text text, TemplateTag tag, Action<TemplateNode> callback = null)
        {
            // Nodes without a formatting override, or with Phantom formatting, go through the
            // resolver. A resolver error is thrown at once, and the node is not added.
            var node = new TemplateNode(text, tag, cultureInfo);
            

            if (!node.HasFormattingOverride() ||
                node.Formatting.Kind == MarkerKind.Phantom)
            {
                var result = resolver.Resolve(node);
                if (result.Error != null)
                {
                    throw result.Error;
                }
            }

	        // The callback runs before tree.Add, so its changes are in place when the node enters
	        // the tree.
	        if (callback != null)
	        {
		        callback.Invoke(node);
	        }
			
            tree.Add(node);

            return node;
        }

        void InsertTargetsBefore(Text text, 
            ConditionalBlock block)
        {
            // Every node is inserted before the same text, in block order. When two nodes share an
            // expression, only the first is kept in Targets.
            foreach (var tag in block.Nodes)
            {
                InsertPhantom(text, tag, 
                    InsertLocation.Before, node =>
                {
                    node.Formatting.Kind = MarkerKind.Phantom;

                    if (!block.Targets.ContainsKey(
                        node.Expression))
                    {
                        block.Targets.Add(node.Expression, node);
                    }

                });
            }
        }

        void InsertTargetsAfter(Text text, 
            ConditionalBlock block)
        {

            var count = block.Nodes.Count();
            var current = text;

            // Walks the nodes from last to first, inserting each after the previous insert: the
            // callback moves current to the new node's text.
            for (var i = count - 1; i >= 0; i--)
            {
                var tag = block.Nodes[i];

                InsertPhantom(current, tag, 
                    InsertLocation.After, node =>
                {
                    node.Formatting.Kind = MarkerKind.Phantom;

                    if (!block.Targets.ContainsKey(
                      node.Expression))
                    {
                        block.Targets.Add(node.Expression, node);
                    }

                    current = node.Text;
                });
            }
        }

        TemplateNode InsertPhantom(Text text,
            TemplateTag tag,
            InsertLocation location,
            Action<TemplateNode> callback = null)
        {
            var range = text.GetRange();

            // Untyped tags default to Phantom. Range tags keep the RangeStart or RangeEnd kind
            // they were given.
            if (tag.Scope.Kind == MarkerKind.None)
            {
                tag.Scope.Kind = MarkerKind.Phantom;
            }

            // The interpolation yields "{{" + RawText + "}:phantom()}", so for RawText "x" the
            // text inserted is "{{x}:phantom()}".
            var inserted = range.Texts.Insert(
                $"{{{{{tag.RawText}}}:phantom()}}", location);

            // AddNode runs without the callback, so resolution and tree insertion see the node
            // before the callback changes it.
            var node = AddNode(inserted, tag);

	        if (callback != null)
	        {
		        callback.Invoke(node);
	        }

			return node;
        }

        /// <summary>
        /// Null descriptors, texts outside a phantom block, and else tags are never stale.
        /// </summary>
        static bool IsStalePhantom(Text text,
            TagDescriptor descriptor, HashSet<Guid> ids)
        {
            if (descriptor.TagDescriptor2 == null)
            { // root etc
                return false;
            }
            if (!descriptor.TagDescriptor2.HasAncestorOfType(typeof(PhantomBlockBehavior)))
            {
                return false;
            }
	        if (descriptor.TagDescriptor2.Key == "else")
	        {
		        return false;
	        }

            // A text with no state, or a pass with no recorded ids, counts as stale. Otherwise the
            // text is stale when its state id is not among the recorded phantom ids.
            if (!text.HasState)
            {
                return true;
            }

            if (!ids.Any())
            {
                return true;
            }

            return !ids.Contains(text.State.UniqueId);
        }
        #endregion
	}

}
