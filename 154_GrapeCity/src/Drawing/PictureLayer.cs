/*
 * Models picture layers for spreadsheet drawings: the embedded image, plus an ordered list of
 * picture effects read from and written to the a14 imgLayer and imgEffect XML of an Open XML
 * package. Media holds an image's content type and an in-memory copy of its bytes. Import shares
 * one Media per relationship target through the ImportContext, and export writes each shared image
 * once through the ExportContext media cache, keyed by SharedID. PictureLayer imports the embed
 * attribute and its nested effects, converts them for rendering, and writes them back. The
 * PictureEffect classes map element names to effect types and keep at most a transparency and one
 * integer parameter, writing an attribute only when its value differs from the default.
 */
using System;

namespace GrapeCity.Drawing
{
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml;

    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Drawing.PictureEffects;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
    using GrapeCity.Spreadsheet.Imaging;
    using GrapeCity.Core;

    #region Media

    using GrapeCity.IO.Packaging;

    /// <summary>
    /// Value type, so every assignment copies ContentType, SharedID and the Data reference: both
    /// copies then point at the same Stream object. SharedID 0 means no export ID has been assigned
    /// yet; a nonzero ID is the key into ExportContext.MediaCache.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct Media
    {
        #region Fields

        // ----------

        public int SharedID;

        /// <summary>
        /// The content-type (MIME type).
        /// </summary>
        public string ContentType;

        /// <summary>
        /// The media data.
        /// </summary>
        public Stream Data;

        // ----------

        #endregion

        #region Methods

        #region Equatable

        /// <summary>
        /// Determines whether the content type and data equal those of the other media.
        /// </summary>
        public bool Equals(Media other)
        {
            // SharedID takes no part in the comparison. Two media are equal when their content
            // types match ignoring case and Utils.Compare reports their data as equal (returns 0).
            return string.Equals(this.ContentType, other.ContentType, StringComparison.OrdinalIgnoreCase) && GrapeCity.Spreadsheet.Utils.Compare(this.Data, other.Data) == 0;
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// Resolves the relationship id to its target part and loads it, but only the first time a
        /// target URI is met; later references to the same URI receive the media already recorded
        /// in the context. An unknown rId leaves this value untouched.
        /// </summary>
        internal void Import(PackagePart packagePart, ImportContext context, string rId)
        {
            var rel = packagePart.GetRelationship(rId);
            if (rel != null)
            {
                // The target is kept as written (relative or absolute), so it matches the form
                // used when the media was recorded in the context.
                var uri = new Uri(rel.TargetUri, UriKind.RelativeOrAbsolute);
                // Being an out parameter, TryGetMedia overwrites this struct even when it fails.
                // On success the stored media, including its Data stream, replaces the current
                // value.
                if (!context.TryGetMedia(uri, out this))
                {
                    // If the target part cannot be resolved, Data stays as TryGetMedia left it,
                    // and that value is still recorded for the URI below.
                    var part = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, rel);
                    if (part != null)
                        this.Import(part);

                    // Records the URI only after loading, so later imports of the same target skip
                    // reading the part again.
                    context.Push(uri, this);
                }
            }
        }

        /// <summary>
        /// Reads the whole part into a MemoryStream sized to the part's length and rewinds it. The
        /// package stream can then be closed while Data stays readable after the package is
        /// disposed.
        /// </summary>
        internal void Import(PackagePart picturePackagePart)
        {
            var stream = picturePackagePart.GetStream();
            this.Data = new MemoryStream((int)stream.Length); // copy to memory stream
            stream.CopyTo(this.Data);
            this.Data.Seek(0L, SeekOrigin.Begin);
            stream.Close();

            this.ContentType = picturePackagePart.ContentType;
        }

        /// <summary>
        /// Writes the media through the context unless its SharedID is already cached. Returns
        /// false with the cached file name when nothing new was written, and true after exporting.
        /// A media without an ID gets one from the context before it is cached, so later exports of
        /// the same value hit the cache.
        /// </summary>
        internal bool Export(ExportContext context, IMediaContainer container, string fileNamePrefix, out string fileName)
        {
            // A nonzero SharedID that is missing from the cache falls through and is exported
            // under that same ID.
            if (this.SharedID != 0 && context.MediaCache.TryGetValue(this.SharedID, out var t))
            {
                fileName = t.Item1;
                return false;
            }

            fileName = context.ExportMedia(ref this, false, fileNamePrefix);

            if (this.SharedID == 0)
                this.SharedID = context.RequestSharedMediaID();

            context.MediaCache.Add(this.SharedID, new Tuple<string, IMediaContainer>(fileName, container));
            return true;
        }

        /// <summary>
        /// Exports the image if needed, then adds an internal image relationship from packagePart
        /// to ../media/fileName and returns the relationship id built from rId, e.g. 3 gives
        /// "rId3". Unlike the other overload, a media whose SharedID is 0 is exported every time
        /// and never cached, because no ID is requested here.
        /// </summary>
        internal string Export(PackagePart packagePart, ExportContext context, IMediaContainer container, int rId, string fileNamePrefix, out string fileName)
        {
            if (this.SharedID != 0 && context.MediaCache.TryGetValue(this.SharedID, out var t))
            {
                fileName = t.Item1;
            }
            else
            {
                // The second argument is true only when the part lives under /clipboard/, so
                // clipboard parts are exported differently by the context.
                fileName = context.ExportMedia(ref this, packagePart.Uri.ToString().StartsWith("/clipboard/"), fileNamePrefix);
                if (this.SharedID != 0)
                    context.MediaCache.Add(this.SharedID, new Tuple<string, IMediaContainer>(fileName, container));
            }

            var id = "rId" + rId.ToString(SpreadsheetHelper.InvariantCultureInfo);
            packagePart.CreateRelationship("../media/" + fileName, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", id);

            return id;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Stores an image stream as Data, rewound to 0. Icon data is replaced by its largest
        /// image, and ContentType is set from that image's format. ContentType is assigned only on
        /// that path; every other path keeps its current value. Data is read from the stream's
        /// current position onward.
        /// </summary>
        internal void SetData(Stream data)
        {
            MemoryStream memory;
            // IconFormat.Load reads from the stream, so the start position is saved and each
            // branch below seeks back to it before copying.
            var position = data.Position;    // バックアップ
            var imageIconFormat = IconFormat.Load(data); // ImageFormat.Icon とすると、サイズが最大のものを取得できないため、一旦自らパースする。
            // A non-null result is taken as icon data.
            if (imageIconFormat != null)
            {
                var icon = imageIconFormat.GetLargestIcon(out ImageFormat imageFormat);
                if (icon != null)
                {
                    this.ContentType = ImagingHelper.GetContentType(imageFormat);
                    memory = icon;
                }
                else
                {
                    // Copies only the bytes from the saved position to the end: a stream of length
                    // 1000 read from position 200 gives a capacity of 800.
                    var capacity = (int)(data.Length - position); // 無駄な領域を確保しない。
                    memory = new MemoryStream(capacity);
                    data.Seek(position, SeekOrigin.Begin);
                    data.CopyTo(memory);
                }
            }
            else
            {
                data.Seek(position, SeekOrigin.Begin);
                if (data is MemoryStream ms)
                {
                    // A writable MemoryStream is stored as is, not copied, so the caller and this
                    // media share the object and later writes by either are seen by both.
                    if (ms.CanWrite)
                        memory = ms;
                    else
                    {
                        memory = new MemoryStream((int)ms.Length); // 書き込み可能なストリームとする。
                        ms.CopyTo(memory);
                    }
                }
                else
                {
                    memory = new MemoryStream((int)data.Length);
                    data.CopyTo(memory);
                }
            }

            // Rewinds so any later reader starts at the first byte, whichever branch produced the
            // stream.
            memory.Seek(0L, SeekOrigin.Begin);
            this.Data = memory;
        }

        #endregion

        #endregion
    }

    #endregion

    #region ColorChangeEffect

    /// <summary>
    /// DefaultInternal is the value IsDefault tests for: UseAlpha true, with both colors at their
    /// defaults.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct ColorChangeEffect
    {
        #region Fields

        // ----------

        internal static ColorChangeEffect DefaultInternal = new ColorChangeEffect() { UseAlpha = true };

        /// <summary>
        /// Gets or sets the color to change from.
        /// </summary>
        public SchemeColor ColorFrom;

        /// <summary>
        /// Gets or sets the color to change to.
        /// </summary>
        public SchemeColor ColorTo;

        /// <summary>
        /// Gets or sets automatically use alpha.
        /// </summary>
        /// <remarks>
        /// When false, the consuming application takes the Color From
        /// value and replaces the alpha value that comes from the blip
        /// with a constant value.<br />
        /// When true, the consuming application takes the Color From
        /// value but alters the new alpha value as well so that colors
        /// that differ in their alpha values still match.
        /// </remarks>
        public bool UseAlpha;

        // ----------

        #endregion

        #region Methods

        #region Implementation

        internal bool IsDefault() => this.UseAlpha && this.ColorFrom.IsDefault() && this.ColorTo.IsDefault();

        #endregion

        #endregion
    }

    #endregion

    #region PictureLayer

    /// <summary>
    /// A picture layer: an embedded image plus an ordered list of effects applied on top of it. It
    /// is itself a PictureEffect with type None and no parameters. It implements IMediaContainer so
    /// the export cache can clear its SharedID.
    /// </summary>
    internal sealed class PictureLayer : PictureEffect, IMediaContainer
    {
        #region Fields

        // ----------

        internal Media _media;
        /// <summary>
        /// Kept in ascending Priority order when filled through AddOrReplace; Import appends in
        /// document order instead. Members read _size and _innerArray directly.
        /// </summary>
        DynamicArray<PictureEffect> _effects;

        // ----------

        #endregion

        #region .ctor

        public PictureLayer()
        {
            // Starts empty, with capacity 0.
            this._effects = new DynamicArray<PictureEffect>(0);
        }

        /// <summary>
        /// Load is called on the brush before its _x.hyperlink media value is copied. The copy
        /// shares the brush's Data stream.
        /// </summary>
        public PictureLayer(ImageBrush imageBrush)
            : this()
        {
            imageBrush.Load();
            this._media = imageBrush._x.hyperlink;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The media struct is copied, so both layers refer to the same Data stream. The effect
        /// list is given its own DynamicArray through Clone.
        /// </summary>
        internal PictureLayer Clone()
        {
            var layer = new PictureLayer();
            layer._media = this._media;
            layer._effects = this._effects.Clone();

            return layer;
        }

        /// <summary>
        /// Builds a brush from the raw image bytes and content type, then has EffectHelper render
        /// the converted effect list at the given width and height for the workbook.
        /// </summary>
        internal ImageBrush GetAppliedEffectsBrush(Workbook workbook, int width, int height)
        {
            var brush = new ImageBrush(this._media.Data, this._media.ContentType);
            brush = EffectHelper.ApplyEffect(workbook, brush, width, height, this.ToPictureEffectList());
            return brush;
        }

        /// <summary>
        /// The layer's effects as the global family's list, which the WPF EffectHelper works on: each
        /// effect by its kind (PictureEffect.CreateEffect), with its visibility and its values copied
        /// by index (SetValue clamps them as the UI does).
        /// </summary>
        internal global::PictureEffectList ToPictureEffectList()
        {
            var list = new global::PictureEffectList();
            // Walks effects in stored order, i.e. priority order when the list was built with
            // AddOrReplace.
            for (int i = 0; i < this._effects._size; i++)
            {
                var effect = this._effects._innerArray[i];
                var copy = global::PictureEffect.CreateEffect(effect.Type);
                // Effect kinds the global family cannot create are dropped from the rendered
                // result; they stay in this layer.
                if (copy == null)
                    continue;
                copy.Enabled = effect.Visible;
                // Copies parameters by index, 0 to Length - 1. For a two-parameter effect such as
                // Cement, index 0 is transparency and index 1 is crack spacing.
                for (int index = 0; index < effect.Length; index++)
                    copy.SetValue(index, effect.GetParameterValue(index));
                list.Insert(list.Enabled, copy);
            }
            return list;
        }

        #region Editing

        public int Count => this._effects._size;

        /// <summary>
        /// Reads the backing array directly, so valid indexes are 0 to Count - 1.
        /// </summary>
        public PictureEffect this[int index] => this._effects._innerArray[index];

        internal void RemoveAt(int index) => this._effects.RemoveAt(index);

        internal void Insert(int index, PictureEffect effect) => this._effects.Insert(index, effect);

        internal void Clear() => this._effects.Clear();

        internal int IndexOf(PictureEffect pictureEffect) => this._effects.IndexOf(pictureEffect);

        /// <summary>
        /// 効果を追加します。<br />
        /// Adds a specified effect to list.
        /// </summary>
        /// <param name="effect">追加しようとしている効果。<br />The effect trying to add.</param>
        /// <remarks>
        /// An existing effect with the same priority is replaced.
        /// Otherwise the effect is inserted according to its priority.
        /// </remarks>
        internal void AddOrReplace(PictureEffect effect)
        {
            // Scans from the end toward the start and assumes the list is already in ascending
            // priority order. With priorities [1, 3, 5]: adding 3 skips 5, then replaces the
            // existing 3; adding 4 skips 5, finds 3 < 4 and inserts at index 2, giving [1, 3, 4,
            // 5]; adding 0 skips all three and falls through to the insert at 0.
            var priorityBound = this._effects._size - 1;
            var priority = effect.Priority;

            while (priorityBound >= 0)
            {
                var layerPriority = this._effects._innerArray[priorityBound].Priority;

                // skip effects with a higher priority
                if (layerPriority > priority)
                {
                    priorityBound--;
                    continue;
                }

                // find the same effect
                if (layerPriority == priority)
                {
                    this._effects._innerArray[priorityBound] = effect;
                }
                else
                {
                    // just insert
                    this._effects.Insert(priorityBound + 1, effect);
                }

                // Both outcomes end the search. At most one existing effect, the last one with an
                // equal priority, is replaced.
                return;
            }

            // insert top, same effect is not exist
            // base case: no effect => priorityBound == -1, insert(0, effect)
            this._effects.Insert(0, effect);
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// Reads an imgLayer element: the embed attribute names the image relationship, and each
        /// imgEffect child wraps effect elements. The reader is left at the layer's end element.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // Must be read before moving to an attribute, because the reader then sits on an
            // attribute node and no longer reports the element's emptiness.
            var isEmptyElement = reader.IsEmptyElement;

            // The embed value is a relationship id of packagePart, resolved by Media.Import.
            if (reader.MoveToAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                this._media.Import(packagePart, context, reader.Value);

            if (!isEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Skips whitespace, comments and other non-element nodes between children.
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    if (reader.LocalName == "imgEffect")
                    {
                        // An absent visible attribute means visible. When present, its value is
                        // read as an XML boolean.
                        var visible = !reader.MoveToAttribute("visible") || OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.NodeType != XmlNodeType.Element)
                                continue;

                            // Unknown element names map to None, for which Create returns null.
                            // Such elements are skipped along with their content below.
                            var pictureEffect = PictureEffect.Create(PictureEffect.ToPictureEffectType(reader.LocalName));
                            if (pictureEffect != null)
                            {
                                // Each effect inside one imgEffect wrapper takes that wrapper's
                                // visibility.
                                pictureEffect.Visible = visible;
                                pictureEffect.Import(reader, packagePart, context);
                                this._effects.Add(pictureEffect);
                            }
                            else if (!reader.IsEmptyElement)
                                OpenXmlHelper.IgnoreReadingElement(reader);
                        }
                    }
                    else if (!reader.IsEmptyElement)
                        OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
        }

        /// <summary>
        /// Writes the a14:imgLayer element. The null namespace arguments make XmlWriter look up the
        /// a14 and r prefixes among declarations already in scope. rId is advanced only when a
        /// relationship was actually created, so the caller's next id stays unique.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId)
        {
            writer.WriteStartElement("a14", "imgLayer", null);
            if (this._media.Data != null)
            {
                string fileName, id;
                id = this._media.Export(packagePart, context, this, rId, "image", out fileName);
                writer.WriteAttributeString("r", "embed", null, id);
                ++rId;
            }

            // Each effect gets its own imgEffect wrapper, which is the layout Import reads back.
            for (int i = 0, length = this._effects._size; i < length; i++)
            {
                writer.WriteStartElement("a14", "imgEffect", null);
                var pictureEffect = this._effects._innerArray[i];
                // Written only for hidden effects, because Import treats a missing attribute as
                // visible.
                if (!pictureEffect.Visible)
                    writer.WriteAttributeString("visible", "0");

                pictureEffect.Export(writer, packagePart, context);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The layer itself exposes no parameters: Length 0, with getters returning null and a
        /// setter that ignores input.
        /// </summary>
        internal override PictureEffectType Type => PictureEffectType.None;

        public override int Length => 0;

        internal override void SetParameterValue(int index, object value)
        { }

        internal override string GetParameterName(int index) => null;

        internal override object GetParameterValue(int index) => null;

        /// <summary>
        /// Clearing the ID makes the next export write the image again and take a new ID in the
        /// overload that requests one.
        /// </summary>
        void IMediaContainer.ResetExportCache() => this._media.SharedID = 0;

        #endregion

        #endregion
    }

    #endregion

    #region PictureEffect

    /// <summary>
    /// Base for all picture effects. Subclasses expose numbered parameters for editing and
    /// rendering, take XML attributes through ImportAttribute and child content through ImportCore,
    /// and write their own element in Export.
    /// </summary>
    internal abstract class PictureEffect
    {
        #region Fields

        // ----------

        internal static PictureEffect Reset = new PictureLayer();

        /// <summary>
        /// Effects start visible, matching Import's default when the visible attribute is missing.
        /// </summary>
        private bool _visible = true;

        // ----------

        #endregion

        #region .ctor

        protected PictureEffect()
        { }

        #endregion

        #region Properties

        internal abstract PictureEffectType Type { get; }

        /// <summary>
        /// Returns the number of parameters of the effect.
        /// </summary>
        public abstract int Length { get; }

        public bool Visible
        {
            get { return this._visible; }
            set { this._visible = value; }
        }

        /// <summary>
        /// Ordering key used by PictureLayer.AddOrReplace; an equal priority means replacement.
        /// </summary>
        internal virtual int Priority => 0;

        #endregion

        #region Methods

        #region Factory

        /// <summary>
        /// Maps an a14 element local name to its effect type by exact, case-sensitive comparison.
        /// Any name not listed, including the imgLayer element, gives None. The names must match
        /// the XML exactly as written, spelling included.
        /// </summary>
        internal static PictureEffectType ToPictureEffectType(string localName)
        {
            switch (localName)
            {
                // artisticTool
                case "artisticBlur":
                    return PictureEffectType.Blur;
                case "artisticCement":
                    return PictureEffectType.Cement;
                case "artisticChalkSketch":
                    return PictureEffectType.ChalkSketch;
                case "artisticCrisscrossEtching":
                    return PictureEffectType.CrisscrossEtching;
                case "artisticCutout":
                    return PictureEffectType.Cutout;
                case "artisticFilmGrain":
                    return PictureEffectType.FilmGrain;
                case "artisticGlass":
                    return PictureEffectType.Glass;
                case "artisticGlowDiffused":
                    return PictureEffectType.GlowDiffused;
                case "artisticGlowEdges":
                    return PictureEffectType.GlowEdges;
                case "artisticLightScreen":
                    return PictureEffectType.LightScreen;
                case "artisticLineDrawing":
                    return PictureEffectType.LineDrawing;
                case "artisticMarker":
                    return PictureEffectType.Marker;
                case "artisticMosiaicBubbles":
                    return PictureEffectType.MosaicBubbles;
                case "artisticPaintStrokes":
                    return PictureEffectType.PaintStrokes;
                case "artisticPaintBrush":
                    return PictureEffectType.PaintBrush;
                case "artisticPastelsSmooth":
                    return PictureEffectType.PastelsSmooth;
                case "artisticPencilGrayscale":
                    return PictureEffectType.PencilGrayscale;
                case "artisticPencilSketch":
                    return PictureEffectType.PencilSketch;
                case "artisticPhotocopy":
                    return PictureEffectType.Photocopy;
                case "artisticPlasticWrap":
                    return PictureEffectType.PlasticWrap;
                case "artisticTexturizer":
                    return PictureEffectType.Texturizer;
                case "artisticWatercolorSponge":
                    return PictureEffectType.WatercolorSponge;
                case "backgroundRemoval":
                    return PictureEffectType.BackgroundRemoval;
                case "brightnessContrast":
                    return PictureEffectType.BrightnessContrast;
                case "colorTemperature":
                    return PictureEffectType.ColorTemperature;
                case "saturation":
                    return PictureEffectType.Saturation;
                case "sharpenSoften":
                    return PictureEffectType.SharpenSoften;
                default:
                    return PictureEffectType.None;
            }
        }

        /// <summary>
        /// Returns a new effect with default values for each listed type, and null for None or any
        /// type without a case.
        /// </summary>
        internal static PictureEffect Create(PictureEffectType type)
        {
            switch (type)
            {
                case PictureEffectType.Blur:
                    return new PictureEffectBlur();
                case PictureEffectType.Cement:
                    return new PictureEffectCement();
                case PictureEffectType.ChalkSketch:
                    return new PictureEffectChalkSketch();
                case PictureEffectType.CrisscrossEtching:
                    return new PictureEffectCrisscrossEtching();
                case PictureEffectType.Cutout:
                    return new PictureEffectCutout();
                case PictureEffectType.FilmGrain:
                    return new PictureEffectFilmGrain();
                case PictureEffectType.Glass:
                    return new PictureEffectGlass();
                case PictureEffectType.GlowDiffused:
                    return new PictureEffectGlowDiffused();
                case PictureEffectType.GlowEdges:
                    return new PictureEffectGlowEdges();
                case PictureEffectType.LightScreen:
                    return new PictureEffectLightScreen();
                case PictureEffectType.LineDrawing:
                    return new PictureEffectLineDrawing();
                case PictureEffectType.Marker:
                    return new PictureEffectMarker();
                case PictureEffectType.MosaicBubbles:
                    return new PictureEffectMosiaicBubbles();
                case PictureEffectType.PaintStrokes:
                    return new PictureEffectPaintStrokes();
                case PictureEffectType.PaintBrush:
                    return new PictureEffectPaintBrush();
                case PictureEffectType.PastelsSmooth:
                    return new PictureEffectPastelsSmooth();
                case PictureEffectType.PencilGrayscale:
                    return new PictureEffectPencilGrayscale();
                case PictureEffectType.PencilSketch:
                    return new PictureEffectPencilSketch();
                case PictureEffectType.Photocopy:
                    return new PictureEffectPhotocopy();
                case PictureEffectType.PlasticWrap:
                    return new PictureEffectPlasticWrap();
                case PictureEffectType.Texturizer:
                    return new PictureEffectTexturizer();
                case PictureEffectType.WatercolorSponge:
                    return new PictureEffectWatercolorSponge();
                case PictureEffectType.BackgroundRemoval:
                    return new PictureEffectBackgroundRemoval();
                case PictureEffectType.BrightnessContrast:
                    return new PictureEffectBrightnessContrast();
                case PictureEffectType.ColorTemperature:
                    return new PictureEffectColorTemperature();
                case PictureEffectType.Saturation:
                    return new PictureEffectSaturation();
                case PictureEffectType.SharpenSoften:
                    return new PictureEffectSharpenSoften();
                default:
                    return null;
            }
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// Indexed parameter access shared by ToPictureEffectList and editing. Index meanings are
        /// defined per subclass.
        /// </summary>
        internal abstract object GetParameterValue(int index);

        internal abstract void SetParameterValue(int index, object value);

        internal abstract string GetParameterName(int index);

        /// <summary>
        /// Returns whether the attribute was recognised; the base Import ignores the result, so
        /// unknown attributes are silently dropped.
        /// </summary>
        private protected virtual bool ImportAttribute(string name, string value) => false;

        /// <summary>
        /// Returning false tells Import to skip the element's remaining content. None of the
        /// classes here override it.
        /// </summary>
        private protected virtual bool ImportCore(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter) => false;

        /// <summary>
        /// Hands every attribute of the effect element to ImportAttribute. For a non-empty element,
        /// child content goes to ImportCore or is skipped. IsEmptyElement is captured first for the
        /// same reason as in PictureLayer.Import.
        /// </summary>
        internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            var isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    var name = reader.LocalName;
                    this.ImportAttribute(name, reader.Value);
                }
                while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                if (!this.ImportCore(reader, packagePart, context.UnitConverter))
                    OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }

        /// <summary>
        /// The base writes nothing, so PictureLayer.Export leaves an empty imgEffect wrapper for
        /// effects that do not override this.
        /// </summary>
        internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        { }

        #endregion

        #endregion
    }

    #endregion

    #region PictureEffectDuotone

    /// <summary>
    /// Holds two colors but exposes no indexed parameters and writes no XML. Create has no case
    /// that returns this class or its subclasses.
    /// </summary>
    internal class DuoColorEffect : PictureEffect
    {
        public SchemeColor Color1;
        public SchemeColor Color2;

        internal override PictureEffectType Type => PictureEffectType.None;

        public override int Length => 0;

        internal override string GetParameterName(int index) => null;

        internal override void SetParameterValue(int index, object value)
        { }

        internal override object GetParameterValue(int index) => null;
    }

    internal sealed class PictureEffectDuoTone : DuoColorEffect
	{}

    internal sealed class PictureEffectColorChange : DuoColorEffect
    {

    }

    #endregion

    #region PictureEffectThresholdBase


    /// <summary>
    /// Base for effects with one integer parameter. Each subclass supplies its element name,
    /// attribute name, default and optional range; the default range is 0 to 100. The constructor
    /// reads the overridden default, which is a constant in every subclass here, so it is valid
    /// before the subclass constructor runs.
    /// </summary>
    internal abstract class PictureEffectThresholdBase : PictureEffect
    {
        private protected int _threshold;

        public PictureEffectThresholdBase() => this._threshold = this.ThresholdDefaultValue;

        public override int Length => 1;

        private protected abstract string EffectName { get; }
        private protected abstract string ThresholdName { get; }
        private protected abstract int ThresholdDefaultValue { get; }
        private protected virtual int ThresholdMaxValue => 100;
        private protected virtual int ThresholdMinValue => 0;

        /// <summary>
        /// int.Parse with the invariant culture throws on any value that is not an integer.
        /// </summary>
        private protected override bool ImportAttribute(string name, string value)
        {
            if (name == this.ThresholdName)
                this._threshold = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo);
            else
                return false;
            return true;
        }

        /// <summary>
        /// The attribute is omitted when the value equals the default, so a default effect is
        /// written as an empty element, and reading it back leaves the constructor's default in
        /// place.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            writer.WriteStartElement("a14", this.EffectName, null);
            if (this._threshold != this.ThresholdDefaultValue)
                writer.WriteAttributeString(this.ThresholdName, this._threshold.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteEndElement();
        }

        /// <summary>
        /// The index is ignored. value must be a boxed int, or the cast throws; it is then bounded
        /// through MathHelper.Clamp by ThresholdMinValue and ThresholdMaxValue.
        /// </summary>
        internal override void SetParameterValue(int index, object value) => this._threshold = MathHelper.Clamp(this.ThresholdMinValue, this.ThresholdMaxValue, (int)value);
    }

    #endregion

    #region PictureEffectThresholdTransparencyBase

    /// <summary>
    /// Adds a transparency fraction as parameter index 0, so subclasses that expose the threshold
    /// put it at index 1.
    /// </summary>
    internal abstract class PictureEffectThresholdTransparencyBase : PictureEffectThresholdBase
    {
        #region Fields

        // ----------

        const double DefaultTransparency = 0;
        private double _transparency;

        // ----------

        #endregion

        #region Properties

        private protected virtual double TransparencyDefaultValue => PictureEffectThresholdTransparencyBase.DefaultTransparency;

        public double Transparency
        {
            get { return this._transparency; }
            set { this._transparency = value; }
        }

        #endregion

        #region Methods

        #region .ctor

        /// <summary>
        /// Runs after the base constructor has set the threshold, and uses the overridable default,
        /// which is 0.75 for CrisscrossEtching.
        /// </summary>
        public PictureEffectThresholdTransparencyBase()
            => this.Transparency = this.TransparencyDefaultValue;

        #endregion

        #region Implementation

        private protected override bool ImportAttribute(string name, string value)
        {
            if (name == "trans")
            {
                // The attribute holds thousandths of a percent, 100000 meaning 1. The value 32767
                // in the example below becomes 0.32767.
                this.Transparency = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000d;
                return true;
            }
            return base.ImportAttribute(name, value); // <a14:imgEffect><a14:artisticGlowDiffused rad="95250" trans="32767"/></a14:imgEffect>
        }

        #region Export

        /// <summary>
        /// Writes trans before the threshold attribute, each only when it differs from its default,
        /// so an untouched effect exports as an empty element.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            writer.WriteStartElement("a14", this.EffectName, null);
            if (this.Transparency != this.TransparencyDefaultValue)
                writer.WriteAttributeString("trans", OpenXmlHelper.ToExportPercentage(this.Transparency));
            if (this._threshold != this.ThresholdDefaultValue)
                writer.WriteAttributeString(this.ThresholdName, this._threshold.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteEndElement();
        }

        #endregion

        internal override string GetParameterName(int index)
        {
            if (index == 0) return "Transparency"; // 0.X
            return null;
        }

        internal override void SetParameterValue(int index, object value)
        {
            // value must be a boxed double and is bounded to 0 through 1. Other indexes,
            // unchecked, set the threshold through the base.
            if (index == 0)
                this.Transparency = MathHelper.Clamp(0d, 1d, (double)value);
            else
                base.SetParameterValue(index, value);
        }

        internal override object GetParameterValue(int index)
        {
            // Only index 0 is answered here; subclasses answer index 1 themselves and defer the
            // rest.
            if (index == 0)
                return this.Transparency;
            return null;
        }
        #endregion

        #endregion
    }

    #endregion

    #region PictureEffectBlur

    /// <summary>
    /// Blur has only the radius parameter (Length 1 from the base). The name and value getters
    /// return it for any index.
    /// </summary>
    internal sealed class PictureEffectBlur : PictureEffectThresholdBase
    {
        private protected override string EffectName => "artisticBlur";
        private protected override string ThresholdName => "radius";
        private protected override int ThresholdDefaultValue => 10;

        public int Radius
        {
            get { return this._threshold; }
            set { this._threshold = value; }
        }

        internal override PictureEffectType Type => PictureEffectType.Blur;

        internal override string GetParameterName(int index) => "Radius";

        internal override object GetParameterValue(int index) => this.Radius;
    }

    #endregion

    #region PictureEffectCement

    /// <summary>
    /// Index 0 is transparency and index 1 crack spacing, default 24.
    /// </summary>
    internal sealed class PictureEffectCement : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => "artisticCement";
        private protected override string ThresholdName => "crackSpacing";
        private protected override int ThresholdDefaultValue => 24;
        private protected override int ThresholdMaxValue => 100;

        public int CrackSpacing
        {
            get { return this._threshold; }
            set { this._threshold = value; }
        }

        internal override PictureEffectType Type => PictureEffectType.Cement;
        public override int Length => 2;

        internal override string GetParameterName(int index) => index == 1 ? "Crack Spacing" : base.GetParameterName(index);

        internal override object GetParameterValue(int index) => index == 1 ? this.CrackSpacing : base.GetParameterValue(index);
    }

    #endregion

    #region PictureEffectChalkSketch

    /// <summary>
    /// Pressure ranges from 0 to 4 with default 0. The class is open so that CrisscrossEtching can
    /// reuse its pressure attribute and parameter naming.
    /// </summary>
    internal class PictureEffectChalkSketch : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => "artisticChalkSketch";
        private protected override string ThresholdName => "pressure";
        private protected override int ThresholdDefaultValue => 0;
        private protected override int ThresholdMaxValue => 4;

        public int Pressure
        {
            get { return this._threshold; }
            set { this._threshold = value; }
        }

        internal override PictureEffectType Type => PictureEffectType.ChalkSketch;
        public override int Length => 2;

        internal override string GetParameterName(int index) => index == 1 ? "Pressure" : base.GetParameterName(index);

        internal override object GetParameterValue(int index) => index == 1 ? this.Pressure : base.GetParameterValue(index);
    }

    #endregion

    #region PictureEffectCrisscrossEtching

    /// <summary>
    /// Inherits the pressure attribute name, the Pressure property and the parameter name, but with
    /// default 30, range 0 to 100 and transparency default 0.75.
    /// </summary>
    internal sealed class PictureEffectCrisscrossEtching : PictureEffectChalkSketch
    {
        private protected override string EffectName => "artisticCrisscrossEtching";
        private protected override double TransparencyDefaultValue => 0.75d;
        private protected override int ThresholdDefaultValue => 30;
        private protected override int ThresholdMaxValue => 100;

        internal override PictureEffectType Type => PictureEffectType.CrisscrossEtching;
    }

    #endregion

    #region PictureEffectCutout

    /// <summary>
    /// The number of shades ranges from 0 to 6 with default 2, so a value of 9 set through
    /// SetParameterValue is held to 6.
    /// </summary>
    internal sealed class PictureEffectCutout : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => "artisticCutout";
        private protected override string ThresholdName => "numberOfShades";
        private protected override int ThresholdDefaultValue => 2;
        private protected override int ThresholdMaxValue => 6;

        public int NumberOfShades
        {
            get { return this._threshold; }
            set { this._threshold = value; }
        }

        internal override PictureEffectType Type => PictureEffectType.Cutout;
        public override int Length => 2;

        internal override string GetParameterName(int index) => index == 1 ? "Number Of Shades" : base.GetParameterName(index);

        internal override object GetParameterValue(int index) => index == 1 ? this.NumberOfShades : base.GetParameterValue(index);
    }

    #endregion

    #region PictureEffectFilmGrain

    /// <summary>
    /// Index 1 is the grain size, default 40.
    /// </summary>
    internal sealed class PictureEffectFilmGrain : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => "artisticFilmGrain";
        private protected override string ThresholdName => "grainSize";
        private protected override int ThresholdDefaultValue => 40;
        private protected override int ThresholdMaxValue => 100;

        public int GrainSize
        {
            get { return this._threshold; }
            set { this._threshold = value; }
        }

        internal override PictureEffectType Type => PictureEffectType.FilmGrain;
        public override int Length => 2;

        internal override string GetParameterName(int index) => index == 1 ? "Grain Size" : base.GetParameterName(index);

        internal override object GetParameterValue(int index) => index == 1 ? this.GrainSize : base.GetParameterValue(index);
    }

    #endregion

    #region PictureEffectGlass

    /// <summary>
    /// Index 1 is the scaling, default 34.
    /// </summary>
    internal class PictureEffectGlass : PictureEffectThresholdTransparencyBase
    {
        private protected override string EffectName => "artisticGlass";
        private protected override string ThresholdName => "scaling";
        private protected override int ThresholdDefaultValue => 34;
        private protected override int ThresholdMaxValue => 100;

        public int Scaling
        {
            get { return this._threshold; }
            set { this._threshold = value; }
        }

        internal override PictureEffectType Type => PictureEffectType.Glass;
        public override int Length => 2;

        internal override string GetParameterName(int index) => index == 1 ? "Scaling" : base.GetParameterName(index);

        internal override object GetParameterValue(int index) => index == 1 ? this.Scaling : base.GetParameterValue(index);
    }

    #endregion

}
