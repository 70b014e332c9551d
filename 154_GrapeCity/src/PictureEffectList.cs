/*
 * Ordered list of picture effects applied to one source image. Import resolves the embedded image
 * into Source and creates one effect for each recognised child of every imgEffect element.
 * ExportLayer writes the image relationship and wraps each effect in its own imgEffect. Render
 * hands Source and this list to EffectHelper.ApplyEffect.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class PictureEffectList : PictureEffect, IMediaContainer
{
    internal Media Source;
    GrapeCity.CalcEngine.DynamicArray<PictureEffect> effects;

    public PictureEffectList() => effects = new DynamicArray<PictureEffect>(0);

    /// <summary>
    /// Loads the brush first, then takes Source from it.
    /// </summary>
    public PictureEffectList(ImageBrush img) : this()
    {
        img.Load();
        Source = img._x.hyperlink;
    }

    /// <summary>
    /// Source is assigned as it stands, and the effect array comes from DynamicArray.Clone.
    /// </summary>
    internal PictureEffectList Clone()
    {
        var o = new PictureEffectList();
        o.Source = Source;
        o.effects = effects.Clone();
        return o;
    }

    internal ImageBrush Render(Workbook workbook, int width, int height)
    {
        var img = new ImageBrush(Source.Data, Source.ContentType);
        img = GrapeCity.Spreadsheet.Drawing.PictureEffects.EffectHelper.ApplyEffect(workbook, img, width, height, this);
        return img;
    }

    /// <summary>
    /// Returns the number of effects, not a flag.
    /// </summary>
    public int Enabled => effects._size;

    /// <summary>
    /// Reads the backing array directly, so callers must keep index below Enabled.
    /// </summary>
    public PictureEffect this[int index] => effects._innerArray[index];

    internal void RemoveAt(int index) => effects.RemoveAt(index);
    internal void Insert(int index, PictureEffect o) => effects.Insert(index, o);

    internal void Clear() => effects.Clear();

    internal int IndexOf(PictureEffect o) => effects.IndexOf(o);

    /// <summary>
    /// Scans from the end past entries with a larger SortKey. It replaces an entry with an equal
    /// key, inserts after the first smaller key, or inserts at the front when no key is smaller or
    /// equal. With keys [0, 2, 5], a new key 3 lands at index 2 to give [0, 2, 3, 5], while a new
    /// key 2 replaces the existing 2.
    /// </summary>
    internal void InsertSorted(PictureEffect effect)
    {
        var index = effects._size - 1;
        var newZorder = effect.SortKey;
        while (index >= 0)
        {
            var zOrder = effects._innerArray[index].SortKey;
            if (zOrder > newZorder)
            {
                index--;
                continue;
            }
            else if (zOrder == newZorder)
            {
                effects._innerArray[index] = effect;
                return;
            }

            effects.Insert(index + 1, effect);
            return;
        }

        effects.Insert(0, effect);
    }

    /// <summary>
    /// The r:embed relationship id, if present, is resolved into Source before any child is read.
    /// Effects are added in document order with Add, not InsertSorted, and the loop returns at the
    /// layer's end tag.
    /// </summary>
    internal override void Import(XmlReader reader, PackagePart part, ImportContext context)
    {
        // Read before MoveToAttribute moves the reader off the element node.
        var isEmpty = reader.IsEmptyElement;
        if (reader.MoveToAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
        {
            Source.Import(part, context, reader.Value);
        }

        if (isEmpty) return;

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.EndElement:
                    return;
                case XmlNodeType.Element:
                    if (reader.LocalName == "imgEffect")
                    {
                        // A missing visible attribute means visible, and the flag applies to every
                        // recognised effect inside this imgEffect.
                        var visible = !reader.MoveToAttribute("visible") || OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        while (reader.Read())
                        {
                            var nodeType = reader.NodeType;
                            if (nodeType == XmlNodeType.EndElement)
                                break;
                            if (nodeType == XmlNodeType.Element)
                            {
                                // CreateEffect returns null for unknown names; a non-empty unknown
                                // element is skipped whole so its children are not read as
                                // effects.
                                var effect = PictureEffect.CreateEffect(PictureEffect.ParseEffectType(reader.LocalName));
                                if (effect != null)
                                {
                                    // Set through a PictureEffect-typed reference, so it reaches
                                    // the base visibility flag rather than any subclass Enabled.
                                    effect.Enabled = visible;
                                    effect.Import(reader, part, context);
                                    effects.Add(effect);
                                }
                                else if (!reader.IsEmptyElement)
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                        }
                    }
                    else if (!reader.IsEmptyElement)
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
            }
        }
    }

    /// <summary>
    /// The a14 prefix is passed with a null namespace, so it must already be bound by an enclosing
    /// element. id is a shared counter that advances only when an image relationship is written.
    /// </summary>
    internal void ExportLayer(XmlWriter writer, PackagePart part, ExportContext context, ref int id)
    {
        writer.WriteStartElement("a14", "imgLayer", null);
        if (Source.Data != null)
        {
            var r = Source.Export(part, context, this, id, "image", out _);
            writer.WriteAttributeString("r", "embed", null, r);
            id++;
        }

        for (int i = 0, ii = effects._size; i < ii; i++)
        {
            writer.WriteStartElement("a14", "imgEffect", null);
            var effect = effects._innerArray[i];
            // Only hidden effects get visible="0", which matches Import treating a missing
            // attribute as visible.
            if (!effect.Enabled)
            {
                writer.WriteAttributeString("visible", "0");
            }
            effect.Export(writer, part, context);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    internal override PictureEffectType EffectType => PictureEffectType.None;

    public override int ValueCount => 0;

    internal override void SetValue(int propId, object value)
    {
    }

    internal override string GetValueName(int propId)
    {
        return null;
    }

    internal override object GetValue(int propId)
    {
        return null;
    }

    /// <summary>
    /// Sets Source.SharedID back to 0; reachable only through the IMediaContainer interface.
    /// </summary>
    void IMediaContainer.ResetExportCache()
    {
        Source.SharedID = 0;
    }
}
