/*
 * Stores a list template id and a level number as formatting values and resolves them to the
 * document's list templates and levels. The Template setter checks the template before storing its
 * id. Level reads the stored values, while CurrentLevel reads only the direct ones. Both resolve
 * through FindListLevel, which returns null whenever the pair does not lead to an existing level.
 * GetParagraphFormatting takes a snapshot of the paragraph formatting of the directly set level.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	public class ListFormat : FormattingBag
	{
		internal ListFormat(IFormattingSource2 element, string name) : base(element, name) { }
		/// <summary>
		/// Gets or sets the list template.
		/// </summary>
		public ListTemplate Template
		{
			get
			{
				// A TemplateId of 0 means no list template is set, so null is returned without
				// looking anything up.
				if (TemplateId == 0) return null;
				return Store.Document.ListTemplates.FindTemplateById(TemplateId);
			}
			set
			{
				// Assigning null clears all formatting in the bag instead of storing an id.
				if (value == null) ClearFormatting();
				else
				{
					if (value.StyleDefinitionId != null) throw new ArgumentException(LocalizedMessages.Message038);
					if (value.Id < 0) throw new ArgumentException(LocalizedMessages.Message039);
					TemplateId = value.Id;
					// A single-level template only uses level 0, so the level is reset. For
					// example, level 3 followed by a single-level template leaves LevelNumber at
					// 0.
					if (!value.IsMultiLevel) LevelNumber = 0;
				}
			}
		}
		/// <summary>
		/// Gets the list level.
		/// </summary>
		[Navigation]
		public ListLevel Level { get { return FindListLevel(TemplateId, LevelNumber); } }
		/// <summary>
		/// Gets or sets the list level number.
		/// </summary>
		public int LevelNumber
		{
			get
			{
				// Without a template the level always reads as 0, whatever value is stored.
				if (TemplateId == 0) return 0;
				return GetPropertyFormatting(0);
			}
			set
			{
				// Levels are zero-based, 0 through 8, so there are nine in all; 9 or -1 throws.
				if (value < 0 || value > 8) throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 8, "LevelNumber"));

				SetPropertyFormatting(value);
			}
		}
		/// <summary>
		/// Clears the formatting.
		/// </summary>
		public override void ClearFormatting()
		{
			base.ClearFormatting();
		}
		internal static string ListLevelKey => "ListLevel";
		internal int TemplateId { get { return GetPropertyFormatting(0); } set { SetPropertyFormatting(value); } }

		/// <summary>
		/// True when both formats refer to the same template and level.
		/// </summary>
		internal bool ValueEquals(ListFormat other)
		{
			// Two formats with no template compare equal, because LevelNumber reads 0 for both.
			return other != null && TemplateId == other.TemplateId && LevelNumber == other.LevelNumber;
		}

		internal ListFormat CreateListFormat(IFormattingSource2 element, string name)
		{
			var rv = new ListFormat(element, name);
			CopyFormattingsTo(element);
			return rv;
		}
		/// <summary>
		/// Maps the names Template and Level to the stored properties their values come from.
		/// </summary>
		internal override object GetFormattingSource(string name)
		{
			switch (name)
			{
				case "Template":
					return base.GetFormattingSource(nameof(TemplateId));
				case "Level":
					return base.GetFormattingSource(nameof(LevelNumber));
				default:
					return base.GetFormattingSource(name);
			}
		}
		internal Dictionary<string, object> GetParagraphFormatting()
		{
			// Only directly set values are used, so a list set elsewhere but not directly on this
			// format yields null.
			var ml = CurrentLevel;
			if (ml == null || !ml.HasDirectParagraphFormat)
			{
				return null;
			}
			var pf = ml.ParagraphFormat;
			return pf.SnapshotFormatting();
		}
		internal bool HasDirectLevelNumber => HasDirectPropertyFormatting(nameof(HasDirectLevelNumber));
		internal bool HasDirectTemplateId => HasDirectPropertyFormatting(nameof(HasDirectTemplateId));
		internal int DirectLevelNumber => GetDirectPropertyFormatting(0, "DirectLevelNumber");
		internal int DirectTemplateId => GetDirectPropertyFormatting(0);
		internal ListLevel CurrentLevel => FindListLevel(DirectTemplateId, DirectLevelNumber);
		internal AdjustValueCollection FormatStateA
		{
			get => formatStateA;
			set => formatStateA = value;
		}
		internal AdjustValueCollection FormatStateB
		{
			get => formatStateB;
			set => formatStateB = value;

		}

		/// <summary>
		/// Each check returns null instead of throwing. For example, level 5 on a template with
		/// three levels gives null, as does any nonzero level on a single-level template.
		/// </summary>
		private ListLevel FindListLevel(int templateId, int levelNumber)
		{
			if (templateId == -1) return null;
			var mlt = Store.Document.ListTemplates.FindTemplateById(templateId);
			if (mlt == null) return null;
			if (levelNumber < 0) return null;
			if (!mlt.IsMultiLevel && levelNumber != 0) return null;
			if (mlt.ListLevels.Count <= levelNumber) return null;
			return mlt.ListLevels[levelNumber];
		}

		private AdjustValueCollection formatStateA;
		private AdjustValueCollection formatStateB;
		protected internal override string BaseKey => ListLevelKey;
	}
}
