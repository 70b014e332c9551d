/*
 * Holds the notes of one kind, keyed by ID, together with three optional separator notes and two
 * name-keyed maps. EndnoteCollection fills the separator slots lazily, and it takes IDs for new
 * notes from NextId.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
	internal class NoteStore
	{
		string _reference;
		readonly Dictionary<long, NoteEntry> _owner;
		SeparatorNote _separator;
		SeparatorNote _continuationSeparator;
		SeparatorNote _continuationNotice;
		Dictionary<string, FormatDefinition> _styles;
		Dictionary<string, string> _cKeyMaps;

		internal NoteStore()
		{
			_owner = new Dictionary<long, NoteEntry>();
			NamedParts = new Dictionary<string, FormatDefinition>();
			NameValues = new Dictionary<string, string>();
		}

		public string Label
		{
			get
			{
				return _reference;
			}
			set
			{
				_reference = value;
			}
		}

		public Dictionary<long, NoteEntry> NotesById => _owner;

		public SeparatorNote SeparatorBody
		{
			get
			{
				return _separator;
			}
			set
			{
				_separator = value;
			}
		}

		public SeparatorNote ContinuationSeparatorBody
		{
			get
			{
				return _continuationSeparator;
			}
			set
			{
				_continuationSeparator = value;
			}
		}

		public SeparatorNote ContinuationNoticeBody
		{
			get
			{
				return _continuationNotice;
			}
			set
			{
				_continuationNotice = value;
			}
		}

		internal Dictionary<string, FormatDefinition> NamedParts { get => _styles; private set => _styles = value; }

		internal Dictionary<string, string> NameValues { get => _cKeyMaps; private set => _cKeyMaps = value; }

		/// <summary>
		/// True as soon as any one of the three separator slots has been filled.
		/// </summary>
		internal bool HasSeparators => SeparatorBody != null || ContinuationSeparatorBody != null || ContinuationNoticeBody != null;

		/// <summary>
		/// Starts one past the note count and steps upward until it finds a free key. With IDs
		/// {1,2,4}, Count is 3, so it tries 4 (taken) and returns 5.
		/// </summary>
		internal long NextId()
		{
			long ret = NotesById.Count;
			do
			{
				ret = ret + 1;
			}
			while (NotesById.ContainsKey(ret));
			return ret;
		}
	}
}
