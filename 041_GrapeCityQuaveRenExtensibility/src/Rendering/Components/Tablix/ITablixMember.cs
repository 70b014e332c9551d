using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	/// <summary>
	/// One node of a row or column hierarchy; it can receive visibility toggles.
	/// </summary>
	public interface ITablixMember: IToggleReceiver, IDocumentMapItem
	{
		IItemCollection<ITablixMember> Children
		{
			get;
		}

		string DataElementName
		{
			get;
		}

		DataElementOutput DataElementOutput
		{
			get;
		}

		bool FixedData
		{
			get;
		}

		bool HideIfNoRows
		{
			get;
		}

		bool IsColumn
		{
			get;
		}

		/// <summary>
		/// Static members repeat no data, while dynamic members stand for groups.
		/// </summary>
		bool IsStatic
		{
			get;
		}

		bool IsCollection
		{
			get;
		}

		bool RenderMembers
		{
			get;
		}

		bool IsTotal
		{
			get;
		}

		bool KeepTogether
		{
			get;
		}

		bool RepeatOnNewPage
		{
			get;
		}

		/// <summary>
		/// Tells whether this member is kept on the page before or after its group.
		/// </summary>
		KeepWithGroup KeepWithGroup
		{
			get;
		}

		ITablixHeader TablixHeader
		{
			get;
		}

		/// <summary>
		/// Position of the body cell that belongs to this member.
		/// </summary>
		int MemberCellIndex
		{
			get;
		}

		// The members below are read by the tablix layout (026 TablixLayoutBuilder) and held by the
		// render item's member (TablixMember): its grouping's page break, new section and footer place,
		// and the extra-total and zero-span members of the definition.
		PageBreakLocation PageBreak
		{
			get;
		}
		bool PrintFooterAtBottom
		{
			get;
		}
		bool NewSection
		{
			get;
		}
		bool IsExtraTotal
		{
			get;
		}
		bool IsZeroSpan
		{
			get;
		}
	}
}
