using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GrapeCity.Documents.Word
{
	using GrapeCity.Documents.Core;

	public class InkShape : ShapeBase, IBrowsable<InkShape>
	{
		internal InkShape(Body body) : base(body, true, false) { }

		/// <summary>
		/// Returns the <see cref="InkShape"/> instance that represents the previous ink shape relative to the current one within the same <see cref="Body"/> object.
		/// </summary>
		[Navigation]
		public InkShape Previous => ParentBody.findPreviousContentByDoubleLinkedList<InkShape>(Start, null, null);

		/// <summary>
		/// Returns the <see cref="InkShape"/> instance that represents the next ink shape relative to the current one within the same <see cref="Body"/> object.
		/// </summary>
		[Navigation]
		public InkShape Next => ParentBody.findNextContentByDoubleLinkedList<InkShape>(End, null, null);

		/// <summary>
		/// Returns Content of this <see cref="InkShape"/> object.
		/// </summary>
		public XmlDocument Content => FindAncestor()?.XmlDocument;

		/// <summary>
		/// Specifies whether this InkShape is a comment(i.e. drawn by a pen) or handwriting(i.e.drawn by a hand).
		/// <para>This is visible only in Word 2010 or above versions.</para>
		/// </summary>
		public bool IsComment { get => formatting.GetPropertyFormatting<bool>(true, "IsComment"); set => formatting.SetPropertyFormatting(value, "IsComment"); }

		internal override ContentKind ContentKind => ContentKind.an;

		internal override ContentObject Clone(Body body)
		{
			var ns = new InkShape(body);

			((IFormattingSource2)this).CopyDirectFormattingTo(ns);

			// Within the same package, the clone shares the part, and the ContentPartId setter
			// raises its reference count. Across packages, an identical part is reused if one
			// exists, and otherwise the part is copied.
			if (Document.Document == ns.Document.Document)
			{
				ns.ContentPartId = ContentPartId;
				return ns;
			}

			var part1 = FindAncestor();
			if (part1 == null)
				return ns;

			CustomXmlPart part2;
			if (ns.Document.Document.CustomXmlParts.TryFindPart(part1, out part2))
			{
				ns.ContentPartId = part2.GeneratedId;
				return ns;
			}

			var newPart = ns.Document.Document.CustomXmlParts.Add(part1.XmlDocument, null, part1.Schemas.ToArray(), part1.ContentType);
			ns.ContentPartId = newPart.GeneratedId;

			return ns;
		}

		/// <summary>
		/// Order works as a reference count of the shapes using the part. The part is removed when
		/// the last user goes.
		/// </summary>
		internal override void Remove(bool fixOwner)
		{
			base.Remove(fixOwner);

			var part = FindAncestor();
			if (part == null)
				return;

			part.Order--;

			if (part.Order == 0)
				Document.Document.CustomXmlParts.Remove(part);
		}

		internal string ContentPartId 
		{ 
			get => formatting.GetPropertyFormatting<string>(null, "ContentPartId");
			// Releases the old part, then claims the new one. An id that resolves to no part
			// throws after the id has already been stored.
			set 
			{
				var part = FindAncestor();
				
				if (part != null)
					part.Order--;

				formatting.SetPropertyFormatting(value, "ContentPartId");

				part = FindAncestor();

				if (part == null)
					throw new ArgumentOutOfRangeException();

				part.Order++;
			}
		}

		internal CustomXmlPart FindAncestor()
		{
			Document.Document.CustomXmlParts.TryGetPartById(ContentPartId, out var part);
			return part;
		}

		internal AdjustValueCollection NonVisualInkContentPartPropertiesExtensionList { get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "NonVisualInkContentPartPropertiesExtensionList"); set => formatting.SetPropertyFormatting(value, "NonVisualInkContentPartPropertiesExtensionList"); }
		internal AdjustValueCollection ContentPartLocks { get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "ContentPartLocks"); set => formatting.SetPropertyFormatting(value, "ContentPartLocks"); }
		internal AdjustValueCollection OfficeArtExtensionList { get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "OfficeArtExtensionList"); set => formatting.SetPropertyFormatting(value, "OfficeArtExtensionList"); }
	}
}
