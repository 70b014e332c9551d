/*
 * Wraps the text object of a template tag and mirrors most of its properties into that text's
 * State, so the one-argument constructor can rebuild the node from the text alone. Range tags
 * collect children and are closed by SetEnd with a matching end tag, which fixes persistent
 * content and full ranges that RemoveTemplate or DeleteInnerRange later release. The copy mode
 * lives both as a block-behavior modifier in the modifier chain and as text inside the tag, and
 * changing CopyMode rewrites both. Classify runs a value through the modifier chain and sorts the
 * result into an ElementInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Word;
namespace GrapeCity.Documents.Core
{
	internal class TemplateNode
	{
		public const char PathSeparator = '.';
		public const string HashToken = "#";
		public const string SlashToken = "/";
		public TemplateType Type { get; private set; }
		public Direction Scope { get; set; }
		public TemplateNode Parent {
			get {
				return parent;
			}
			set {
				parent = value;
				// Setting the parent also stores its Id as ParentId in the text state; a null
				// parent stores an empty Guid.
				ParentId = parent?.Id ?? default;
			}
		}
		public string Expression { get; internal set; }

		public string RootName {
			get {
				return Text.State.RootName;
			}
			set {
				Text.State.RootName = value;
			}
		}
		public TemplateScope Formatting {
			get {
				return Text.State.Scope;
			}
		}

		public TemplateValueFilter Modifiers { get; private set; }

		/// <summary>
		/// Tries to get the nearest modifier of the given type from the modifier chain of this tag.
		/// </summary>
		public bool FindAncestor<T>(out T p) where T : TemplateValueFilter
		{
			// Walks the Next links from the head, so the first match in chain order wins; p stays
			// default when none matches.
			for (TemplateValueFilter a = Modifiers; a != null; a = a.Next)
			{
				if (a is T)
				{
					p = (T)a;
					return true;
				}
			}
			p = default;
			return false;
		}

		public GrapeCity.Documents.Word.Text Text { get; private set; }

		/// <summary>
		/// Tags included within this tag
		/// </summary>
		public List<TemplateNode> Children { get; private set; }

		/// <summary>
		/// Range surrounded by the start and end tags
		/// </summary>
		public GrapeCity.Documents.Word.Range ContentRange {
			get {
				// Before SetEnd, _contentRange is null and the range of the tag text itself is
				// returned.
				return _contentRange ?? Text.GetRange();
			}
		}

		/// <summary>
		/// Range covering start tag to end tag
		/// </summary>
		public GrapeCity.Documents.Word.Range FullRange
		{
			get
			{
				// Before SetEnd nothing is cached, and a new range is computed on each read.
				return _fullRange ?? GetFullRange(Text);
			}
		}
		public Guid Id {
			get
			{
				return Text.State.UniqueId;
			}
			set
			{
				Text.State.UniqueId = value;
			}
		}
		public Guid ParentId {
			get
			{
				return Text.State.SourceId;
			}
			set
			{
				Text.State.SourceId = value;
			}
		}

		/// <summary>
		/// Gets or sets the copy mode for this tag
		/// </summary>
		public TemplateCopyModeEnum CopyMode
		{
			get
			{
				return Text.State.CopyMode;
			}
			set
			{
				// Returns early on an unchanged mode, so the tag text and modifier chain are only
				// rewritten on a real change.
				if (Text.State.CopyMode == value)
					return;

				// insertCopyModeToTag reads the old CopyMode to strip its text, so the state must
				// still hold the old value at this point.
				insertCopyModeToTag(value);

				Text.State.CopyMode = value;
			}
		}

		/// <summary>
		/// Template ID
		/// </summary>
		public Guid GroupId
		{
			get
			{
				return Text.State.TargetId;
			}
			set
			{
				Text.State.TargetId = value;
			}
		}

		/// <summary>
		/// Text at the end of range
		/// </summary>
		public GrapeCity.Documents.Word.Text EndText {
			get {
				// For tags other than Range, the start and end text are the same object.
				if (Type != TemplateType.Range)
					return Text;

				return _range_endText;
			}
			private set {
				_range_endText = value;
			}
		}

		/// <summary>
		/// Successfully Parsed
		/// </summary>
		public bool IsComplete {
			get {
				// An End tag is complete by itself; a Range tag only after SetEnd has stored its
				// closing text.
				return Type == TemplateType.End || _range_endText != null;
			}
		}

		internal void ReplaceText(GrapeCity.Documents.Word.Text newText)
		{
			CopyAndDeleteTextObject(Text, newText);
			Text = newText;
		}

		internal void ReplaceEndText(GrapeCity.Documents.Word.Text newText)
		{
			CopyAndDeleteTextObject(EndText, newText);
			_range_endText = newText;
		}

		internal static readonly ContentKind[] SupportedKinds = new ContentKind[]
				{
					ContentKind.Table,
					ContentKind.Paragraph,
				};
		TemplateNode parent;
		GrapeCity.Documents.Word.Text _range_endText;
		GrapeCity.Documents.Word.PersistentRange _contentRange;
		GrapeCity.Documents.Word.PersistentRange _fullRange;

		public TemplateNode(GrapeCity.Documents.Word.Text t, TemplateTag parsedTag, CultureInfo defaultFormattingCulture)
		{
			Text = t;
			Expression = parsedTag.Key;
			RootName = parsedTag.RootName;
			Scope = Direction.Forward;
			Type = parsedTag.Type;
			if (Type == TemplateType.Range)
				Children = new List<TemplateNode>();
			Modifiers = parsedTag.Formatter;
			// The mode is read from these same modifiers, so a mode other than Default finds its
			// parameter already present and the tag text is not rewritten.
			CopyMode = getCopyModeByModifiers(Modifiers);
			// Stores the parsed key, modifiers, type and raw text in the text's state for later
			// rebuilding by the one-argument constructor.
			Text.State.Key = Expression;
			Text.State.Formatter = Modifiers;
			Text.State.Type = Type;
			Text.State.RawText = Text.Value;

			InitializeFormatParameters(parsedTag);
		}

		public TemplateNode(GrapeCity.Documents.Word.Text t)
		{
			Text = t;
			Expression = t.State.Key;
			// RootName is the part of the key before the first '.'; e.g. "order.items" gives
			// "order", and a key without '.' is its own root.
			if (Expression.Contains(PathSeparator))
				RootName = Expression.Substring(0, Expression.IndexOf(PathSeparator));
			else
				RootName = Expression;
			Modifiers = t.State.Formatter;
			Type = t.State.Type;
			CopyMode = t.State.CopyMode;
			Scope = Direction.Forward;
			if (Type == TemplateType.Range)
				Children = new List<TemplateNode>();

			// The argument is the text's own State here, so InitializeFormatParameters returns at
			// once.
			InitializeFormatParameters(t.State);
		}

		// copy constructor
		public TemplateNode(GrapeCity.Documents.Word.Text t, TemplateNode other)
		{
			Text = t;

			// RootName, scope formatting and ids are not copied; they come from whatever state t
			// already holds.
			Expression = other.Expression;
			Modifiers = other.Modifiers;
			Type = other.Type;
			CopyMode = other.CopyMode;
			if (Type == TemplateType.Range)
				Children = new List<TemplateNode>();
		}

		/// <summary>
		/// Adds a parameter for a copy mode to the tag itself, flushes out the actual parameters of the tag, and also updates the content of the tag.
		/// </summary>
		void insertCopyModeToTag(TemplateCopyModeEnum copyMode)
		{
			if (Type != TemplateType.Range)
				return; // tags without range are not allowed to have a copy mode

			// If a parameter for the requested mode is already in the chain, nothing changes.
			if (tagHasParameterForCopyMode(copyMode))
				return;

			// Only the first block-behavior modifier is unlinked, and only when the current mode
			// is not Default; the new one is then pushed to the head of the chain.
			removeCopyModeParam();

			insertCopyModeParam(copyMode);

			// Text removal uses the old CopyMode, which is still in state because the setter
			// assigns the new value afterwards.
			string newContent = removeCopyModeFromContent(Text.Value, CopyMode);

			Text.Value = insertModeToTagOnly(newContent, copyMode);
		}

		/// <summary>
		/// Checks if the current tag already has a param for the specified copy mode
		/// </summary>
		bool tagHasParameterForCopyMode(TemplateCopyModeEnum copyMode)
		{
			TemplateValueFilter parameter = Modifiers;
			while (parameter != null)
			{
				// Other modifiers are skipped, and a block behavior of the other mode does not
				// stop the scan.
				if (!(parameter is ParagraphBlockBehavior) && !(parameter is RunBlockBehavior))
				{
					parameter = parameter.Next;
					continue;
				}

				if (parameter is ParagraphBlockBehavior && copyMode == TemplateCopyModeEnum.ParagraphOnly)
					return true; // Mode is there

				if (parameter is RunBlockBehavior && copyMode == TemplateCopyModeEnum.RunOnly)
					return true; // Mode is there

				parameter = parameter.Next;
			}
			return false;
		}

		void removeCopyModeParam()
		{
			if (CopyMode == TemplateCopyModeEnum.Default)
				return;

			TemplateValueFilter prev = null;
			TemplateValueFilter param = Modifiers;
			while (param != null)
			{
				if (!(param is ParagraphBlockBehavior) && !(param is RunBlockBehavior))
				{
					prev = param;
					param = param.Next;
				}
				else
				{
					if (prev != null)
					{
						prev.Next = param.Next;
					}
					else
					{
						// Unlinking the head means moving Modifiers itself to the next element.
						Modifiers = param.Next;
					}
					param.Next = null;
					return;
				}
			}
		}

		void insertCopyModeParam(TemplateCopyModeEnum newCopyMode)
		{
			TemplateValueFilter p = null;
			switch (newCopyMode)
			{
				case TemplateCopyModeEnum.Default:
					return;
				case TemplateCopyModeEnum.ParagraphOnly:
					// The parameter is created by name through the factory and becomes the new
					// head of the chain.
					p = TemplateFactory.CreateBlockHandler("pbb", null, null, Text.Value);
					break;
				case TemplateCopyModeEnum.RunOnly:
					p = TemplateFactory.CreateBlockHandler("rbb", null, null, Text.Value);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(newCopyMode));
			}
			p.Next = Modifiers;
			Modifiers = p;
		}

		string insertModeToTagOnly(string content, TemplateCopyModeEnum copyMode, bool addArgumentBrackets = true)
		{
			if (copyMode == TemplateCopyModeEnum.Default)
				return content;

			var (pNameWithArg, rNameWithArg) = getCopyModeParamNames(copyMode);
			// With addArgumentBrackets the first name is used, otherwise the second; "()" is
			// appended in both cases.
			string paramName = addArgumentBrackets ? pNameWithArg : rNameWithArg;

			// The insertion point is just past the first '}'; if a ':' already follows, only the
			// name goes after it, otherwise ':' and the name are inserted together.
			int modeInsertAt = content.IndexOf('}') + 1;

			if (content[modeInsertAt] == ':') // for a delimiter
				return content.Insert(modeInsertAt + ":".Length, paramName + "()");

			return content.Insert(modeInsertAt, ":" + paramName + "()");
		}

		string removeCopyModeFromContent(string content, TemplateCopyModeEnum copyMode)
		{
			if (copyMode == TemplateCopyModeEnum.Default)
				return content;

			var (pNameWithArg, rNameWithArg) = getCopyModeParamNames(copyMode);
			// Prefers the first name and falls back to the second only when the first is null or
			// empty.
			string paramName = String.IsNullOrEmpty(pNameWithArg) ? rNameWithArg : pNameWithArg;

			if (paramName == null)
				return content;

			// First tries to remove ":name()" as a whole, then "name()" alone; both removals count
			// two extra characters for the brackets.
			int modeInsertAt = content.IndexOf(":" + paramName);
			if (modeInsertAt >= 0)
				return content.Remove(modeInsertAt, ":".Length + paramName.Length + "()".Length);

			modeInsertAt = content.IndexOf((paramName ?? ""));
			if (modeInsertAt >= 0)
				return content.Remove(modeInsertAt, paramName.Length + "()".Length);

			return content;
		}

		private (string pNameWithArg, string rNameWithArg) getCopyModeParamNames(TemplateCopyModeEnum copyMode)
		{
			INamedItem param = null;
			switch (copyMode)
			{
				case TemplateCopyModeEnum.Default:
					return (null, null);
				case TemplateCopyModeEnum.ParagraphOnly:
					param = TemplateFactory.CreateBlockHandler("pbb", null, null, Text.Value) as INamedItem;
					break;
				case TemplateCopyModeEnum.RunOnly:
					param = TemplateFactory.CreateBlockHandler("rbb", null, null, Text.Value) as INamedItem;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(copyMode));
			}
			// The Name and Description of the created handler serve as the two spellings of the
			// parameter.
			return (param.Name, param.Description);
		}

		/// <summary>
		/// Converts the given value to the internal format.
		/// </summary>
		public ElementInfo Classify(object p)
		{
			if (Modifiers != null)
				p = Modifiers.Format(p);

			ElementInfo info = default;

			// A SourceKind sets only Kind, an ImageFillApplier becomes Source with Kind Text, a
			// LabelInfo becomes Key with Kind Picture, and anything else, null included, goes to
			// Value.
			switch (p)
			{
				case SourceKind kind:
					info.Kind = kind;
					break;

				case ImageFillApplier applier:
					info.Kind = SourceKind.Text;
					info.Source = applier;
					break;

				case LabelInfo label:
					info.Kind = SourceKind.Picture;
					info.Key = label;
					break;

				default:
					info.Value = p;
					break;
			}
			return info;
		}

		public void AddChild(TemplateNode d)
		{
			// Only Range tags take children, and an End tag is never accepted as a child; either
			// case throws InvalidTemplateStructureException.
			if (Type != TemplateType.Range)
				throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(ErrorMessages.ForNode(d, string.Format(LocalizedMessages.Label021, Text.Value)));
			if (d.Type == TemplateType.End)
				throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(ErrorMessages.ForNode(d, string.Format(LocalizedMessages.Label022, d.Text.Value)));
			Children.Add(d);
		}

		public void SetEnd(TemplateNode closingTag)
		{
			if (Type != TemplateType.Range)
				throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(ErrorMessages.ForNode(closingTag, string.Format(LocalizedMessages.Label021, Text.Value)));
			if (closingTag.Type != TemplateType.End)
				throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(ErrorMessages.ForNode(closingTag, string.Format(LocalizedMessages.Label025, Text.Value)));
			// The closing tag must carry the same key and the same Id as the opening tag.
			if (Expression != closingTag.Expression || Id != closingTag.Id)
				throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(ErrorMessages.ForNode(closingTag, string.Format(LocalizedMessages.Label026, closingTag.Text.Value, Text.Value)));
			_range_endText = closingTag.Text;
			// Content runs from the end of the opening text to the start of the closing text; the
			// full range covers both tags and may be widened by CopyService depending on CopyMode.
			_contentRange = Text.GetRange().GetPersistentRange(Text.End, _range_endText.Start);
			_fullRange = getFulllRangeOf(Text, closingTag.Text);
		}

		public void RemoveTemplate()
		{
			if (Type != TemplateType.Range)
				throw new InvalidOperationException(string.Format(LocalizedMessages.Label033, Text.Value));
			// The persistent ranges are set only by SetEnd, so SetEnd must run first; the tag
			// texts are deleted unless the text has a state whose Key is null.
			if (!Text.HasState || Text.State.Key != null)
			{
				Text.Delete();
				_range_endText.Delete();
			}

			_contentRange.Dispose();
			_fullRange.Dispose();
		}

		public void DeleteInnerRange()
		{
			if (Type != TemplateType.Range)
				throw new InvalidOperationException(string.Format(LocalizedMessages.Label033, Text.Value));
			_contentRange.Dispose();
			// Deletes everything the full range covers, tags included, then releases the
			// persistent ranges.
			_fullRange.Delete();
			_fullRange.Dispose();
		}

		public bool HasFormattingOverride()
		{
			return Text.State.HasScope && Text.State.Scope.Kind != default;
		}

		void CopyAndDeleteTextObject(GrapeCity.Documents.Word.Text prevTextObj, GrapeCity.Documents.Word.Text newTextObj)
		{
			newTextObj.State = prevTextObj.State;
			newTextObj.Value = prevTextObj.Value;
			// Compares by reference to decide whether the start or the end text is being replaced.
			if (Text == prevTextObj)
				Text = newTextObj;
			else
				EndText = newTextObj;
			prevTextObj.State = null;
			prevTextObj.Value = "";
			prevTextObj.Delete();
		}

		void InitializeFormatParameters(TemplateTag parsedTag)
		{
			// Skipped when the tag is the text's own state, since it would copy onto itself.
			if (parsedTag == this.Text.State) return;

			if (parsedTag.HasScope)
			{
				Text.State.Scope.Kind = parsedTag.Scope.Kind;

				if (parsedTag.Scope.HasValues)
				{
					// Only the parts present in the parsed scope are copied into the text's scope.
					TemplateScope.CopyValues(parsedTag.Scope.Values, Text.State.Scope.Values);
				}

				if (parsedTag.Scope.HasValueKeys)
				{
					TemplateScope.CopyValueKeys(parsedTag.Scope.ValueKeys, Text.State.Scope.ValueKeys);
				}
			}
		}

		GrapeCity.Documents.Word.Range GetFullRange(GrapeCity.Documents.Word.Text startText)
		{
			return getFulllRangeOf(startText, EndText);
		}

		GrapeCity.Documents.Word.PersistentRange getFulllRangeOf(GrapeCity.Documents.Word.ContentObject startObj, GrapeCity.Documents.Word.ContentObject endObj)
		{
			// The plain range from the start of startObj to the end of endObj is widened according
			// to CopyMode, then wrapped as a persistent range over the same body.
			RangeBase fullRangePossiblyLarger = CopyService.ExpandToFieldBoundaries(CopyMode, new GrapeCity.Documents.Word.Range(startObj.ParentBody, startObj.Start, endObj.End));
			return new GrapeCity.Documents.Word.PersistentRange(fullRangePossiblyLarger.OwnerBody, fullRangePossiblyLarger.Start, fullRangePossiblyLarger.End);
		}

		static TemplateCopyModeEnum getCopyModeByModifiers(TemplateValueFilter parsedTemplateArgs)
		{
			// The first block-behavior modifier in chain order decides the mode; with none, the
			// mode is Default.
			for (TemplateValueFilter param = parsedTemplateArgs; param != null; param = param.Next)
			{
				if (param is ParagraphBlockBehavior)
					return TemplateCopyModeEnum.ParagraphOnly;
				if (param is RunBlockBehavior)
					return TemplateCopyModeEnum.RunOnly;
			}
			return TemplateCopyModeEnum.Default;
		}
	}
}
