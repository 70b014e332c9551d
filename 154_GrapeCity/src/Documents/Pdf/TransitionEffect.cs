/*
 * Wraps a PDF page-transition dictionary and exposes each of its entries as a typed property.
 * Every getter reads its key through a helper that falls back to a per-property default constant.
 * Every setter compares against the current value first and writes only when the value changes.
 * Enum properties go through static EnumNameMap tables that pair each enum member with the PDF
 * name or number stored in the dictionary. TriggerEvents gives keyed access to actions held in the
 * AA sub-dictionary of another wrapper, and creates that sub-dictionary on first write.
 */
using System;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using D = GrapeCity.Documents.Pdf.Spec.PdfNumber.Std;
using SN = GrapeCity.Documents.Pdf.Spec.PdfName.Std;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Defines the appearance of a page during presentation mode.
    /// </summary>
    public class TransitionEffect : PdfDictWrapper
    {
        /// <summary>
        /// Wraps an existing dictionary, so property reads reflect whatever entries it already
        /// holds.
        /// </summary>
        internal TransitionEffect(IPdfDict pdfDict)
            : base(pdfDict)
        {
        }

        /// <summary>
        /// Starts from an empty dictionary, so every property reports its default constant until it
        /// is assigned.
        /// </summary>
        public TransitionEffect()
            : this(new PdfDict())
        {
        }

        internal static TransitionEffect Create(EldeRaDocument doc, IPdfDict dict)
        {
            return new TransitionEffect(dict);
        }

        /// <summary>
        /// The merge copy is built with a null dictionary rather than sharing this instance's one.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new TransitionEffect(null);
        }


        private const TransitionStyle Style_Def = TransitionStyle.Replace;

        /// <summary>
        /// Unlike the other maps in this class, this one is given only Unknown and no explicit
        /// pairs, and its fallback differs from Style_Def.
        /// </summary>
        private static readonly EnumNameMap<TransitionStyle> TransitionStyle_Cache =
            new EnumNameMap<TransitionStyle>(TransitionStyle.Unknown);

        /// <summary>
        /// The style of the transition.
        /// </summary>
        public TransitionStyle Style
        {
            get => this.GetStruct(SN.S, TransitionStyle_Cache, Style_Def);
            set
            {
                // Returning early on an equal value means assigning the current value leaves the
                // dictionary untouched.
                if (Style == value)
                    return;
                // The default is passed along with the value so the helper can compare the two, as
                // its name suggests.
                this.SetStructOrRemove(SN.S, value, TransitionStyle_Cache, Style_Def);
            }
        }

        private const float Duration_Def = 1.0f;


        /// <summary>
        /// The duration of the transition effect, in seconds.
        /// </summary>
        public float Duration
        {
            get => this.GetFloat(SN.D, Duration_Def);
            set
            {
                // This is an exact float comparison, so 1.0f equals the default but 1.0000001f
                // does not and is written.
                if (Duration == value)
                    return;
                this.SetFloat(SN.D, value, Duration_Def);
            }
        }

        private const TransitionDimension Dimension_Def = TransitionDimension.Horizontal;

        /// <summary>
        /// Horizontal is stored as the name H and Vertical as V, and Horizontal is also the
        /// fallback given to the map.
        /// </summary>
        private static readonly EnumNameMap<TransitionDimension> TransitionDimension_Cache
            = new EnumNameMap<TransitionDimension>(Dimension_Def, new[]
            {
                new Tuple<TransitionDimension, IPdfObject>(TransitionDimension.Horizontal, SN.H),
                new Tuple<TransitionDimension, IPdfObject>(TransitionDimension.Vertical, SN.V)
            });

        /// <summary>
        /// (Split and Blind transitions) The dimension in which the specified transition effect occurs.
        /// </summary>
        public TransitionDimension Dimension
        {
            get => this.GetStruct(SN.Dm, TransitionDimension_Cache, Dimension_Def);
            set
            {
                if (Dimension == value)
                    return;
                this.SetStructOrRemove(SN.Dm, value, TransitionDimension_Cache, Dimension_Def);
            }
        }

        private const TransitionMotionDirection MotionDirection_Def = TransitionMotionDirection.Inward;

        private static readonly EnumNameMap<TransitionMotionDirection> TransitionMotionDirection_Cache
            = new EnumNameMap<TransitionMotionDirection>(MotionDirection_Def, new[]
            {
                new Tuple<TransitionMotionDirection, IPdfObject>(TransitionMotionDirection.Inward, SN.I),
                new Tuple<TransitionMotionDirection, IPdfObject>(TransitionMotionDirection.Outward, SN.O)
            });

        /// <summary>
        /// (Split and Box transitions) The direction of motion for the specified transition effect.
        /// </summary>
        public TransitionMotionDirection MotionDirection
        {
            get => this.GetStruct(SN.M, TransitionMotionDirection_Cache, MotionDirection_Def);
            set
            {
                if (MotionDirection == value)
                    return;
                this.SetStructOrRemove(SN.M, value, TransitionMotionDirection_Cache, MotionDirection_Def);
            }
        }

        private const TransitionDirection Direction_Def = TransitionDirection.LeftToRight;

        /// <summary>
        /// Directions are stored as numeric angles, so a Di entry of 90 reads back as BottomToTop
        /// and 315 as TopLeftToBottomRight. The one non-numeric value is the name None. Unknown is
        /// the map's fallback, while the getter's default when Di is absent is LeftToRight.
        /// </summary>
        private static readonly EnumNameMap<TransitionDirection> TransitionDirection_Cache
            = new EnumNameMap<TransitionDirection>(TransitionDirection.Unknown, new[]
            {
                new Tuple<TransitionDirection, IPdfObject>(TransitionDirection.LeftToRight, D.V0),
                new Tuple<TransitionDirection, IPdfObject>(TransitionDirection.BottomToTop, D.V90),
                new Tuple<TransitionDirection, IPdfObject>(TransitionDirection.RightToLeft, D.V180),
                new Tuple<TransitionDirection, IPdfObject>(TransitionDirection.TopToBottom, D.V270),
                new Tuple<TransitionDirection, IPdfObject>(TransitionDirection.TopLeftToBottomRight, D.V315),
                new Tuple<TransitionDirection, IPdfObject>(TransitionDirection.None, SN.None)
            });

        /// <summary>
        /// The direction in which the specified transition effect shall move.
        /// </summary>
        public TransitionDirection Direction
        {
            get => this.GetStruct(SN.Di, TransitionDirection_Cache, Direction_Def);
            set
            {
                if (Direction == value)
                    return;
                this.SetStructOrRemove(SN.Di, value, TransitionDirection_Cache, Direction_Def);
            }
        }

        private const float Scale_Def = 1.0f;

        /// <summary>
        /// (<see cref="TransitionStyle.Fly"/> transition) The starting or ending scale at which
        /// the changes shall be drawn.
        /// </summary>
        public float Scale
        {
            // The scale is kept under the SS key and reads as 1.0 when that key is absent.
            get => this.GetFloat(SN.SS, Scale_Def);
            set
            {
                if (Scale == value)
                    return;
                this.SetFloat(SN.SS, value, Scale_Def);
            }
        }

        private const bool FlyRectangularAndOpaque_Def = false;

        /// <summary>
        /// (<see cref="TransitionStyle.Fly"/> transition) If true, the area that shall be
        /// flown in is rectangular and opaque.
        /// </summary>
        public bool FlyRectangularAndOpaque
        {
            // The flag is kept under the B key and reads as false when that key is absent.
            get => this.GetBool(SN.B, FlyRectangularAndOpaque_Def);
            set
            {
                if (FlyRectangularAndOpaque == value)
                    return;
                this.SetBool(SN.B, value, FlyRectangularAndOpaque_Def);
            }
        }
    }

    /// <summary>
    /// Gives subclasses keyed access to the actions stored in the AA dictionary of the wrapped
    /// object.
    /// </summary>
    public abstract class TriggerEvents
    {
        internal PdfDictWrapper Wrapper;

        /// <summary>
        /// Holds a reference to the owner wrapper rather than a copy, so writes made through the
        /// indexer land in that object's dictionary.
        /// </summary>
        internal TriggerEvents(PdfDictWrapper objWithAA)
        {
            Wrapper = objWithAA;
        }

        protected ActionBase this[PdfName key]
        {
            get
            {
                // When there is no AA entry the getter returns null and creates nothing, so
                // reading never alters the document.
                if (((IPdfDict)Wrapper).TryGet(SN.AA, out IPdfDict aa, true))
                    return PdfResolveHelpers.GetDictWrapperInline<ActionBase, IPdfDict>(aa, key, null, ActionBase.FromDictionary);
                return null;
            }
            set
            {
                // The AA dictionary is created lazily on the first write and attached to the owner
                // before the action is stored in it.
                if (!((IPdfDict)Wrapper).TryGet(SN.AA, out IPdfDict aa, true))
                {
                    aa = new PdfDict();
                    ((IPdfDict)Wrapper).Set(SN.AA, aa);
                }

                // The action is stored directly under the given key, and an existing entry for
                // that key is replaced.
                aa.Set(key, value);
            }
        }
    }
}
