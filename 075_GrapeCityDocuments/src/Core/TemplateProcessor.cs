/*
 * Finds template tags in every range of a document with one regular expression, hands each match
 * to a replacer that turns it into template nodes, and then renders those nodes through a
 * TemplateFiller. Tags held in hyperlink addresses and field codes are first moved into ordinary
 * document text so the same search reaches them. The filler field is assigned only by
 * CollectTemplates when no checker is passed, so Fill depends on that call having run first.
 * GetErrors uses a checking replacer instead and never renders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Word;
using GrapeCity.Documents.Word.Templates;

namespace GrapeCity.Documents.Core
{
	internal class TemplateProcessor
	{
		internal const string IfType = "if_type";

		internal const string CondFull = "cond_full";

		internal const string IgnoreTag = "ignore_tag";

		/// <summary>
		/// Passed to the filler through Configure each time Fill runs, so it must be set before
		/// ProcessTemplate is called.
		/// </summary>
		internal bool SkipUnchanged
		{
			get
			{
				return skipUnchanged;
			}
			set
			{
				skipUnchanged = value;
			}
		}

		/// <summary>
		/// Matches an optional one or two backslashes, then either a calc/if/else/endif tag
		/// (cond_full, which may contain quoted strings) or a value tag with an optional type
		/// marker, a key of word characters and dots, and an optional formatter section after the
		/// first closing brace that starts with a colon.
		/// </summary>
		private const string TagPattern = "(?<ignore_tag>(\\\\|\\\\\\\\))?(?<cond_full>{{\\s*(?<if_type>(calc)|(if)|(else)|(endif))(?:[^\"]*?(?:}}|[\"][^\"]*[\"][^\"]*?|[^\"]?)*?}})|{{\\s*(?<type>[#|/])?(?<key>[\\w|.]+)\\s*}(?<formatter>(?::(?:\\\\.|[^}])*))?})";

		private const string EscapeChar = "\\";

		private static readonly Regex TagRegex = new Regex(TagPattern, RegexOptions.Compiled);

		private BrabeVelDocument document;

		private TemplateFiller filler;

		private DataTemplateOptions options;

		private IDictionary<string, object> dataSources;

		private bool skipUnchanged;

		public TemplateProcessor(BrabeVelDocument document, DataTemplateOptions options)
		{
			this.document = document;
			this.options = options;
			dataSources = this.document.DataTemplate.DataSources;
		}

		/// <summary>
		/// Incremental collection is requested only when a callback is given, which matches the
		/// FillIncrementally path that Fill chooses.
		/// </summary>
		public void ProcessTemplate(Action callback = null, bool strict = true, CultureInfo culture = null)
		{
			Fill(CollectTemplates(null, strict, culture, callback != null), culture ?? CultureInfo.CurrentCulture, callback);
		}

		/// <summary>
		/// Collects and replaces tags but never calls Fill, so nothing is rendered here.
		/// </summary>
		public void Apply(bool strict, CultureInfo culture)
		{
			CollectTemplates(null, strict, culture ?? CultureInfo.CurrentCulture, false);
		}

		public IEnumerable<TemplateError> GetErrors(bool addComments = false)
		{
			CultureInfo currentCulture = CultureInfo.CurrentCulture;
			// The checker takes the place of TemplateReplacer in CollectTemplates, so no filler is
			// created and only the errors it recorded are returned.
			TemplateReplacer2 checker = new TemplateReplacer2(dataSources, detailedChecking: true, currentCulture);
			CollectTemplates(checker, true, currentCulture, false);
			if (addComments)
			{
				TemplateErrorCommenter commenter = new TemplateErrorCommenter();
				commenter.AddComments(checker.Errors);
			}
			return checker.Errors;
		}

		private List<TemplateNode> CollectTemplates(TemplateReplacer2 checker, bool strict, CultureInfo culture, bool incremental)
		{
			FindReplaceOptions findOptions = new FindReplaceOptions(document)
			{
				RemoveEmptyRuns = true,
				RegularExpressions = true,
				ContainsFormatting = true
			};
			// Shared by reference between the two callbacks below: ReplaceMatch sets it for the
			// current match, and the replaced callback reads it for that same match.
			TagDescriptor state = null;
			ITextReplacer processor = checker;
			if (processor == null)
			{
				processor = new TemplateReplacer(dataSources, checker, strict, options, culture);
			}
			Func<ReplacingArgs, ReplaceAction> func = delegate (ReplacingArgs args)
			{
				// A single backslash before a tag escapes it, so the match is left untouched. A
				// double backslash still processes the tag, but passes true as the escaped flag to
				// ReplaceMatch.
				Group group = args.RegexDetails.Match.Groups["ignore_tag"];
				if (group.Success && group.Value == EscapeChar)
				{
					return ReplaceAction.SkipWholeMatch;
				}
				return processor.ReplaceMatch(args, group.Success, ref state);
			};
			Action<ReplacedArgs> action = delegate (ReplacedArgs args)
			{
				GrapeCity.Documents.Word.Text text = args.ReplacedRange.Texts.First;
				// When the replacer marks the state, a backslash is put back before the replaced
				// text.
				if (state.IsMarked)
				{
					text.GetRange().Texts.Insert(EscapeChar, InsertLocation.Before);
				}
				processor.SetText(text, state);
			};
			findOptions.ReplacingCallback = func;
			findOptions.ReplacedCallback = action;
			List<TemplateNode> list = new List<TemplateNode>();
			// Tags inside hyperlinks and field codes are pulled out before the search so the regex
			// pass can see them. Reset and SelectRange give the processor a fresh start for each
			// range before Replace runs.
			foreach (RangeBase item in document.GetAllRanges())
			{
				ExtractHyperlinkTags(item);
				ExtractFieldCodeTags(item);
				processor.Reset();
				processor.SelectRange(item);
				RangeBaseFindReplaceExtensions.Replace(item, TagPattern, string.Empty, findOptions);
				List<TemplateNode> list2 = processor.GetRanges();
				if (list2 != null)
				{
					list.AddRange(list2);
				}
			}
			if (checker != null)
			{
				return list;
			}
			// The filler is built from the data source map, state and aliases that the replacer
			// accumulated over all ranges.
			TemplateReplacer replacer = processor as TemplateReplacer;
			filler = new TemplateFiller(replacer.DataSourceMap, replacer.State, replacer.Aliases, options, incremental);
			return list;
		}

		private void ExtractHyperlinkTags(RangeBase range)
		{
			foreach (Hyperlink hyperlink in range.Hyperlinks)
			{
				string address = hyperlink.Address?.ToString();
				if (string.IsNullOrEmpty(address))
				{
					continue;
				}
				// The address is URL-decoded first so that tag braces written as percent escapes
				// still match.
				address = WebUtility.UrlDecode(address);
				MatchCollection matchCollection = TagRegex.Matches(address);
				var (newAddress, list, list2) = ExtractTags(address, matchCollection);
				if (list == null)
				{
					continue;
				}
				// The address keeps only the text left after all tags are removed. Each tag,
				// carrying its link position, goes into a new run at the start of the hyperlink,
				// and a copy with the ignore formatter goes into a new run placed before the
				// hyperlink.
				hyperlink.Address = new Uri(newAddress, UriKind.RelativeOrAbsolute);
				Range target = hyperlink.GetRange();
				target = target.Runs.Insert(InsertLocation.Start).GetRange();
				foreach (string item in list)
				{
					target.Texts.Insert(item, InsertLocation.End);
				}
				target = hyperlink.GetRange().Runs.Insert(InsertLocation.Before).GetRange();
				foreach (string item2 in list2)
				{
					target.Texts.Insert(item2, InsertLocation.Start);
				}
			}
		}

		private static (string, List<string>, List<string>) ExtractTags(string text, MatchCollection matches)
		{
			// Matches are removed from last to first so that earlier indexes stay valid. For
			// "a{{x}}b{{y}}c", {{y}} gets 13-(7+5)=1, then on "a{{x}}bc" {{x}} gets 8-(1+5)=2,
			// both counted from the end of the final "abc". The lists are reversed back into
			// document order. When nothing matches, the result is default, with null lists.
			IOrderedEnumerable<Match> source = from Match m in matches
											   orderby m.Index descending
											   select m;
			if (!source.Any())
			{
				return default((string, List<string>, List<string>));
			}
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (Match item in source)
			{
				list.Add(AddLinkFormatter(item.Value, text.Length - (item.Length + item.Index)));
				list2.Add(AddIgnoreFormatter(item.Value));
				if (item.Length == text.Length)
				{
					text = string.Empty;
				}
				else
				{
					text = text.Remove(item.Index, item.Length);
				}
			}
			list.Reverse();
			list2.Reverse();
			return (text, list, list2);
		}

		private static string AddLinkFormatter(string tag, int position)
		{
			// Inserting before the last closing brace appends the text to the tag's formatter
			// section, for example {{x}} becomes {{x}…}.
			string formatter = string.Format(LinkConverter.LinkFormat, position);
			int num = tag.LastIndexOf('}');
			return tag.Insert(num, formatter);
		}

		private static string AddIgnoreFormatter(string tag)
		{
			int num = tag.LastIndexOf('}');
			return tag.Insert(num, IgnoreFilter.IgnoreSyntax);
		}

		private void ExtractFieldCodeTags(RangeBase range)
		{
			foreach (ComplexField complexField in range.ComplexFields)
			{
				if (string.IsNullOrEmpty(complexField.Code))
				{
					continue;
				}
				// The hyperlink field parser is tried first, and the generic FieldBase is used
				// when it does not handle the code. Tags are searched in the field value without
				// URL decoding.
				FieldBase field = new HyperlinkField(complexField.Code);
				if (!field.IsHandled)
				{
					field = new FieldBase(complexField.Code);
				}
				MatchCollection matchCollection = TagRegex.Matches(field.Field.Value);
				var (argument, list, list2) = ExtractTags(field.Field.Value, matchCollection);
				if (list != null)
				{
					// The code is rebuilt from the stripped value. Tags with link positions go at
					// the start of the result range, and ignore-formatted copies go into the run
					// that holds the field's begin character.
					field.Field.Value = argument;
					complexField.Code = field.Field.Result;
					Range target = complexField.GetResultRange();
					target = target.Runs.Insert(InsertLocation.Start).GetRange();
					foreach (string item in list)
					{
						target.Texts.Insert(item, InsertLocation.End);
					}
					target = complexField.BeginChar.GetRange().ParentRun.GetRange();
					foreach (string item2 in list2)
					{
						target.Texts.Insert(item2, InsertLocation.Start);
					}
				}
			}
		}

		private void Fill(List<TemplateNode> nodes, CultureInfo culture, Action callback)
		{
			// With no nodes, the filler is neither configured nor used.
			if (!nodes.Any())
			{
				return;
			}
			filler.Configure(culture, SkipUnchanged);
			if (callback == null)
			{
				FillAll(nodes);
			}
			else
			{
				FillIncrementally(nodes, callback);
			}
		}

		private void FillAll(List<TemplateNode> nodes)
		{
			foreach (TemplateNode item in nodes)
			{
				// Every node is rendered at index 0. Pending output is then flushed and the
				// tracked regions deleted, after which bookmark copies are resolved in each node's
				// body.
				filler.RenderNode(item, item, 0);
			}
			filler.ResetState();
			RegionTracker regions = filler.Output;
			filler.FlushPending();
			regions.DeleteAll();
			foreach (TemplateNode item2 in nodes)
			{
				BookmarkCopies.ResolveBookmarkCopies(item2.FullRange.OwnerBody, false);
			}
		}

		private void FillIncrementally(List<TemplateNode> nodes, Action callback)
		{
			// Repeat counts are read up front, and the largest one sets how many passes run. The
			// loop condition still runs one pass when every count is zero.
			Dictionary<TemplateNode, int> dictionary = new Dictionary<TemplateNode, int>();
			int max = 0;
			foreach (TemplateNode item2 in nodes)
			{
				int count = filler.GetRepeatCount(item2);
				dictionary[item2] = count;
				if (max < count)
				{
					max = count;
				}
			}
			for (int i = 0; i == 0 || i < max; i++)
			{
				foreach (TemplateNode item3 in nodes)
				{
					// Each node renders item i until its own count runs out, then keeps rendering
					// its last item. With counts 3 and 5, the first node renders 0,1,2,2,2 over
					// five passes; a count of 0 always gives index 0.
					int index = Math.Min(Math.Max(dictionary[item3] - 1, 0), i);
					filler.RenderNode(item3, item3, index);
				}
				filler.ResetState();
				RegionTracker regions = filler.Output;
				filler.FlushPending();
				// The callback runs between ExtractAll and RestoreAll. Each pass ends by restoring
				// and clearing the tracked regions before the next render starts.
				regions.ExtractAll();
				foreach (TemplateNode item4 in nodes)
				{
					BookmarkCopies.ResolveBookmarkCopies(item4.FullRange.OwnerBody, true);
				}
				callback();
				regions.RestoreAll();
				regions.Clear();
			}
		}
	}
}
