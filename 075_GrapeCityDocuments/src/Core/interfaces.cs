/*
 * Internal contracts and enums for the Word layer: a chain of shape-formatting interfaces, small
 * mode enums, two value-type records, range attach and detach contracts, a text-replacement
 * contract and a content-move callback. Nothing here has behaviour; implementing classes supply
 * it, and the interfaces only fix which members callers can rely on.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
#pragma warning disable 1591

	/// <summary>
	/// Exposes only getters, and both IShapeEffectsFormat and IShapeFormat derive from it, so code
	/// typed against this interface accepts either.
	/// </summary>
	internal interface IShapeFormatBase
	{
		GrapeCity.Documents.Word.FillFormat Fill
		{
			get;
		}

		bool IsVisible
		{
			get;
		}

		GrapeCity.Documents.Word.ShapeEffects Effects
		{
			get;
		}

		bool IsLocked
		{
			get;
		}
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// Adds the first writable member, Transform, plus a way to apply an effects preset.
	/// </summary>
	internal interface IShapeEffectsFormat : IShapeFormatBase
	{
		void ApplyEffectsPreset(GrapeCity.Documents.Word.ShapeEffectsPreset preset);
		AdjustValueCollection Transform
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Listing IShapeFormatBase again has no effect in C#, because IShapeEffectsFormat already
	/// inherits it.
	/// </summary>
	internal interface IShapeFormat : IShapeEffectsFormat, IShapeFormatBase
	{
		GrapeCity.Documents.Word.LineFormat Line
		{
			get;
		}

		GrapeCity.Documents.Word.ShapeStyle Style
		{
			get;
		}

		bool IsFilled
		{
			get;
		}

		bool IsClosed
		{
			get;
		}

		GrapeCity.Documents.Word.GeometryType GeometryType
		{
			get;
			set;
		}

		AdjustValueCollection Anchor
		{
			get;
			set;
		}

		AdjustValueCollection Position
		{
			get;
			set;
		}

		/// <summary>
		/// The setter lets callers replace the list instance outright, not just edit its items.
		/// </summary>
		System.Collections.Generic.List<int> AdjustmentValues
		{
			get;
			set;
		}
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// With explicit values 0 and 1, default(LayoutMode2) and an uninitialised field are both
	/// Fixed.
	/// </summary>
	internal enum LayoutMode2
	{
		Fixed = 0,
		Flexible = 1
	}

	/// <summary>
	/// Members without values are numbered from 0 in order, so Start is the default here.
	/// </summary>
	internal enum AlignmentMode
	{
		Start,
		Center,
		End
	}

	internal enum WrapMode
	{
		Inline = 0,
		Floating = 1
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum ScaleMode
	{
		None,
		Proportional,
		Stretch
	}

	internal enum OrientationMode
	{
		Horizontal = 0,
		Vertical = 1
	}

	internal enum VisibilityMode
	{
		Hidden,
		Shown
	}

	internal enum SizeMode
	{
		Auto,
		Exact,
		AtLeast,
		Relative
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum SourceKind
	{
		Unknown,
		Text,
		Picture,
		Shape
	}

	internal enum ContentKind2
	{
		Empty,
		Paragraph,
		Table,
		Image,
		Field,
		Section
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// This is a mutable struct, so assigning it copies both fields; a default instance has a null
	/// Label and Index 0.
	/// </summary>
	internal struct LabelInfo
	{
		public string Label;

		public int Index;
	}

	internal interface INamedItem
	{
		string Name
		{
			get;
		}

		string Description
		{
			get;
		}
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum StyleKind
	{
		Character,
		Paragraph,
		Table,
		Numbering
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum FieldKind
	{
		None,
		Date,
		Page,
		Number,
		Reference,
		Formula,
		Hyperlink
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum Direction
	{
		Forward,
		Backward
	}

	internal enum CaseMode
	{
		Keep,
		Upper
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// Assigning this struct copies it, so changing Key on a copy leaves the original alone; by
	/// default Kind is Unknown and Value and Source are null.
	/// </summary>
	internal struct ElementInfo
	{
		public object Value;

		public ImageFillApplier Source;

		public LabelInfo Key;

		public SourceKind Kind;
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum SpanMode
	{
		Single,
		Multiple
	}

	internal enum ScopeMode
	{
		Document = 0,
		Section = 1,
		Selection = 2
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// Off is 0, so a zero-initialised TriState reads as Off.
	/// </summary>
	internal enum TriState
	{
		Off = 0,
		On = 1
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// Each method can target a single node or a start and end pair, as in IRangeDetachable below.
	/// </summary>
	internal interface IRangeAttachable
	{
		void Attach(TemplateNode node);

		void Connect(TemplateNode start, TemplateNode end);
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal interface IRangeDetachable
	{
		void Detach(TemplateNode node);

		void Disconnect(TemplateNode start, TemplateNode end);
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum RevisionKind
	{
		None,
		Insert,
		Delete,
		Format,
		Move
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal interface ITextReplacer
	{
		void Reset();

		System.Collections.Generic.List<TemplateNode> GetRanges();

		void SelectRange(GrapeCity.Documents.Word.RangeBase range);

		/// <summary>
		/// Because descriptor is passed by ref, an implementation can hand a different
		/// TagDescriptor back to the caller, and the caller can then pass it to SetText.
		/// </summary>
		GrapeCity.Documents.Word.ReplaceAction ReplaceMatch(GrapeCity.Documents.Word.ReplacingArgs args, bool final, ref TagDescriptor descriptor);

		void SetText(GrapeCity.Documents.Word.Text text, TagDescriptor descriptor);
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal enum MatchMode
	{
		Any,
		Whole,
		Prefix,
		Suffix,
		Regex
	}

#pragma warning restore 1591

#pragma warning disable 1591

	internal interface IAssetSource
	{
		string[] Aliases
		{
			get;
		}

		byte[] Payload
		{
			get;
		}
	}

#pragma warning restore 1591
}

namespace GrapeCity.Documents.Core
{
#pragma warning disable 1591

	/// <summary>
	/// The values skip 3, and the enum has no Flags attribute, so an int such as 3 still casts to
	/// PartKind but matches no named member.
	/// </summary>
	internal enum PartKind
	{
		None = 0,
		Header = 1,
		Footer = 2,
		Body = 4,
		Notes = 5
	}

#pragma warning restore 1591

#pragma warning disable 1591

	/// <summary>
	/// BeforeMove receives only the content being moved, while AfterMove receives both source and
	/// target.
	/// </summary>
	internal interface IContentRenderer
	{
		void AfterMove(ContentKind kind, GrapeCity.Documents.Word.ContentObject source, GrapeCity.Documents.Word.ContentObject target, CopyOptions options);

		void BeforeMove(ContentKind kind, GrapeCity.Documents.Word.ContentObject content, CopyOptions options);
	}

	internal enum ToggleMode
	{
		Off,
		On
	}

#pragma warning restore 1591
}
