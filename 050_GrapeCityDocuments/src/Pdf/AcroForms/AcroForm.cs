/*
 * Wraps a PDF form dictionary and keeps it in step with a managed FieldCollection. Load adopts a
 * parsed dictionary and removes its XFA and NeedAppearances entries. It then wraps each Fields
 * entry that has no Field wrapper yet into the collection, and turns the CO array order into each
 * field's CalculationIndex. Synchronize works the other way: it sets the SigFlags bits from the
 * signature fields, and rewrites Fields and CO only when the stored arrays differ in count or
 * order from the managed state. Reset returns the wrapper to an empty, unloaded dictionary, and
 * merging always throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    /// <summary>
    /// The PDF AcroForm, which can be accessed through the <see cref="EldeRaDocument.AcroForm"/> property.
    /// </summary>
    /// <remarks>
    /// Once or more <see cref="Field"/>s are added to the <see cref="EldeRaDocument.AcroForm"/>, 
    /// the library automatically adds the AcroForm dictionary of the document catalog.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AcroForm : PdfDictWrapper
    {
        #region object model

        // ReSharper disable InconsistentNaming
        private const int SigFlags_SignaturesExist = 1;
        /// <summary>
        /// These are the SigFlags bits: value 1 means signatures exist and value 2 means
        /// append-only saving.
        /// </summary>
        private const int SigFlags_AppendOnly = 1 << 1;
        private const int SigFlags_None = 0;

        /// <summary>
        /// Doc is read through this context, so the owning document comes from here.
        /// </summary>
        private readonly DocumentContext _afc;

        private FieldCollection _fields;

        /// <summary>
        /// The wrapper starts on a new empty dictionary, which Load later replaces with the parsed
        /// one.
        /// </summary>
        internal AcroForm(DocumentContext afc)
            : base(new PdfDict())
        {
            _afc = afc;
            _fields = new FieldCollection(this);
        }

        /// <summary>
        /// The <see cref="EldeRaDocument"/>.
        /// </summary>
        public EldeRaDocument Doc => _afc.Doc;

        /// <summary>
        /// The document level <see cref="Field"/> collection.
        /// </summary>
        public FieldCollection Fields => _fields;

        #endregion object model

        #region implementation

        internal int SigFlags
        {
            // When the SigFlags entry is missing, this reads as 0, so no bits are set.
            get => m_PdfObject.GetInt(PdfName.Std.SigFlags, 0);
            set
            {
                // Skips the write when the value is unchanged, so the dictionary is left alone.
                if (SigFlags == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.SigFlags, value, 0);
            }
        }

        internal PageResources Resources
        {
            // Reads the DR entry as a PageResources wrapper that the helper builds through
            // PageResources.Create.
            get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapper<PageResources, IPdfDict>(
                m_PdfObject, PdfName.Std.DR, Doc, PageResources.Create);
            set => m_PdfObject.Set(PdfName.Std.DR, value);
        }

        internal void Load(IPdfDict d)
        {
            EldeRaDocument.ParserLog?.BeginParseValue(
                GetType(), d);
            // From here on, every read and write of this wrapper goes to the parsed dictionary.
            m_PdfObject = d;

            // reset the NeedAppearances flag, (and possibly other props)
            // from http://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/pdfreference1.7old.pdf
            // NeedAppearances:
            // If true, instructs the viewer application to construct appearance streams and appearance
            // dictionaries for all widget annotations in the document 
            // (see “Widget Annotations” on page 589); viewer applications vary in whether and under
            // what conditions they perform this function.
            //
            // if we set NeedAppearances to false, which we could do, Adobe Acrobat might 
            //  render the Widgets incorrectly.
            //  to fix this situation, we'd have to analyze the AcroForm data deeper.
            //  At the time of this writing, we stil couldn't decide how exactly to do it correct.
            //  We remove the NeedAppearances flag ,as we found it helps Adobe to think
            //  it has to regenerate the widget appearances, meaning the appearances we 
            //  generate are wrong.
            //  see also: https://stackoverflow.com/questions/4205372/pdf-signature-fields-acroform-signature-does-not-validate-in-acrobat
            //
            m_PdfObject.Remove(PdfName.Std.XFA);
            // Both entries are removed before any field is read, and Synchronize never adds them
            // back.
            m_PdfObject.Remove(PdfName.Std.NeedAppearances);

            // SigFlags: no need to do anything

            if (d.TryGetRefArray(
                PdfName.Std.Fields, out var fieldRefs, throwIfConvert: false))
            {
                foreach (var fieldRef in fieldRefs)
                {
                    // An object that the document already wraps as a Field is skipped, so it is
                    // never added to the collection twice.
                    if (Doc.GetWrapper(fieldRef.Ref.ObjID) is Field)
                        continue;

                    // References that don't resolve to a dictionary are skipped, as are
                    // dictionaries for which CreateField returns null.
                    if (fieldRef.TryResolve<IPdfDict>(out var fieldDict, true))
                    {
                        var f = CreateField(Doc, fieldDict, null);
                        if (f != null)
                            _fields.AddInternal(f);
                    }
                }
            }

            //set CalculationIndex
            if (d.TryGetRefArray(
                PdfName.Std.CO, out fieldRefs, throwIfConvert: false))
            {
                // Position in CO becomes the calculation order: for CO [A, B, C], A gets 0 and C
                // gets 2, and only objects already wrapped as Field are updated.
                for (int i = 0; i < fieldRefs.Length; i++)
                {
                    if (Doc.GetWrapper(fieldRefs[i].Ref.ObjID) is Field f)
                        f.CalculationIndex = i;
                }
            }

            m_Loaded = true;
            // Registers this wrapper for d, so later document lookups of that object return this
            // instance.
            Doc.AddWrapper(d, this);

            EldeRaDocument.ParserLog?.EndOperation();
        }

        private protected override PdfWrapperBase CreateMergeTarget(MergeDocumentsData data)
        {
            // The form dictionary takes no part in document merging.
            throw new InvalidOperationException();
        }

        private protected override void MergeFrom(PdfWrapperBase src, MergeDocumentsData data)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Finds w either as the wrapper object itself or as an indirect reference with the same
        /// object id. For refs [X, ref to w], this returns 1, and it returns -1 when w is not
        /// present.
        /// </summary>
        private int IndexOf(PdfDictWrapper w, IPdfArray refs)
        {
            var count = refs.Count();
            for (int i = 0; i < count; i++)
            {
                var item = refs.GetItem(i);
                if (!ReferenceEquals(item, w) &&
                    (!(item is IPdfRef ir) || ir.Ref.ObjID != w.ObjID))
                    continue;

                return i;
            }

            return -1;
        }

        internal void Synchronize()
        {
            var f = _fields;

            // Without any signature field both bits are cleared; with one, AppendOnly follows
            // whether any field is signed.
            if (f.ContainsSignatureField())
            {
                SigFlags |= SigFlags_SignaturesExist;
                if (f.ContainsSignedField())
                {
                    SigFlags |= SigFlags_AppendOnly;
                }
                else
                {
                    SigFlags &= ~SigFlags_AppendOnly;
                }
            }
            else
            {
                SigFlags &= ~(SigFlags_SignaturesExist | SigFlags_AppendOnly);
            }

            bool resetFields;
            if (m_PdfObject.TryGet<IPdfArray>(PdfName.Std.Fields, out var fieldsArr, true))
            {
                var count = fieldsArr.Count();
                // The stored array is kept only if the counts match and the fields are found at
                // strictly increasing positions. For a collection [A, B] and an array [B, A], A is
                // found at 1 and B at 0, which is not above 1, so the array is rebuilt.
                resetFields = count != f.Count;
                if (!resetFields)
                {
                    var prevIndex = -1;
                    for (int i = 0; i < f.Count; i++)
                    {
                        var index = IndexOf(f[i], fieldsArr);
                        if (index == -1 || index <= prevIndex)
                        {
                            resetFields = true;
                            break;
                        }

                        prevIndex = index;
                    }
                }
            }
            else
            {
                // A missing Fields array is created only when the collection has fields.
                resetFields = f.Count > 0;
            }

            if (resetFields)
            {
                if (f.Count <= 0)
                {
                    m_PdfObject.Remove(PdfName.Std.Fields);
                }
                else
                {
                    if (fieldsArr == null)
                    {
                        fieldsArr = new PdfArray();
                        m_PdfObject.Set(PdfName.Std.Fields, fieldsArr);
                    }

                    // An existing array object is reused and refilled in collection order.
                    fieldsArr.Clear();
                    foreach (var field in f)
                        fieldsArr.Add(field);
                }
            }

            // generate and sort calculation items
            SortBuffer info = default;
            info.Entries = new List<SortEntry>();
            // Collects every field in the tree, children included, that has a C additional action,
            // in depth-first order.
            GetManagedCInfo(f, ref info);
            // Sorts by CalculationIndex, with discovery order breaking ties.
            info.Entries.Sort();

            // write CO array
            if (m_PdfObject.TryGet<IPdfArray>(PdfName.Std.CO, out var coArray, true))
            {
                // Uses the same count and order test as the Fields array, this time against the
                // sorted calculation entries.
                var count = coArray.Count();
                resetFields = count != info.Entries.Count;
                if (!resetFields)
                {
                    var prevIndex = -1;
                    for (int i = 0; i < info.Entries.Count; i++)
                    {
                        var index = IndexOf(info.Entries[i].Field, coArray);
                        if (index == -1 || index <= prevIndex)
                        {
                            resetFields = true;
                            break;
                        }

                        prevIndex = index;
                    }
                }
            }
            else
            {
                // A missing CO array is created only when some field has a C action.
                resetFields = info.Entries.Count > 0;
            }

            if (resetFields)
            {
                if (info.Entries.Count <= 0)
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

                    // CO is refilled in sorted order; a later Load turns these positions back into
                    // CalculationIndex values.
                    coArray.Clear();
                    foreach (var cinf in info.Entries)
                        coArray.Add(cinf.Field);
                }
            }

            // Runs only after both arrays are written, once per top-level field in the collection.
            foreach (var field in _fields)
                field.EnsureIndirectsCalculatedPrivate();
        }

        internal void RefreshFields()
        {
            foreach (var field in _fields)
                field.Refresh();
        }

        private class SortEntry : IComparable<SortEntry>
        {
            public Field Field;
            public int Order;

            public int CompareTo(SortEntry other)
            {
                // Lower CalculationIndex sorts first. With equal indexes, the smaller Order wins,
                // so two fields both at index 0 keep the order in which they were found.
                var d = Field.CalculationIndex - other.Field.CalculationIndex;
                if (d == 0)
                    return Math.Sign(Order - other.Order);
                return Math.Sign(d);
            }
        }

        private struct SortBuffer
        {
            public List<SortEntry> Entries;
        }

        private static void GetManagedCInfo(FieldCollection fields, ref SortBuffer info)
        {
            foreach (var f in fields)
            {
                if (f.HasAdditionalAction(PdfName.Std.C))
                {
                    // Order equals the entry count before the add, so entries are numbered 0, 1, 2
                    // in discovery order.
                    info.Entries.Add(new SortEntry { Field = f, Order = info.Entries.Count });
                }

                GetManagedCInfo(f.Children, ref info);
            }
        }

        internal void Reset()
        {
            // Also clears the collection's Changed flag, so the emptied collection does not count
            // as a modification.
            m_PdfObject = new PdfDictObject();
            m_Loaded = false;
            _fields.Clear();
            _fields.Changed = false;
        }

        #endregion implementation
    }
}
