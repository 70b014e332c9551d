/*
 * Wraps one PDF annotation dictionary and keeps typed state in step with its raw entries. Create
 * picks a subclass from the Subtype name. Border, default appearance and the orientation bits for
 * Rect and RD are held in fields and in bits of m_PdfFlags. Property setters call
 * InvalidateAppearance, which marks the dictionary changed and requests a rebuild.
 * UpdateAppearance later writes it all back in a fixed order: it prunes pages from other
 * documents, saves the border, clears the appearance, builds the default appearance text, stores
 * Rect and RD, then sets P. The AP helpers accept an entry that is a direct stream, a reference,
 * or a dictionary of named states.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;

using static GrapeCity.Documents.Pdf.Spec.IPdfDictExt;
using static GrapeCity.Documents.Pdf.Spec.IPdfArrayExt;
using Font = GrapeCity.Documents.Pdf.Text.Font;

namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// The base class for PDF annotations.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Always)]
    public abstract class AnnotationBase : PdfDictWrapper, IOwnedObject, IContentItem
    {
        #region PdfFlags

        /// <summary>
        /// Bits kept in m_PdfFlags: BorderChanged means m_Border was edited and must be written
        /// back by SaveBorder; AutoBuildAppearance means the next UpdateAppearance clears the
        /// appearance; the two TopLeft bits are the orientation flags passed to the rotation
        /// helpers for Rect and RD.
        /// </summary>
        private protected const int c_flgBorderChanged = 1 << 1;
        private protected const int c_flgAutoBuildAppearance = 1 << 2;
        private protected const int c_flgTopLeftRect = 1 << 3;
        private protected const int c_flgTopLeftRD = 1 << 4;
        /// <summary>
        /// Equals c_flgTopLeftRD, the highest bit defined here.
        /// </summary>
        private protected const int c_flgMax = 1 << 4;

        #endregion PdfFlags

        #region private fields

        /// <summary>
        /// Set through SetDocID; UpdateAppearance drops every page whose DocID is neither this
        /// value nor int.MaxValue.
        /// </summary>
        private protected int m_DocID;
        /// <summary>
        /// The collection holding this annotation, assigned through IOwnedObject.Owner; the cast
        /// there throws InvalidCastException for any other non-null type.
        /// </summary>
        private AnnotationCollection? owner;
        /// <summary>
        /// Ordered page list; its first entry is what Page returns and what Doc is taken from, and
        /// P is written from it only when it holds exactly one page.
        /// </summary>
        internal GrapeCity.Documents.Core.AnnotationPageCollection pageList;
        private AppearanceStreams? appearanceStreams;
        /// <summary>
        /// Null until BorderInfo is first read (LoadBorder) or set; whenever it is non-null, its
        /// PropertyChanged is wired to OnBorderPropertyChanged.
        /// </summary>
        private protected Border? m_Border;
        private protected DefaultAppearance? m_DefaultAppearance;
        /// <summary>
        /// Kept in memory only and never written to the dictionary.
        /// </summary>
        private object? userData;

        #endregion private fields

        #region Create/Clone/Copy

        /// <summary>
        /// Wraps a dictionary read from a document; unlike the subtype constructor it writes no
        /// entries and sets none of the flag bits.
        /// </summary>
        internal AnnotationBase(IPdfDict dict)
            : base(dict)
        {
            // The page list gets this annotation so it can refer back to it.
            pageList = new GrapeCity.Documents.Core.AnnotationPageCollection(this);
        }

        /// <summary>
        /// Builds a new annotation in a fresh dictionary with the entries marked mandatory below:
        /// Type, Subtype and an empty Rect.
        /// </summary>
        private protected AnnotationBase(PdfName subtype)
            : this(new PdfDictObject())
        {
            // set mandatory values
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Annot);
            m_PdfObject.Set(PdfName.Std.Subtype, subtype);
            m_PdfObject.SetRectRotated(PdfName.Std.Rect, RectangleF.Empty, ref m_PdfFlags, c_flgTopLeftRect);
            // New annotations keep Rect and RD in the orientation named by these bits until
            // SaveRectAndRd converts them; AutoBuildAppearance makes the first UpdateAppearance
            // clear the appearance.
            TopLeftRectFlag = true;
            TopLeftRdFlag = true;
            AutoBuildAppearance = true;
        }

        #endregion

        #region Utilities and static members

        /// <summary>
        /// Same value LoadBorder falls back to and SaveBorder treats as the default width.
        /// </summary>
        internal const float DefaultBorderWidth = 1f;

        internal const AnnotationFlags DefaultFlags = AnnotationFlags.None;

        /// <summary>
        /// Maps BorderStyle values to the names stored in BS/S; an unmatched name reads as Unknown,
        /// and None maps to the empty name, which SaveBorder treats as no border.
        /// </summary>
        internal static readonly EnumNameMap<BorderStyle> borderStyleMap = new EnumNameMap<BorderStyle>(BorderStyle.Unknown,
            new Tuple<BorderStyle, IPdfObject>[]
            {
                new(BorderStyle.None, PdfName.Std.EmptyName),
                new(BorderStyle.Solid, PdfName.Std.S),
                new(BorderStyle.Dashed, PdfName.Std.D),
                new(BorderStyle.Beveled, PdfName.Std.B),
                new(BorderStyle.Inset, PdfName.Std.I),
                new(BorderStyle.Underline, PdfName.Std.U),
            });

        /// <summary>
        /// Maps LineEndingStyle values to LE names; an unrecognised name reads back as None.
        /// </summary>
        internal static readonly EnumNameMap<LineEndingStyle> lineEndingStyleMap = new EnumNameMap<LineEndingStyle>(LineEndingStyle.None,
            new Tuple<LineEndingStyle, IPdfObject>[]
            {
                new(LineEndingStyle.Square, PdfName.Std.Square),
                new(LineEndingStyle.Circle, PdfName.Std.Circle),
                new(LineEndingStyle.Diamond, PdfName.Std.Diamond),
                new(LineEndingStyle.OpenArrow, PdfName.Std.OpenArrow),
                new(LineEndingStyle.ClosedArrow, PdfName.Std.ClosedArrow),
                new(LineEndingStyle.None, PdfName.Std.None),
                new(LineEndingStyle.Butt, PdfName.Std.Butt),
                new(LineEndingStyle.ROpenArrow, PdfName.Std.ROpenArrow),
                new(LineEndingStyle.RClosedArrow, PdfName.Std.RClosedArrow),
                new(LineEndingStyle.Slash, PdfName.Std.Slash),
            });

        /// <summary>
        /// Returned by GetAppearanceStateNames when an entry is one stream rather than a state
        /// dictionary; the same instance is returned each time, so a write into it would show in
        /// every later result.
        /// </summary>
        internal static PdfName[] emptyNames = new[] { PdfName.Std.EmptyName };

        /// <summary>
        /// One factory per Subtype name; Highlight, Underline, Squiggly and StrikeOut all produce
        /// TextMarkupAnnotation.
        /// </summary>
        private static readonly Dictionary<PdfName, Func<IPdfDict, AnnotationBase>> s_Subtypes
            = new Dictionary<PdfName, Func<IPdfDict, AnnotationBase>>
            {
                {PdfName.Std.Circle, dict => new CircleAnnotation(dict)},
                {PdfName.Std.FileAttachment, dict => new FileAttachmentAnnotation(dict)},
                {PdfName.Std.FreeText, dict => new FreeTextAnnotation(dict) },
                {PdfName.Std.Line, dict => new LineAnnotation(dict)},
                {PdfName.Std.Link, dict => new LinkAnnotation(dict)},
                {PdfName.Std.Widget, dict => new WidgetAnnotation(dict)},
                {PdfName.Std.Square, dict => new SquareAnnotation(dict)},
                {PdfName.Std.Stamp, dict => new StampAnnotation(dict)},
                {PdfName.Std.Text, dict => new TextAnnotation(dict) },
                {PdfName.Std.Watermark, dict => new WatermarkAnnotation(dict) },
                {PdfName.Std.Popup, dict => new PopupAnnotation(dict)},
                {PdfName.Std.Ink, dict => new InkAnnotation(dict) },
                {PdfName.Std.Highlight, dict => new TextMarkupAnnotation(dict) },
                {PdfName.Std.Underline, dict => new TextMarkupAnnotation(dict) },
                {PdfName.Std.Squiggly, dict => new TextMarkupAnnotation(dict) },
                {PdfName.Std.StrikeOut, dict => new TextMarkupAnnotation(dict) },
                {PdfName.Std.Polygon, dict => new PolygonAnnotation(dict) },
                {PdfName.Std.PolyLine, dict => new PolyLineAnnotation(dict) },
                {PdfName.Std.Sound, dict => new SoundAnnotation(dict) },
                {PdfName.Std.Redact, dict => new RedactAnnotation(dict) },
                {PdfName.Std.Caret, dict => new CaretAnnotation(dict) },
                {PdfName.Std.RichMedia, dict => new RichMediaAnnotation(dict) },
            };

        /// <summary>
        /// True only for subtypes that have a factory in s_Subtypes.
        /// </summary>
        internal static bool IsKnownSubtype(PdfName subtype)
        {
            return s_Subtypes.ContainsKey(subtype);
        }

        /// <summary>
        /// Returns null only when Subtype is missing and there is no FT; a present but unknown
        /// Subtype still yields an UnknownAnnotation. Example: a dictionary with FT but no Subtype
        /// becomes a WidgetAnnotation.
        /// </summary>
        internal static AnnotationBase? Create(EldeRaDocument doc, IPdfDict dict)
        {
            if (dict.TryGet(PdfName.Std.Subtype, out PdfName subtype, addWarning: true) == false)
            {
                //spec says it is required
                //but it is unreliable and may not exist in a real document
                //use merged FT/Widget as subtype in this case
                //because Widget is required and FT is optional for widget annotation
                if (dict.ContainsKey(PdfName.Std.FT))
                    subtype = PdfName.Std.Widget;
                else
                    return null;
            }

            // Example: Subtype /Highlight finds the TextMarkupAnnotation factory; Subtype /Foo
            // finds none and falls through.
            if (s_Subtypes.TryGetValue(subtype, out var func))
                return func(dict);

            return new UnknownAnnotation(dict);
        }

        /// <summary>
        /// Copies the source dictionary for a document merge, leaving out StructParent and P, the
        /// entries that tie the annotation to a structure tree and a page.
        /// </summary>
        private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData? data)
        {
            var version = (AnnotationBase)src;
            m_PdfObject = version.m_PdfObject.CopyForMerge(data, (key, _) => key != PdfName.Std.StructParent && key != PdfName.Std.P);
            // The border is cloned and the handler is attached again, so edits to the copy's
            // border mark only the copy as changed.
            m_Border = version.m_Border?.Clone();
            if (m_Border != null)
                m_Border.PropertyChanged += OnBorderPropertyChanged;
            // CloneFor(this) binds the cloned default appearance to this annotation rather than to
            // the source.
            m_DefaultAppearance = version.m_DefaultAppearance?.CloneFor(this);
            // Only these four bits of m_PdfFlags are copied from the source.
            BorderChanged = version.BorderChanged;
            TopLeftRectFlag = version.TopLeftRectFlag;
            TopLeftRdFlag = version.TopLeftRdFlag;
            AutoBuildAppearance = version.AutoBuildAppearance;
        }

        /// <summary>
        /// Set by OnBorderPropertyChanged and the BorderInfo setter; UpdateAppearance clears it
        /// just before calling SaveBorder.
        /// </summary>
        internal bool BorderChanged
        {
            get => BitFlags.GetBit(m_PdfFlags, c_flgBorderChanged);
            set => BitFlags.SetBit(ref m_PdfFlags, c_flgBorderChanged, value);
        }

        /// <summary>
        /// When true and a page is set, UpdateAppearance clears the existing appearance and then
        /// resets this bit to false.
        /// </summary>
        internal bool AutoBuildAppearance
        {
            get => BitFlags.GetBit(m_PdfFlags, c_flgAutoBuildAppearance);
            set => BitFlags.SetBit(ref m_PdfFlags, c_flgAutoBuildAppearance, value);
        }

        internal bool TopLeftRectFlag
        {
            get => BitFlags.GetBit(m_PdfFlags, c_flgTopLeftRect);
            set => BitFlags.SetBit(ref m_PdfFlags, c_flgTopLeftRect, value);
        }

        internal bool TopLeftRdFlag
        {
            get => BitFlags.GetBit(m_PdfFlags, c_flgTopLeftRD);
            set => BitFlags.SetBit(ref m_PdfFlags, c_flgTopLeftRD, value);
        }

        /// <summary>
        /// Builds m_Border from the dictionary. BS wins over the Border array, and with neither
        /// present the border is solid with width 1. Color always comes from C (or
        /// GetDefaultColor). Example: Border [0 0 2] gives radii 0 and 0, width 2, no dash, style
        /// S; Border [0 0 1 [3 2]] gives width 1, style D and dash [3 2].
        /// </summary>
        private protected virtual void LoadBorder()
        {
            m_Border = new Border();
            m_Border.PropertyChanged += OnBorderPropertyChanged;
            m_Border.Color = GetColor();
            //BS takes precedence over Border
            if (m_PdfObject.TryGet(PdfName.Std.BS, out IPdfDict bs, addWarning: true))
            {
                // A BS without W reads as width 1, and one without S reads as solid.
                m_Border.Width = bs.GetFloat(PdfName.Std.W, 1);
                m_Border.StyleName = bs.Get(PdfName.Std.S, PdfName.Std.S);
                bs.TryGetFloatArray(PdfName.Std.D, out m_Border.DashPattern, false);
                return;
            }
            if (m_PdfObject.TryGet(PdfName.Std.Border, out IPdfArray border, addWarning: true))
            {
                // Each element is read only if present, so a short array such as [2] sets only the
                // horizontal radius and leaves the other fields at their Border defaults.
                var cnt = border.Count();
                if (cnt > 0)
                    m_Border.HorizontalCornerRadius = border.GetFloat(0, 0);
                if (cnt > 1)
                    m_Border.VerticalCornerRadius = border.GetFloat(1, 0);
                if (cnt > 2)
                    m_Border.Width = border.GetFloat(2, 1);
                if (cnt > 3)
                {
                    // A fourth element is the dash array and switches the style to dashed.
                    border.TryGetFloatArray(3, out m_Border.DashPattern, false);
                    m_Border.StyleName = PdfName.Std.D;
                }
                else
                {
                    m_Border.DashPattern = null;
                    m_Border.StyleName = PdfName.Std.S;
                }
                return;
            }
            //no border info
            m_Border.StyleName = PdfName.Std.S;
            m_Border.DashPattern = null;
            m_Border.Width = 1;
        }

        /// <summary>
        /// Writes m_Border back in one of three forms. A null border or empty style removes BS and
        /// stores Border [0 0 0]. A solid style without dashes is written as a Border array, and
        /// the entry is removed entirely when it holds only defaults. Any other style is written as
        /// a BS dictionary and Border is removed. Example: solid, width 2, radii 0 gives Border [0
        /// 0 2]; dashed [3 2] at width 1 gives BS with W 1, S /D and D [3 2].
        /// </summary>
        private protected virtual void SaveBorder()
        {
            if (m_Border == null || m_Border.StyleName.IsNullOrEmpty())
            {
                // no border, width = 0, dashePattern = [0 0]
                m_PdfObject.Remove(PdfName.Std.BS);
                if (!m_PdfObject.TryGet(PdfName.Std.Border, out IPdfArray? border, addWarning: true))
                {
                    border = new PdfArray();
                    m_PdfObject.Set(PdfName.Std.Border, border);
                }

                // The existing array object is emptied and refilled rather than replaced.
                border.Clear();

                border.Add(PdfNumber.Std.V0);
                border.Add(PdfNumber.Std.V0);
                border.Add(PdfNumber.Std.V0);
                return;
            }
            if (m_Border.StyleName == PdfName.Std.S
                && (m_Border.DashPattern == null || m_Border.DashPattern.Length == 0))
            {
                //Border precedence
                m_PdfObject.Remove(PdfName.Std.BS);
                // Width 1 with zero radii is dropped, because LoadBorder reads a missing entry
                // back as solid with width 1.
                if (m_Border.Width == 1
                    && m_Border.HorizontalCornerRadius == 0
                    && m_Border.VerticalCornerRadius == 0
                    )
                {
                    m_PdfObject.Remove(PdfName.Std.Border);
                    return;
                }
                if (!m_PdfObject.TryGet(PdfName.Std.Border, out IPdfArray border, addWarning: true))
                {
                    border = new PdfArray();
                    m_PdfObject.Set(PdfName.Std.Border, border);
                }

                border.Clear();

                border.Add(new PdfNumber(m_Border.HorizontalCornerRadius));
                border.Add(new PdfNumber(m_Border.VerticalCornerRadius));
                border.Add(new PdfNumber(m_Border.Width));
            }
            else
            {
                //BS precedence
                m_PdfObject.Remove(PdfName.Std.Border);
                if (!m_PdfObject.TryGet(PdfName.Std.BS, out IPdfDict bs, addWarning: true))
                {
                    bs = new PdfDict();
                    m_PdfObject.Set(PdfName.Std.BS, bs);
                }
                bs.SetFloat(PdfName.Std.W, m_Border.Width, null);
                bs.Set(PdfName.Std.S, m_Border.StyleName);
                if (m_Border.DashPattern != null && m_Border.DashPattern.Length > 0)
                {
                    if (!bs.TryGet(PdfName.Std.D, out IPdfArray da, addWarning: true))
                    {
                        da = new PdfArray();
                        bs.Set(PdfName.Std.D, da);
                    }
                    da.Clear();
                    foreach (var dv in m_Border.DashPattern)
                        da.Add(new PdfNumber(dv));
                }
                else
                {
                    // With no dash pattern the old D array is removed so that no stale dashes
                    // remain.
                    bs.Remove(PdfName.Std.D);
                }
            }
        }

        /// <summary>
        /// Converts the stored Rect and RD in place, using their orientation bits; only Rect uses
        /// the page. UpdateAppearance calls this last, after the appearance work.
        /// </summary>
        private protected virtual void SaveRectAndRd()
        {
            m_PdfObject.RotateRectInPlace(PdfName.Std.Rect, ref m_PdfFlags, c_flgTopLeftRect, Page);
            m_PdfObject.RotateOffsetsInPlace(PdfName.Std.RD, ref m_PdfFlags, c_flgTopLeftRD);
        }

        internal virtual void SetDocID(int id)
        {
            m_DocID = id;
        }

        internal override int DocID => m_DocID;

        /// <summary>
        /// Brings the dictionary up to date before it is written out. The steps run in a fixed
        /// order. First, pages from other documents are pruned. The pending border is then saved.
        /// After that comes the appearance clear, then default appearance text, then Rect and RD.
        /// Last, P is set.
        /// </summary>
        internal virtual void UpdateAppearance()
        {
            var docID = m_DocID;
            // BeginUpdate and EndUpdate wrap the removals so the list handles them as one batch.
            pageList.BeginUpdate();
            // The loop runs backwards so that RemoveAt does not shift indexes that are still to be
            // visited.
            for (int i = pageList.Count - 1; i >= 0; i--)
            {
                var p = pageList[i];
                if (p.DocID != docID && p.DocID != int.MaxValue)
                    pageList.RemoveAt(i);
            }
            pageList.EndUpdate();
            if (BorderChanged)
            {
                BorderChanged = false;
                SaveBorder();
            }
            if (Page != null && AutoBuildAppearance)
            {
                // Doc is non-null here because a non-null Page means the page list is not empty.
                // When decryption failed, the whole AP dictionary is cleared instead of calling
                // the overridable ClearAppearance.
                if (Doc!.Security.DecryptionStatus == DecryptionStatus.Failed)
                    ClearAppearanceDict();
                else
                    ClearAppearance();
                AutoBuildAppearance = false;
            }
            if (m_DefaultAppearance != null)
                m_DefaultAppearance.BuildAppearanceText();
            SaveRectAndRd();
            // P is written only when there is exactly one page; with zero or several pages the
            // existing P is left as it is.
            if (pageList.Count == 1)
                m_PdfObject.SetSilent(PdfName.Std.P, pageList[0]);
        }

        /// <summary>
        /// Any change to a border property marks the border for saving and requests a new
        /// appearance.
        /// </summary>
        private protected void OnBorderPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            BorderChanged = true;
            InvalidateAppearance();
        }

        //default color value depends on annotation type
        private protected virtual Color GetDefaultColor()
        {
            // Used as the default for C by both GetColor and SetColor, so an override changes what
            // counts as an absent color.
            return Color.Black;
        }

        /// <summary>
        /// Keys are copied to an array first, so the loop does not walk the live key collection
        /// while the wrapper lookup or the action runs. Values that do not resolve to a form are
        /// skipped, and the first false from the action stops the walk.
        /// </summary>
        private bool DoEnumerateForms(IPdfDict dict, Func<PdfName?, FormXObject, bool> action)
        {
            var keys = dict.Dict.Keys.ToArray();
            foreach (var key in keys)
            {
                var ap = PdfResolveHelpers.GetDictWrapperInline<FormXObject, PdfStreamObjectBase>(dict, key, null!, FormXObject.Wrap);
                if (ap != null)
                {
                    if (!action(key, ap))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calls action for each form under one AP entry. A single stream is passed with a null
        /// key. A state dictionary passes each state name with its form. A missing entry returns
        /// true, and the result is false only if the action returned false.
        /// </summary>
        private protected bool ForEachFormXObjectIn(IPdfDict apDict, PdfName appState, Func<PdfName?, FormXObject, bool> action)
        {
            if (!apDict.TryGetValue(appState, out IPdfObject form))
                return true;

            if (form is FormXObject formXObject)
                return action(null, formXObject!);

            if (form is IPdfRef r)
            {
                if (r.TryFetchObject(out var rr))
                {
                    if (rr is FormXObject subFormXObject)
                    {
                        // The resolved wrapper is stored back silently, so later lookups find the
                        // FormXObject directly.
                        apDict.SetSilent(appState, subFormXObject);
                        return action(null, subFormXObject);
                    }
                }
                else if (r.TryResolve(out IPdfDict rd, addWarning: true))
                {
                    if (rd is PdfStreamObjectBase)
                    {
                        var subFormXObject = PdfResolveHelpers.ResolveWrapperInline<FormXObject, PdfStreamObjectBase>(r.Ref.Doc, r, FormXObject.Wrap);
                        if (subFormXObject != null)
                        {
                            apDict.SetSilent(appState, subFormXObject);
                            return action(null, subFormXObject);
                        }
                    }
                    else
                    {
                        return DoEnumerateForms(rd, action);
                    }
                }
            }
            else if (form is IPdfDict dict)
            {
                return DoEnumerateForms(dict, action);
            }
            return true;
        }

        #endregion Utilities and static members

        #region low level PDF dictionary properties

        #region Border

        /// <summary>
        /// Lazily loaded border. The setter moves the change handler from the old border to the new
        /// one and requests a new appearance. A null value makes SaveBorder write Border [0 0 0],
        /// but a read before that loads the border again from the dictionary.
        /// </summary>
        private protected Border BorderInfo
        {
            get
            {
                if (m_Border == null)
                    LoadBorder();
                return m_Border!;
            }
            set
            {
                if (m_Border == value)
                    return;
                if (m_Border != null)
                    m_Border.PropertyChanged -= OnBorderPropertyChanged;
                m_Border = value;
                if (m_Border != null)
                    m_Border.PropertyChanged += OnBorderPropertyChanged;
                BorderChanged = true;
                InvalidateAppearance();
            }
        }

        #endregion Border

        #region DefaultAppearance
        /// <summary>
        /// Created on first access and bound to this annotation; UpdateAppearance then builds its
        /// text on each call.
        /// </summary>
        private protected DefaultAppearance DefaultAppearanceSettings
        {
            get
            {
                m_DefaultAppearance ??= new(this);
                return m_DefaultAppearance;
            }
        }

        #endregion DefaultAppearance

        #region CA

        /// <summary>
        /// CA, read as 1 when missing; a different value also requests a new appearance.
        /// </summary>
        private protected float Opacity2
        {
            get => m_PdfObject.GetFloat(PdfName.Std.CA, 1);
            set
            {
                if (Opacity2 == value)
                    return;
                m_PdfObject.SetFloat(PdfName.Std.CA, value, 1);
                InvalidateAppearance();
            }
        }
        #endregion CA

        #region LE

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool GetLE(out IPdfArray? LE)
        {
            return m_PdfObject.TryGet(PdfName.Std.LE, out LE, addWarning: true);
        }

        /// <summary>
        /// Makes sure LE exists with at least two entries, padding with None so that index 0 or 1
        /// can be set. Example: LE [/Square] becomes [/Square /None].
        /// </summary>
        private IPdfArray GetSetLE()
        {
            if (GetLE(out var LE) == false)
            {
                LE = new PdfArray(2);
                m_PdfObject.Set(PdfName.Std.LE, LE);
            }
            while (LE!.Count() < 2)
                LE.Add(PdfName.Std.None);
            return LE;
        }

        /// <summary>
        /// A missing LE, a missing index or an unknown name all read as None.
        /// </summary>
        private protected LineEndingStyle GetLineEndingStyle(int index)
        {
            if (GetLE(out IPdfArray? LE) == false)
                return LineEndingStyle.None;
            return LE!.GetConverted(index, lineEndingStyleMap, LineEndingStyle.None);
        }

        /// <summary>
        /// Returns false without writing when the style is unchanged. When LE ends up exactly
        /// [/None /None], it is removed, because that reads back the same as no LE. Example:
        /// setting index 1 to None on [/None /Circle] removes the entry.
        /// </summary>
        private protected bool SetLineEndingStyle(int index, LineEndingStyle value)
        {
            if (GetLineEndingStyle(index) == value)
                return false;
            var le = GetSetLE();
            le.SetConverted(index, value, lineEndingStyleMap);
            if (le.Count() == 2)
            {
                if (le.Get<IPdfName>(0, true)?.Name == PdfName.Std.None)
                {
                    if (le.Get<IPdfName>(1, true)?.Name == PdfName.Std.None)
                    {
                        m_PdfObject.Remove(PdfName.Std.LE);
                    }
                }
            }
            return true;
        }

        #endregion

        #region C

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected Color GetColor()
        {
            return m_PdfObject.GetColor(PdfName.Std.C, GetDefaultColor());
        }

        /// <summary>
        /// Like the other Set helpers here, it returns false and writes nothing when the value
        /// already reads back equal, and true after a write.
        /// </summary>
        private protected bool SetColor(Color value)
        {
            if (GetColor() == value)
                return false;
            m_PdfObject.SetColor(PdfName.Std.C, value, GetDefaultColor());
            return true;
        }

        #endregion

        #region IC

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected Color GetInteriorColor(Color defaultValue)
        {
            return m_PdfObject.GetColor(PdfName.Std.IC, defaultValue);
        }

        private protected bool SetInteriorColor(Color value, Color defaultValue)
        {
            if (GetInteriorColor(defaultValue) == value)
                return false;
            m_PdfObject.SetColor(PdfName.Std.IC, value, defaultValue);
            return true;
        }

        #endregion

        #region RectF

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected RectangleF GetRect()
        {
            return m_PdfObject.GetRectRotated(PdfName.Std.Rect, RectangleF.Empty, m_PdfFlags, c_flgTopLeftRect, Page);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void SetRectRaw(RectangleF value)
        {
            m_PdfObject.SetRectRotatedSilent(PdfName.Std.Rect, value, ref m_PdfFlags, c_flgTopLeftRect);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected bool SetRect(RectangleF value)
        {
            if (GetRect() == value)
                return false;
            m_PdfObject.SetRectRotated(PdfName.Std.Rect, value, ref m_PdfFlags, c_flgTopLeftRect);
            return true;
        }

        #endregion

        #region H

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected HighlightingMode GetHighlightingMode()
        {
            return m_PdfObject.GetHighlightingMode(PdfName.Std.H, HighlightingMode.Invert);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected bool SetHighlightingMode(HighlightingMode value)
        {
            if (GetHighlightingMode() == value)
                return false;
            m_PdfObject.SetHighlightingMode(PdfName.Std.H, value, HighlightingMode.Invert);
            return true;
        }

        #endregion

        #region RD

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Offsets? GetRectDifferences()
        {
            return m_PdfObject.GetNullableOffsetsRotated(PdfName.Std.RD, null, m_PdfFlags, c_flgTopLeftRD);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool SetRectDifferences(Offsets? value)
        {
            if (GetRectDifferences() == value)
                return false;
            m_PdfObject.SetNullableOffsetsRotated(PdfName.Std.RD, value, null, ref m_PdfFlags, c_flgTopLeftRD);
            return true;
        }
        #endregion RD
        #region RDContainer

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Offsets? GetRectDifferencesRaw()
        {
            return m_PdfObject.GetNullableOffsetsReversed(PdfName.Std.RD, null, m_PdfFlags, c_flgTopLeftRD);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool SetRectDifferencesRaw(Offsets? value)
        {
            if (GetRectDifferencesRaw() == value)
                return false;
            m_PdfObject.SetNullableOffsetsReversed(PdfName.Std.RD, value, null, ref m_PdfFlags, c_flgTopLeftRD);
            return true;
        }

        #endregion RDContainer
        #region DA

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string? GetDefaultAppearanceString()
        {
            return m_PdfObject.GetString(PdfName.Std.DA, null);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool SetDefaultAppearanceString(string? value)
        {
            if (GetDefaultAppearanceString() == value)
                return false;
            m_PdfObject.SetStringNotEmpty(PdfName.Std.DA, value);
            return true;
        }

        #endregion

        #region AP

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool TryGetAppearanceDict(out IPdfDict? AP)
        {
            return m_PdfObject.TryGet(PdfName.Std.AP, out AP, addWarning: true);
        }

        /// <summary>
        /// A direct AP dictionary is removed from the annotation, while any other kind is emptied
        /// in place.
        /// </summary>
        internal void ClearAppearanceDict()
        {
            if (TryGetAppearanceDict(out IPdfDict? AP))
            {
                if (AP is PdfDict)
                    m_PdfObject.Remove(PdfName.Std.AP);
                else
                    AP!.Clear();
            }
        }

        /// <summary>
        /// Removes one AP entry. Streams, fetchable references, references to streams, unresolvable
        /// references and other values are removed from AP. A state dictionary is only emptied,
        /// whether it is direct or referenced. Afterwards a direct AP that has become empty is
        /// removed too.
        /// </summary>
        internal void RemoveAppearanceStream(PdfName name)
        {
            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return;

            if (!AP!.TryGetValue(name, out var o))
                return;

            if (o is FormXObject)
            {
                AP.Remove(name);
            }
            else if (o is IPdfRef r)
            {
                if (r.TryFetchObject(out _))
                    AP.Remove(name);
                else if (r.TryResolve(out IPdfDict rd, addWarning: false))
                {
                    if (rd is PdfStreamObjectBase)
                        AP.Remove(name);
                    else
                        rd.Clear();
                }
                else
                {
                    AP.Remove(name);
                }
            }
            else if (o is IPdfDict d)
            {
                d.Clear();
            }
            else
            {
                AP.Remove(name);
            }

            if (AP.Count() <= 0 && AP is PdfDict)
                m_PdfObject.Remove(PdfName.Std.AP);
        }

        /// <summary>
        /// Removes a single stream when subkey is null or empty, or else one state from a state
        /// dictionary, and returns whether anything was removed. A non-empty subkey on an entry
        /// that holds a single stream changes nothing.
        /// </summary>
        internal bool RemoveAppearanceEntry(PdfName name, PdfName? subkey)
        {
            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return false;

            if (!AP!.TryGetValue(name, out var o))
                return false;

            var rem = false;
            if (subkey == null)
                subkey = PdfName.Std.EmptyName;

            if (o is FormXObject)
            {
                if (subkey.IsNullOrEmpty())
                    rem = AP.Remove(name);
            }
            else if (o is IPdfRef r)
            {
                if (r.TryFetchObject(out _))
                {
                    if (subkey.IsNullOrEmpty())
                        rem = AP.Remove(name);
                }
                else if (r.TryResolve(out IPdfDict rd, addWarning: true))
                {
                    if (rd is PdfStreamObjectBase)
                    {
                        if (subkey.IsNullOrEmpty())
                            rem = AP.Remove(name);
                    }
                    else
                    {
                        // A state model for controlled appearance subdictionary
                        if (rd.Remove(subkey))
                        {
                            // If only the empty-name state is left, the dictionary collapses to
                            // that stream. Example: N with states On and the empty name loses On,
                            // so N becomes the empty-name stream itself.
                            if (rd.Count() == 1 && rd.Dict.Keys.First() == PdfName.Std.EmptyName)
                            {
                                AP.Set(name, rd.Dict.Values.First());
                            }
                            rem = true;
                        }
                    }
                }
            }
            else if (o is IPdfDict d)
            {
                if (d.Remove(subkey))
                {
                    if (d.Count() == 1 && d.Dict.Keys.First() == PdfName.Std.EmptyName)
                    {
                        AP.Set(name, d.Dict.Values.First());
                    }
                    rem = true;
                }
            }
            if (rem && AP.Count() <= 0 && AP is PdfDict)
                m_PdfObject.Remove(PdfName.Std.AP);
            return rem;
        }

        /// <summary>
        /// Returns the stream for an AP entry and state. A single stream is returned only for a
        /// null or empty subkey, and a referenced stream is wrapped and stored back silently. A
        /// state dictionary is looked up by subkey, with null meaning the empty-name state. In
        /// every other case the result is null.
        /// </summary>
        internal FormXObject? GetAppearanceStream(PdfName name, PdfName? subkey)
        {
            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return null;

            if (!AP!.TryGetValue(name, out var o))
                return null;

            if (subkey == null)
                subkey = PdfName.Std.EmptyName;

            if (o is FormXObject form0)
            {
                if (!subkey.IsNullOrEmpty())
                    return null;
                return form0;
            }
            else if (o is IPdfRef r)
            {
                if (r.TryFetchObject(out var rr))
                {
                    if (subkey.IsNullOrEmpty())
                    {
                        if (rr is FormXObject form1)
                        {
                            AP.SetSilent(name, form1);
                            return form1;
                        }
                    }
                }
                else if (r.TryResolve(out IPdfDict resolved, addWarning: true))
                {
                    if (resolved is PdfStreamObjectBase)
                    {
                        if (subkey.IsNullOrEmpty())
                        {
                            var form1 = PdfResolveHelpers.ResolveWrapperInline<FormXObject, PdfStreamObjectBase>(r.Ref.Doc, r, FormXObject.Wrap);
                            if (form1 != null)
                            {
                                AP.SetSilent(name, form1);
                                return form1;
                            }
                        }
                    }
                    else
                        return PdfResolveHelpers.GetDictWrapperInline<FormXObject, PdfStreamObjectBase>(resolved, subkey, Doc!, FormXObject.Wrap);
                }
            }
            else if (o is IPdfDict d)
            {
                return PdfResolveHelpers.GetDictWrapperInline<FormXObject, PdfStreamObjectBase>(d, subkey, Doc!, FormXObject.Wrap);
            }
            return null;
        }

        /// <summary>
        /// Stores appearance under an AP entry, or removes the entry when appearance is null,
        /// creating AP if needed. An entry holding a single stream is replaced, wrapped in a new
        /// state dictionary when subkey is set. A state dictionary gets the state added or
        /// replaced. The result is false only when the same stream is already stored with an empty
        /// subkey.
        /// </summary>
        internal bool SetAppearanceStream(PdfName name, PdfName? subkey, FormXObject? appearance)
        {
            if (appearance == null)
                return RemoveAppearanceEntry(name, subkey);

            if (!TryGetAppearanceDict(out IPdfDict? AP))
            {
                AP = new PdfDict();
                m_PdfObject.Set(PdfName.Std.AP, AP);
            }

            if (subkey == null)
                subkey = PdfName.Std.EmptyName;

            if (!AP!.TryGetValue(name, out var o))
            {
                if (subkey.IsNullOrEmpty())
                    AP.Set(name, appearance);
                else
                    AP.Set(name, new PdfDict(subkey, appearance));
                return true;
            }
            else if (o is FormXObject form)
            {
                if (subkey.IsNullOrEmpty())
                {
                    if (form == appearance)
                        return false;
                    AP.Set(name, appearance);
                }
                else
                    AP.Set(name, new PdfDict(subkey, appearance));
                return true;
            }
            else if (o is IPdfRef r)
            {
                if (r.TryFetchObject(out var rr))
                {
                    if (subkey.IsNullOrEmpty())
                    {
                        if (rr == appearance)
                            return false;
                        AP.Set(name, appearance);
                    }
                    else
                        AP.Set(name, new PdfDict(subkey, appearance));
                }
                else if (r.TryResolve(out IPdfDict resolved, addWarning: true))
                {
                    if (resolved is PdfStreamObjectBase)
                    {
                        if (subkey.IsNullOrEmpty())
                            AP.Set(name, appearance);
                        else
                            AP.Set(name, new PdfDict(subkey, appearance));
                    }
                    else
                    {
                        resolved.Set(subkey, appearance);
                    }
                }
            }
            else if (o is IPdfDict d)
            {
                d.Set(subkey, appearance);
            }
            else
            {
                if (subkey.IsNullOrEmpty())
                    AP.Set(name, appearance);
                else
                    AP.Set(name, new PdfDict(subkey, appearance));
            }
            return true;
        }

        /// <summary>
        /// Renames a state inside a state dictionary and returns true on success. It returns false
        /// for identical names, a missing AP or entry, a single stream, or a missing subkey. If
        /// newSubkey already exists, its value is overwritten. Example: states Off and Yes renamed
        /// Yes to On give Off and On.
        /// </summary>
        internal bool RenameAppearanceState(PdfName name, PdfName subkey, PdfName newSubkey)
        {
            if (subkey == newSubkey)
                return false;

            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return false;

            if (!AP!.TryGetValue(name, out var o))
                return false;

            IPdfDict? d;
            if (o is IPdfRef r)
            {
                if (r.TryFetchObject(out _))
                {
                    return false;
                }
                else if (r.TryResolve(out d, addWarning: true))
                {
                    if (d is PdfStreamObjectBase)
                        return false;
                }
                else
                    return false;
            }
            else if (o is IPdfDict dict)
            {
                d = dict;
            }
            else
                return false;

            // The value is taken before Remove, so it can be stored again under the new name.
            if (d!.TryGetValue(subkey, out var f) && d.Remove(subkey))
            {
                d.Set(newSubkey, f);
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal FormXObject? GetNormalAppearance()
        {
            // Uses the empty subkey, so a state dictionary yields only its empty-name state.
            return GetAppearanceStream(PdfName.Std.N, null);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool SetNormalAppearance(FormXObject form)
        {
            return SetAppearanceStream(PdfName.Std.N, null, form);
        }

        /// <summary>
        /// For a single stream it returns a one-element array holding the empty name, and for a
        /// state dictionary its keys. It returns an empty array when the entry is missing or cannot
        /// be resolved.
        /// </summary>
        internal PdfName[] GetAppearanceStateNames(IPdfDict container, PdfName name)
        {
            if (!container.TryGetValue(name, out var nv))
                return PdfName.s_EmptyPdfNameArray;

            if (nv is FormXObject)
                return emptyNames;

            if (nv is IPdfRef r)
            {
                if (r.TryFetchObject(out var rr))
                {
                    if (rr is FormXObject)
                        return emptyNames;
                }
                else if (r.TryResolve(out IPdfDict rd, addWarning: true))
                {
                    if (rd is PdfStreamObjectBase)
                        return emptyNames;
                    // a state model
                    return rd.Dict.Keys.ToArray();
                }
            }
            else if (nv is IPdfDict nd)
            {
                // a state model
                return nd.Dict.Keys.ToArray();
            }

            return PdfName.s_EmptyPdfNameArray;
        }

        internal PdfName[] GetAppearanceNames(PdfName name)
        {
            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return PdfName.s_EmptyPdfNameArray;

            return GetAppearanceStateNames(AP!, name);
        }

        /// <summary>
        /// Returns the first state name other than Off, in key order, or null. Example: keys Off
        /// and Yes give Yes; Off alone gives null; a single stream gives the empty name.
        /// </summary>
        internal PdfName? GetActiveAppearanceState(IPdfDict container, PdfName name)
        {
            PdfName[] states = GetAppearanceStateNames(container, name);

            foreach (var st in states)
                if (st != PdfName.Std.Off)
                    return st;

            return null;
        }

        internal PdfName? GetCurrentAppearanceState(PdfName name)
        {
            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return null;

            return GetActiveAppearanceState(AP!, name);
        }
        #endregion

        #endregion

        #region internal virtual methods

        /// <summary>
        /// Marks the dictionary changed and asks the next UpdateAppearance to clear the appearance;
        /// overrides may add more.
        /// </summary>
        internal virtual void InvalidateAppearance()
        {
            m_PdfObject.Changed = true;
            AutoBuildAppearance = true;
        }

        /// <summary>
        /// Marks the dictionary changed but keeps the current appearance, since UpdateAppearance
        /// skips the clear when AutoBuildAppearance is false.
        /// </summary>
        internal virtual void DisableAutoAppearance()
        {
            m_PdfObject.Changed = true;
            AutoBuildAppearance = false;
        }

        /// <summary>
        /// Default clear used by UpdateAppearance; it removes the whole AP dictionary.
        /// </summary>
        internal virtual void ClearAppearance()
        {
            ClearAppearanceDict();
        }

        /// <summary>
        /// Visits the forms of N, then R, then D; it stops at the first false from the action and
        /// returns false, and it returns true when there is no AP.
        /// </summary>
        internal bool ForEachResource(Func<PdfName?, FormXObject, bool> action)
        {
            if (!TryGetAppearanceDict(out IPdfDict? AP))
                return true;
            if (!ForEachFormXObjectIn(AP!, PdfName.Std.N, action))
                return false;
            if (!ForEachFormXObjectIn(AP!, PdfName.Std.R, action))
                return false;
            if (!ForEachFormXObjectIn(AP!, PdfName.Std.D, action))
                return false;
            return true;
        }

        /// <summary>
        /// For each appearance form with resources, it calls action on those resources and then on
        /// their nested resources; forms without resources are skipped, and any false stops the
        /// walk.
        /// </summary>
        internal bool VisitResources(Func<PageResources, bool> action)
        {
            return ForEachResource((_, f) =>
            {
                var resources = f.Resources;
                if (resources == null)
                    return true;
                if (!action(resources))
                    return false;
                if (!resources.VisitResources(action))
                    return false;
                return true;
            });
        }

        /// <summary>
        /// Always returns true from the callback, so every appearance form's resources are
        /// collected.
        /// </summary>
        internal void CollectResources(HashSet<Font> fonts, HashSet<PageResources> resources)
        {
            ForEachResource((_, f) =>
            {
                f.Resources?.CollectResources(fonts, resources);
                return true;
            });
        }

        /// <summary>
        /// Scans only forms whose resources use the given font, and disposes each content stream
        /// after its glyphs are recorded.
        /// </summary>
        internal void CollectFontGlyphs(Font font, Dictionary<uint, FontGlyphInfo> glyphs)
        {
            ForEachResource((_, f) =>
            {
                var resources = f.Resources;
                if (resources != null && resources.UsesFont(font))
                {
                    using (var stream = f.GetStream())
                    {
                        GlyphUsageScanner.CollectGlyphUsage(f.Doc, stream, resources, font, glyphs);
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// The base returns the existing normal appearance (empty state) and builds nothing.
        /// </summary>
        internal virtual FormXObject? CreateAppearance()
        {
            return GetAppearanceStream(PdfName.Std.N, null);
        }

        /// <summary>
        /// Whether the annotation shows its rollover or down appearance instead of the normal one;
        /// a drawn page has no pointer over it, so the normal appearance is shown.
        /// </summary>
        internal virtual bool IsDisplayModeRolloverDown => false;

        /// <summary>
        /// Does nothing in the base class.
        /// </summary>
        internal virtual void OnDraw(Page page, GcGraphics g, Matrix3x2 userMatrix,
            Matrix3x2 normRotMatrix)
        {

        }

        /// <summary>
        /// OC may be a single group or a membership: a matching group clears OC, and a membership
        /// has the group removed from its list.
        /// </summary>
        internal void RemoveFromLayer(OptionalContentGroup layer)
        {
            var layerID = Layer;
            if (layerID is OptionalContentGroup optionalContentGroup)
            {
                if (optionalContentGroup == layer)
                    Layer = null;
            }
            else if (layerID is OptionalContentMembership optionalContentMembership)
            {
                optionalContentMembership.RemoveGroup(layer);
            }
        }

        /// <summary>
        /// Makes a form whose box is at the origin with the size of Rect. Example: Rect (100, 200,
        /// 50, 20) gives box (0, 0, 50, 20). It throws when there is no page. Resources are fresh
        /// for an incremental update or for an annotation on several pages; otherwise the form
        /// shares the page's resources.
        /// </summary>
        internal FormXObject CreateFormXObjectForRect()
        {
            if (Page == null)
                throw new InvalidOperationException();

            var rect = this.Rect;
            rect = new RectangleF(PointF.Empty, rect.Size);

            EldeRaDocument apDoc = Doc!;
            if (apDoc.IsIncrementalUpdate)
                return new FormXObject(apDoc, rect, PageResources.Create());
            if (this.Pages.Count > 1)
                return new FormXObject(apDoc, rect, PageResources.Create());
            return new FormXObject(apDoc, rect, Page.Resources);
        }

        #endregion

        #region StructParent

        internal int? StructParentValue
        {
            // StructParent as an integer; null when missing.
            get => m_PdfObject.GetInt(PdfName.Std.StructParent, null);
            set
            {
                var sp = this.StructParentValue;
                if (sp == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.StructParent, value, null);
            }
        }

        /// <summary>
        /// Reads and writes AS as a name object; unlike AppearanceState, it does not disable
        /// automatic appearance.
        /// </summary>
        internal IPdfName? AppearanceStateName
        {
            get => m_PdfObject.Get<IPdfName>(PdfName.Std.AS, addWarning: true);
            set => m_PdfObject.Set(PdfName.Std.AS, value);
        }

        #endregion StructParent

        #region common virtual methods of annotation

        /// <summary>
        /// Like CreateFormXObjectForRect, but always with fresh resources; it throws when there is
        /// no page.
        /// </summary>
        public FormXObject CreateAppearanceContentStream()
        {
            if (Page == null)
                throw new InvalidOperationException();
            return new FormXObject(Doc!, new RectangleF(PointF.Empty, Rect.Size), PageResources.Create());
        }

        public void ResetAppearance()
        {
            InvalidateAppearance();
        }

        /// <summary>
        /// Clears AP and disables automatic appearance, so the next UpdateAppearance does not clear
        /// or rebuild it.
        /// </summary>
        public void RemoveAppearance()
        {
            ClearAppearanceDict();
            DisableAutoAppearance();
        }

        public void DisableAppearanceGeneration()
        {
            DisableAutoAppearance();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public float Rotate
        {
            // Rotate, read as 0 when missing; setting it does not request a new appearance.
            get => m_PdfObject.GetFloat(PdfName.Std.Rotate, 0);
            set
            {
                if (Rotate == value)
                    return;
                m_PdfObject.SetFloat(PdfName.Std.Rotate, value, 0);
            }
        }

        public OptionalContentIdentifier? Layer
        {
            // OC wrapped as a group or membership through CreateTyped; Doc is null when there is
            // no page.
            get => PdfResolveHelpers.GetDictWrapperInline<OptionalContentIdentifier, IPdfDict>(m_PdfObject, PdfName.Std.OC, Doc!, OptionalContentIdentifier.CreateTyped);
            set
            {
                if (Layer == value)
                    return;
                m_PdfObject.Set(PdfName.Std.OC, value);
            }
        }

        public PdfDateTime? ModifiedDate
        {
            get => m_PdfObject.GetPdfDateTime(PdfName.Std.M, default(PdfDateTime?));
            set
            {
                if (ModifiedDate == value)
                    return;
                m_PdfObject.SetPdfDateTime(PdfName.Std.M, value, default(PdfDateTime?));
            }
        }

        public object? UserData
        {
            get => userData;
            set => userData = value;
        }

        public string? Contents
        {
            get => m_PdfObject.GetString(PdfName.Std.Contents, null);
            set
            {
                if (Contents == value)
                    return;
                m_PdfObject.SetStringNotEmpty(PdfName.Std.Contents, value);
            }
        }

        /// <summary>
        /// Goes through the rotated Rect helpers with the current page; the setter discards
        /// SetRect's result and does not itself call InvalidateAppearance.
        /// </summary>
        public RectangleF Rect
        {
            get => GetRect();
            set => SetRect(value);
        }

        public RectangleF PdfRect
        {
            // The same Rect entry read and written through the Reversed helpers instead of the
            // rotated ones.
            get => m_PdfObject.GetRectReversed(PdfName.Std.Rect, RectangleF.Empty, m_PdfFlags, c_flgTopLeftRect, Page);
            set
            {
                if (PdfRect == value)
                    return;
                m_PdfObject.SetRectReversed(PdfName.Std.Rect, value, ref m_PdfFlags, c_flgTopLeftRect);
            }
        }

        public AnnotationFlags Flags
        {
            // F as an integer bit set, 0 when missing.
            get => (AnnotationFlags)m_PdfObject.GetInt(PdfName.Std.F, 0);
            set
            {
                if (Flags == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.F, (int)value, 0);
            }
        }

        /// <summary>
        /// A new AssociatedFiles object is built from AF on each read.
        /// </summary>
        public AssociatedFiles AssociatedFiles => AssociatedFiles.FromDict(Doc!, m_PdfObject, PdfName.Std.AF, true);

        public EldeRaDocument? Doc
        {
            // Taken from the first page; null while the annotation has no page.
            get
            {
                if (pageList.Count > 0)
                    return pageList[0].Doc;
                return null;
            }
        }

        public IList<Page> Pages => pageList;

        public Page? Page
        {
            get
            {
                if (pageList.Count > 0)
                    return pageList[0];
                return null;
            }
            // Null removes all pages; a page already in the list is moved to the front; any other
            // page replaces the whole list. Example: pages [A, B] with B assigned give [B, A];
            // with C assigned they give [C].
            set
            {
                if (value == null)
                    pageList.Clear();
                else if (pageList.Contains(value))
                    pageList.MoveToFront(value);
                else
                {
                    pageList.Clear();
                    pageList.Add(value);
                }
                // Marked changed in all three cases, even when nothing moved.
                m_PdfObject.Changed = true;
            }
        }

        public string? Name
        {
            get => m_PdfObject.GetString(PdfName.Std.NM, null);
            set
            {
                if (Name == value)
                    return;
                m_PdfObject.SetStringNotEmpty(PdfName.Std.NM, value);
            }
        }

        public AppearanceStreams AppearanceStreams
        {
            get
            {
                // Created on first access and then reused.
                appearanceStreams ??= new AppearanceStreams(this);
                return appearanceStreams;
            }
        }

        public string? AppearanceState
        {
            get => m_PdfObject.GetName(PdfName.Std.AS, null);
            set
            {
                // After a change, automatic appearance is disabled, so UpdateAppearance does not
                // clear the appearance for the chosen state.
                if (AppearanceState == value)
                    return;
                m_PdfObject.SetNameNotEmpty(PdfName.Std.AS, value);
                DisableAutoAppearance();
            }
        }

        public bool Locked
        {
            // Read-modify-write through Flags; the Flags setter writes only when the resulting
            // bits differ.
            get => (Flags & AnnotationFlags.Locked) != 0;
            set
            {
                if (value)
                    Flags |= AnnotationFlags.Locked;
                else
                    Flags &= ~AnnotationFlags.Locked;
            }
        }

        public bool LockedContents
        {
            get => (Flags & AnnotationFlags.LockedContents) != 0;
            set
            {
                if (value)
                    Flags |= AnnotationFlags.LockedContents;
                else
                    Flags &= ~AnnotationFlags.LockedContents;
            }
        }

        object? IOwnedObject.Owner
        {
            get => owner;
            set => owner = (AnnotationCollection?)value;
        }

        int? IContentItem.StructParent
        {
            get => StructParentValue;
            set => StructParentValue = value;
        }

        /// <summary>
        /// This annotation has no StructParents value: reads give null and writes are ignored.
        /// </summary>
        int? IContentItem.StructParents
        {
            get => null;
            set { }
        }

        #endregion common virtual methods of annotation
    }
}
