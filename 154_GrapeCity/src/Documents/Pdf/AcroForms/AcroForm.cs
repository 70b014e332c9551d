/*
 * Wraps a PDF document's interactive form dictionary and keeps it in step with a collection of
 * field wrappers. Load parses the Fields array into field objects, skips ones already bound, and
 * reads the CO array into each field's calculation index. SyncFields works the other way: it
 * updates SigFlags from the signature state, rewrites the Fields and CO arrays only when their
 * content or order differs, and then syncs each field's widgets. The dictionary and the field
 * collection are the shared state; Reset replaces the first and empties the second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AcroForm : PdfDictWrapper
	{
		private readonly DocumentCore _core;
		private FieldCollection _Fields;

		internal AcroForm(DocumentCore core)
			: base(new PdfDict())
		{
			_core = core;
			_Fields = new FieldCollection(this);
		}

		#region AcroForm.Fields #0
		public EldeRaDocument Doc => _core.Document;

		public FieldCollection Fields => _Fields;
		#endregion

		#region Internal
		private const int SigFlags_SignaturesExist = 1;
		private const int SigFlags_AppendOnly = 2;
		private const int SigFlags_None = 0;

		internal void Load(IPdfDict dict)
		{
			EldeRaDocument.ParserLog?.BeginParseValue(GetType(), dict);

			m_PdfObject = dict;

			// These two entries are dropped from the loaded dictionary, so they are not written
			// back with the form.
			dict.Remove(PdfName.Std.XFA);
			dict.Remove(PdfName.Std.NeedAppearances);

			if (dict.TryGetRefArray(PdfName.Std.Fields, out var fields, false))
			{
				for (int i = 0; i < fields.Length; i++)
				{
					var fpRef = fields[i];

					// A reference whose object is already bound to a Field wrapper is skipped, so
					// the same field is not added twice.
					if (Doc.FindObject(fpRef.Ref.ObjID) is Field)
						continue;

					if (fpRef.TryResolve<IPdfDict>(out var fpDict, true))
					{
						var fp = Field.ParseField(Doc, fpDict, null);
						if (fp != null)
						{
							_Fields.AddWithoutNameCheck(fp);
						}
					}
				}
			}

			if (dict.TryGetRefArray(PdfName.Std.CO, out var calcOrder, false))
			{
				for (int i = 0; i < calcOrder.Length; i++)
				{
					var fp = Doc.FindObject(calcOrder[i].Ref.ObjID) as Field;
					if (fp != null)
					{
						// The index is the position in CO, gaps included. For example, in CO [a,
						// x, b] where x is not a field, b gets index 2.
						fp.CalcIndex = i;
					}
				}
			}

			IsLoaded = true;

			// Binding happens only after every field is parsed and indexed.
			Doc.BindObjectId(dict, this);

			EldeRaDocument.ParserLog?.EndOperation();
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			// Neither merge hook is supported for the form; both throw.
			throw new InvalidOperationException();
		}

		private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData data)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Returns the first slot that holds either this very object or an indirect reference with
		/// its object id, or -1 if there is none.
		/// </summary>
		private int IndexInArray(PdfDictWrapper field, IPdfArray array)
		{
			int count = array.Count();
			for (int i = 0; i < count; i++)
			{
				var item = array.GetItem(i);
				if ((object)item == field)
					return i;
				if (item is IPdfRef r && r.Ref.ObjID == field.ObjID)
					return i;
			}
			return -1;
		}

		internal void SyncFields()
		{
			if (_Fields.HasSignatureFields())
			{
				// Bit 1 is set while any signature field exists. Bit 2 is set only while a signed
				// signature exists. Both are cleared when there are no signature fields.
				SignatureFlags |= SigFlags_SignaturesExist;
				if (_Fields.HasSignedSignatures())
					SignatureFlags |= SigFlags_AppendOnly;
				else
					SignatureFlags &= ~SigFlags_AppendOnly;
			}
			else
			{
				SignatureFlags &= ~(SigFlags_SignaturesExist | SigFlags_AppendOnly);
			}

			// Fields
			bool update;
			if (m_PdfObject.TryGet(PdfName.Std.Fields, out IPdfArray fieldArray, true))
			{
				var count = fieldArray.Count();
				// The array is rewritten only when its count differs, or when a field is missing
				// or out of order. For example, with array [B, A] and fields [A, B], A is found at
				// 1 and then B at 0 <= 1, so the array is rebuilt.
				update = (count != _Fields.Count);
				if (!update)
				{
					int lastIndex = -1;
					for (int i = 0; i < _Fields.Count; i++)
					{
						var index = IndexInArray(_Fields[i], fieldArray);
						if (index == -1 || index <= lastIndex)
						{
							update = true;
							break;
						}
						lastIndex = index;
					}
				}
			}
			else
			{
				update = _Fields.Count > 0;
			}
			if (update)
			{
				if (_Fields.Count <= 0)
				{
					m_PdfObject.Remove(PdfName.Std.Fields);
				}
				else
				{
					if (fieldArray == null)
					{
						fieldArray = new PdfArray();
						m_PdfObject.Set(PdfName.Std.Fields, fieldArray);
					}
					// Clearing and refilling keeps the same array object stored in the dictionary.
					fieldArray.Clear();
					foreach (var f in _Fields)
					{
						fieldArray.Add(f);
					}
				}
			}

			// CO
			var calcOrderFields = new SortState();
			calcOrderFields.Items = new List<SortEntry>();

			// Collects, depth first, every field and descendant that has a C additional action,
			// numbered in discovery order.
			_GetCalculationOrderFields(_Fields, ref calcOrderFields);

			// Sorts by calculation index, with discovery order breaking ties.
			calcOrderFields.Items.Sort();

			if (m_PdfObject.TryGet(PdfName.Std.CO, out IPdfArray coArray, true))
			{
				var count = coArray.Count();
				update = (count != calcOrderFields.Items.Count);
				if (!update)
				{
					int lastIndex = -1;
					for (int i = 0; i < calcOrderFields.Items.Count; i++)
					{
						var index = IndexInArray(calcOrderFields.Items[i].Field, coArray);
						if (index == -1 || index <= lastIndex)
						{
							update = true;
							break;
						}
						lastIndex = index;
					}
				}
			}
			else
			{
				update = calcOrderFields.Items.Count > 0;
			}

			if (update)
			{
				if (calcOrderFields.Items.Count <= 0)
				{
					m_PdfObject.Remove(PdfName.Std.CO);
				}
				else
				{
					if (coArray == null)
					{
						coArray = new PdfArray();
						m_PdfObject.Set(PdfName.Std.CO, coArray);
					}
					coArray.Clear();
					foreach (var f in calcOrderFields.Items)
					{
						coArray.Add(f.Field);
					}
				}
			}

			foreach (var field in _Fields)
			{
				field.SyncWidgetTree();
			}
		}

		internal void RefreshFields()
		{
			foreach (var field in _Fields)
			{
				field.ClearWidgetLinks();
			}
		}

		internal void Reset()
		{
			m_PdfObject = new PdfDictObject();
			IsLoaded = false;
			_Fields.Clear();
			_Fields.Changed = false;
		}

		#region AcroForm.SigFlags #1
		internal int SignatureFlags
		{
			get => m_PdfObject.GetInt(PdfName.Std.SigFlags, SigFlags_None);
			set
			{
				// Writing is skipped when the value is unchanged, so the dictionary is not
				// touched.
				if (SignatureFlags == value)
					return;
				m_PdfObject.SetInt(PdfName.Std.SigFlags, value, SigFlags_None);
			}
		}
		#endregion

		#region AcroForm.DR #2
		internal PageResources DefaultResources
		{
			get => PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(m_PdfObject, PdfName.Std.DR, Doc, PageResources.Create);
			set => m_PdfObject.Set(PdfName.Std.DR, value);
		}
		#endregion
		#endregion
		#region Privates
		struct SortState
		{
			public List<SortEntry> Items;
		}

		class SortEntry : IComparable<SortEntry>
		{
			public Field Field;
			public int Index;
			public int CompareTo(SortEntry other)
			{
				// For indices 3 and 1 the result is +1. Equal indices fall back to Index.
				var compare = Field.CalculationIndex - other.Field.CalculationIndex;
				return compare == 0 ? Math.Sign(Index - other.Index) : Math.Sign(compare);
			}
		}

		private static void _GetCalculationOrderFields(FieldCollection fields, ref SortState d)
		{
			foreach (var field in fields)
			{
				if (field.HasAdditionalAction(PdfName.Std.C))
				{
					d.Items.Add(new SortEntry
					{
						Field = field,
						Index = d.Items.Count
					});
				}

				// Children are visited after their parent, so on equal calculation index a parent
				// comes before its descendants.
				_GetCalculationOrderFields(field.Children, ref d);
			}
		}
		#endregion
	}
}
