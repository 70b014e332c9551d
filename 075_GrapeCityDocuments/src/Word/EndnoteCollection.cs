using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection containing all the endnotes in a <see cref="Range"/>.
	/// </summary>
	public class EndnoteCollection : ContentObjectCollection<Endnote>
	{
		internal EndnoteCollection(RangeBase parentRange) : base(parentRange)
		{
		}

		internal EndnoteCollection(RangeBase parentRange, Func<ContentSource<Endnote>> enumeratorCreator)
			: base(parentRange, enumeratorCreator)
		{
		}

		/// <summary>
		/// Gets the body for the separator of this endnote pane.
		/// </summary>
		public Body Separator
		{
			get
			{
				// Creates the separator body on first access, so the getter never returns through
				// a null SeparatorBody.
				initializeSeparators(BodyType.EndnoteSeparator);
				return Range.Document.EndnoteStore.SeparatorBody.Body;
			}
		}

		/// <summary>
		/// Gets the body for the continuation separator of this endnote pane.
		/// </summary>
		public Body ContinuationSeparator
		{
			get
			{
				initializeSeparators(BodyType.EndnoteContinuationSeparator);
				return Range.Document.EndnoteStore.ContinuationSeparatorBody.Body;
			}
		}

		/// <summary>
		/// Gets the body for the continuation notice of this endnote pane.
		/// </summary>
		public Body ContinuationNotice
		{
			get
			{
				initializeSeparators(BodyType.EndnoteContinuationNotice);
				return Range.Document.EndnoteStore.ContinuationNoticeBody.Body;
			}
		}

		/// <summary>
		/// Gets the <see cref="Endnote"/> with the specified ID.
		/// Raises <see cref="KeyNotFoundException"/> if the ID does not correspond to any existing endnote.
		/// </summary>
		/// <param name="id">The ID of the endnote to be returned.</param>
		/// <returns>The endnote with the specified ID.</returns>
		public Endnote GetByID(long id)
		{
			// Throws KeyNotFoundException straight from the dictionary when the ID is unknown,
			// before any enumeration.
			NoteEntry ar = Range.Document.EndnoteStore.NotesById[id];

			// The ID may belong to a footnote or a separator note, so it also has to match an
			// endnote inside this range's enumeration.
			foreach (var endnote in this)
			{
				if (endnote.ID == ar.ID && endnote.Body.Type == BodyType.Endnote)
				{
					// Returns the dictionary entry itself; the enumerated endnote only proves the
					// ID is in range.
					return ar as Endnote;
				}
			}
			throw new KeyNotFoundException();
		}

		/// <summary>
		/// Returns a value indicating whether this collection contains an <see cref="Endnote"/> with the specified ID.
		/// </summary>
		/// <param name="id">The ID of the endnote return value is tested for.</param>
		/// <returns><c>true</c> if the collection contains an endnote with the ID; <c>false</c> otherwise.</returns>
		public bool Contains(long id)
		{
			// Cheap dictionary check first, so an unknown ID never enumerates the range.
			if (!Range.Document.EndnoteStore.NotesById.ContainsKey(id))
			{
				return false;
			}
			foreach (var endnote in this)
			{
				// Separator notes share the same ID table, so the body type keeps them from
				// counting as endnotes.
				if (endnote.ID == id && endnote.Body.Type == BodyType.Endnote)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds a new endnote with the reference generated automatically after the last endnote
		/// and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Add(string text = null)
		{
			return Insert(text, InsertLocation.End);
		}

		/// <summary>
		/// Inserts a new endnote with the reference generated automatically in the specified position
		/// of this collection and returns the created endnote.
		/// </summary>
		/// <param name="location">Where the endnote will be inserted.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Insert(InsertLocation location)
		{
			return Insert(null, location);
		}

		/// <summary>
		/// Inserts a new endnote with the reference generated automatically in the specified position
		/// of this collection and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="location">Where the endnote will be inserted.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Insert(string text, InsertLocation location)
		{
			// Order matters: the reference run is created in the body text first, then the note
			// text, then the auto-numbered mark at the start of the note's first paragraph.
			Endnote endnote = insertEndnote(null, location);
			Run textRun = addText(endnote.Body, text);

			// create an endnote reference mark
			var endnoteReferenceMark = new EndnoteReferenceMark(endnote.Body);
			endnoteReferenceMark.Insert(textRun, InsertLocation.End, false, false);
			return endnote;
		}

		/// <summary>
		/// Adds a new endnote with the specified reference (shown in the endnote and the reference in the body text)
		/// after the last endnote and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="reference">The reference of the endnote, which will be shown in the endnote and the reference in the body text.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Add(string text, string reference)
		{
			return Insert(text, reference, InsertLocation.End);
		}

		/// <summary>
		/// Inserts a new endnote with the specified reference (shown in the endnote and the reference in the body text)
		/// in the specified position of this collection and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="reference">The reference of the endnote, which will be shown in the endnote and the reference in the body text.</param>
		/// <param name="location">Where the endnote will be inserted.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Insert(string text, string reference, InsertLocation location)
		{
			// Null or empty is rejected because the reference is the only thing shown; an empty
			// one would leave an invisible mark.
			if (string.IsNullOrEmpty(reference))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message043, "reference"));
			}

			Endnote endnote = insertEndnote(reference, location);
			Run textRun = addText(endnote.Body, text);

			// create a text to display
			var refText = new Text(endnote.Body, reference);
			refText.Insert(textRun, InsertLocation.End, false, false);
			// IsAuto is cleared because a custom reference replaces automatic numbering.
			endnote.IsAuto = false;
			return endnote;
		}

		/// <summary>
		/// Adds a new endnote with a custom reference mark consisting of a single character and a font name
		/// after the last endnote and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="referenceCharacter">The character of the reference mark.</param>
		/// <param name="referenceFontName">The font name of the reference mark.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Add(string text, char referenceCharacter, string referenceFontName)
		{
			return Insert(text, referenceCharacter, referenceFontName, InsertLocation.End);
		}

		/// <summary>
		/// Adds a new endnote with a custom reference mark consisting of a single character and a font name
		/// in the specified position of this collection and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="referenceCharacter">The character of the reference mark.</param>
		/// <param name="referenceFontName">The font name of the reference mark.</param>
		/// <param name="location">Where the endnote will be inserted.</param>
		/// <returns>The created endnote.</returns>
		public Endnote Insert(string text, char referenceCharacter, string referenceFontName, InsertLocation location)
		{
			// Passing a null reference leaves the body-text run empty, so the symbol below becomes
			// its only content.
			Endnote endnote = insertEndnote(null, location);

			// create a symbol in the body text
			var refMark = new Symbol(Range.OwnerBody, referenceCharacter, referenceFontName);
			// The body-text symbol goes into the run that holds the endnote, within the range's
			// owner body, not the note body.
			refMark.Insert(endnote.ParentRun, InsertLocation.End, false, false);

			Run textRun = addText(endnote.Body, text);

			// create a symbol to display
			var refSymbol = new Symbol(endnote.Body, referenceCharacter, referenceFontName);
			refSymbol.Insert(textRun, InsertLocation.End, false, false);
			// A custom symbol mark also disables automatic numbering.
			endnote.IsAuto = false;
			return endnote;
		}

		internal bool CanInsert(InsertLocation location, out Exception lastException)
		{
			return Range.Runs.TryInsert(location, out lastException);
		}

		Endnote insertEndnote(string reference, InsertLocation location)
		{
			// All three separator notes are made before the first endnote, so each document holds
			// them once endnotes exist.
			initializeSeparators();

			// create a new run in the body text
			var refRun = Range.Runs.Insert(reference, location);
			// The reference run gets the built-in EndnoteReference style regardless of the
			// location chosen.
			refRun.Style = Range.Document.Styles[BuiltInStyleId.EndnoteReference];

			var endnote = new Endnote(Range.OwnerBody, getID());
			endnote.Insert(refRun, InsertLocation.End, true, false);
			// IsCopied is set to true for every newly inserted endnote.
			endnote.IsCopied = true;
			return endnote;
		}

		Run addText(Body body, string text)
		{
			var styles = Range.Document.Styles;
			// The note text is appended with the EndnoteText style; the first paragraph is then
			// used for the reference run.
			Text.InsertAtEnd(body, text, styles[BuiltInStyleId.EndnoteText]);

			// create a new run to display in the body for the endnote
			return body.Paragraphs.First.GetRange().Runs.Insert(styles[BuiltInStyleId.EndnoteReference], InsertLocation.Start);
		}

		void initializeSeparators()
		{
			initializeSeparators(BodyType.EndnoteSeparator);
			initializeSeparators(BodyType.EndnoteContinuationSeparator);
			initializeSeparators(BodyType.EndnoteContinuationNotice);
		}

		/// <summary>
		/// Returns the existing separator of that type if present; otherwise builds it once and
		/// registers it.
		/// </summary>
		SeparatorNote initializeSeparators(BodyType type)
		{
			var document = Range.Document.EndnoteStore;
			SeparatorNote separator = null;
			switch (type)
			{
				case BodyType.EndnoteContinuationNotice:
					separator = document.ContinuationNoticeBody;
					break;
				case BodyType.EndnoteContinuationSeparator:
					separator = document.ContinuationSeparatorBody;
					break;
				case BodyType.EndnoteSeparator:
					separator = document.SeparatorBody;
					break;
			}

			// A type outside the three endnote separators leaves separator null and falls through
			// to creation.
			if (separator != null)
			{
				return separator;
			}

			separator = new SeparatorNote(Range.Document, getID(), type);
			// Reading Body forces it to be created before paragraphs are added to it.
			_ = separator.Body;

			var separatorParagraph = separator.Body.Paragraphs.Add();
			var sf = separatorParagraph.Format.Spacing;
			// Zero space after and single auto line spacing keep the separator paragraph tight.
			sf.SpaceAfter = 0;
			sf.LineSpacingRule = LineSpacingRule.Auto;
			sf.LineSpacing = 1f;

			var separatorMarkRun = new Run(separator.Body);
			separatorMarkRun.Insert(separatorParagraph, InsertLocation.End, false, false);

			switch (type)
			{
				// The continuation notice gets only an empty run, with no mark inside it.
				case BodyType.EndnoteContinuationNotice:
					document.ContinuationNoticeBody = separator;
					break;
				case BodyType.EndnoteContinuationSeparator:
					var cs = new ContinuationSeparatorMark(separator.Body);
					cs.Insert(separatorMarkRun, InsertLocation.End, false, false);
					document.ContinuationSeparatorBody = separator;
					break;
				case BodyType.EndnoteSeparator:
					var s = new SeparatorMark(separator.Body);
					s.Insert(separatorMarkRun, InsertLocation.End, false, false);
					document.SeparatorBody = separator;
					break;
			}

			// Registered under its own ID so NextId never hands the same number to a later note;
			// Add throws on a duplicate ID.
			document.NotesById.Add(separator.ID, separator);
			// Marked initialized only after it is stored and registered.
			separator.IsInitialized = true;
			return separator;
		}

		long getID()
		{
			return Range.Document.EndnoteStore.NextId();
		}
	}
}
