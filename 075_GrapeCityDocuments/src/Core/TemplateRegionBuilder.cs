using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;
namespace GrapeCity.Documents.Core
{
	internal class TemplateRegionBuilder
	{
		Stack<RegionFrame> _tagRange = new Stack<RegionFrame>();
		MarkerSpan _currentParentRange;
		RegionTracker _rangesToReplicateAndDelete = new RegionTracker();
		public TemplateRegionBuilder()
		{
			Reset();
		}

		/// <summary>
		/// Range of the frame on top of the stack.
		/// </summary>
		public GrapeCity.Documents.Word.Range CurrentRange {
			get {
				return _tagRange.Peek().Span;
			}
		}

		/// <summary>
		/// Points to the range preceding the current one on the stack. May be null
		/// </summary>
		public GrapeCity.Documents.Word.Range PreviousRange {
			get {
				if (_tagRange.Count > 1)
					return _tagRange.ElementAt(1).Span;
				return null;
			}
		}

		public RegionTracker Regions {
			get {
				return _rangesToReplicateAndDelete;
			}
		}

		public void Reset()
		{
			_tagRange.Clear();
			_currentParentRange = new MarkerSpan();
		}

		public void CommitRegion()
		{
			// Does nothing when no region is open.
			if (_tagRange.Count == 0)
				return;

			_currentParentRange.Range = CurrentRange;

			// The range now belongs to the committed span; clearing it keeps EndRegion from
			// deleting it.
			_tagRange.Peek().Span = null;
			_rangesToReplicateAndDelete.Regions.Add(_currentParentRange);
			_currentParentRange = new MarkerSpan();
		}

		public void EndRegion(Marker end)
		{
			// Deletes a branch range that was never committed, then drops the frame.
			CurrentRange?.Delete();

			_tagRange.Pop();

			// Back at the root frame, the closing marker becomes the start marker of the next
			// span, set only once.
			if (_tagRange.Count == 1)
				_currentParentRange.StartMarker = end;
		}

		/// <summary>
		/// Processes the template node <paramref name="new_key"/>
		/// </summary>
		public void ProcessNode(TemplateNode new_key)
		{
			if (!_tagRange.Any())
				goToTopOfStackForNewKey(null);

			bool noParent = _tagRange.Count == 1;
			bool isNewBranch = !_tagRange.Peek().HasSpan;
			bool isSameParent = _tagRange.Peek().Overlaps(new_key.FullRange);
			// A finished top-level branch is committed only when the new key does not continue in
			// the same content.
			if (noParent && !isNewBranch && !isSameParent)
			{
				CommitRegion();
			}
			_tagRange.Peek().Update(new_key, noParent);

			goToTopOfStackForNewKey(new_key);
		}

		/// <summary>
		/// Starts new branch of keys of regions
		/// </summary>
		void goToTopOfStackForNewKey(TemplateNode new_key)
		{
			RegionFrame a = new RegionFrame(new_key);
			_tagRange.Push(a);
		}

		/// <summary>
		/// Branch and related marker information of keys within contents of one template tag
		/// </summary>
		class RegionFrame
		{
			public RegionFrame(TemplateNode key)
			{
				Node = key;
			}
			GrapeCity.Documents.Word.Range _range;
			TemplateNode _lastKey;
			public TemplateNode Node { get; protected set; }

			/// <summary>
			/// Start marker of the range
			/// </summary>
			public Marker StartMarker {
				get {
					return Span?.Start;
				}
			}

			/// <summary>
			/// End marker of the range
			/// </summary>
			public Marker EndMarker {
				get {
					return Span?.End;
				}
			}

			/// <summary>
			/// Key region
			/// </summary>
			public GrapeCity.Documents.Word.Range Span {
				get {
					return _range;
				}
				set {
					_range = value;
				}
			}

			/// <summary>
			/// Indicates that this branch currently has a range.
			/// </summary>
			public bool HasSpan {
				get {
					return Span != null;
				}
			}

			/// <summary>
			/// Keeps the last key of the branch
			/// </summary>
			public TemplateNode LastNode {
				get {
					return _lastKey;
				}

				set {
					_lastKey = value;
				}
			}

			/// <summary>
			/// Adds new key to this branch. updateTable argument decides whether the range of a closed branch is kept.
			/// </summary>
			public bool Update(TemplateNode newKey, bool updateTable)
			{
				if (HasSpan)
					checkSibling(newKey);

				bool connected = connectWithLastKey(newKey);
				var r = newKey.FullRange;

				if (!connected)
					Close(updateTable);

				// Set range for the next process
				bool hasSpan = HasSpan;
				// A fresh branch starts with the key's own full range; a continuing one grows from
				// its start to the new key's end.
				if (!hasSpan)
					Span = new GrapeCity.Documents.Word.PersistentRange(r.OwnerBody, r.Start, r.End);
				else
					Span = extendCurrentBranchRange(newKey);

				// Properties used for the next process
				LastNode = newKey;

				return hasSpan;
			}

			/// <summary>
			/// Extends the current branch to the end of the new key
			/// </summary>
			GrapeCity.Documents.Word.PersistentRange extendCurrentBranchRange(TemplateNode newKey)
			{
				return new GrapeCity.Documents.Word.PersistentRange(newKey.FullRange.OwnerBody, StartMarker, newKey.FullRange.End);
			}

			/// <summary>
			/// Checks whether the given range starts in the content where this branch ends
			/// </summary>
			public bool Overlaps(GrapeCity.Documents.Word.Range parentRange)
			{
				return HasSpan && EndMarker.Content == parentRange.Start.Content;
			}

			/// <summary>
			/// Checks whether a new key continues the branch of the last key, depending on the copy mode of the last key.
			/// </summary>
			bool connectWithLastKey(TemplateNode newKey)
			{
				if (!HasSpan)
					return false;

				switch (LastNode.CopyMode)
				{
				case TemplateCopyModeEnum.Default:
					return isConnectDefaultKeys(LastNode, newKey);

				case TemplateCopyModeEnum.ParagraphOnly:
					return isConnectParaKeys(LastNode, newKey);

				case TemplateCopyModeEnum.RunOnly:
					return isConnectRunKeys(LastNode, newKey);

				default:
					throw new ArgumentOutOfRangeException(nameof(newKey));
				}
			}

			static bool isConnectParaKeys(TemplateNode lastKey, TemplateNode newKey)
			{
				var endO = lastKey.FullRange.End.Content;
				var newStartO = newKey.FullRange.Start.Content;
				if (newKey.CopyMode == TemplateCopyModeEnum.ParagraphOnly)
				{
					return endO == newStartO;
				}
				// Two keys in one paragraph that cannot be joined is an invalid layout.
				var keyPara = lastKey.EndText.FindAncestor<Paragraph>();
				var newKeyPara = newKey.Text.FindAncestor<Paragraph>();
				if (keyPara == newKeyPara)
				{
					throw new InvalidSiblingsTemplateDispositionException(newKey.Expression, lastKey.Expression);
				}
				return false;
			}
			static bool isConnectRunKeys(TemplateNode lastKey, TemplateNode newKey)
			{
				// Run-only keys never join a branch.
				return false;
			}

			static bool isConnectDefaultKeys(TemplateNode lastKey, TemplateNode newkey)
			{
				var endO = lastKey.FullRange.End.Content;
				var newStartO = newkey.FullRange.Start.Content;
				// Keys join only when the last key ends in the same paragraph or table where the
				// new key starts.
				if (endO.ContentKind == ContentKind.Paragraph)
				{
					if (newStartO.ContentKind == ContentKind.Paragraph && endO == newStartO)
						return true;
				}
				else if (endO.ContentKind == ContentKind.Table)
				{
					if (newStartO.ContentKind == ContentKind.Table && endO == newStartO)
						return true;
				}
				Paragraph nowP = lastKey.EndText.FindAncestor<Paragraph>();
				Paragraph prevP = newkey.Text.FindAncestor<Paragraph>();
				if (nowP == prevP)
				{
					throw new InvalidSiblingsTemplateDispositionException(newkey.Expression, lastKey.Expression);
				}
				return false;
			}

			void checkSibling(TemplateNode newKey)
			{
				// A key lying inside the current branch range cannot be its sibling.
				if (newKey.FullRange.CompareLocationWith(Span) == LocationRelation.Inside)
				{
					throw new InvalidSiblingsTemplateDispositionException(newKey.Expression, LastNode.Expression);
				}
			}

			/// <summary>
			/// Resets the branch for next process
			/// </summary>
			public bool Close(bool updateTable)
			{
				if (!HasSpan)
					return false;

				// When updateTable is false the closed branch's content is deleted; when true it
				// is kept.
				if (!updateTable)
					Span.Delete();
				Span = null;
				return true;
			}
		}
	}
}
