/*
 * Defines the content-stream operators for marked points, marked-content sequences and
 * compatibility sections as OperatorBase subclasses. Each one supplies its operator name and a
 * readable description, and where it has operands, how they are written. The point and begin
 * operators write their role name first. The WithParams variants then write exactly one more
 * operand: the inline dictionary if it is set, otherwise the dictionary name. BeginLayer extends
 * the BDC operator with a layer object that it uses for its description and for identity
 * comparison. Each end operator holds a reference to the begin operator it closes. IsSame first
 * calls base.IsSame and then compares only the fields that the subclass adds.
 */
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Operators;

internal class MarkedContentPoint : OperatorBase
{
    /// <summary>
    /// The tag name, which is the only operand of MP.
    /// </summary>
    public readonly PdfName Role;

    public MarkedContentPoint(PdfName role)
    {
        Role = role;
    }

    public override string Name
    {
        get { return "MP"; }
    }

    public override string Desc
    {
        get
        {
            return string.Format("Set marked point [{0}]", Role);
        }
    }

    internal override void WriteOperands(ContentWriter writer)
    {
        writer.WriteName(this.Role);
    }

    public override bool IsSame(OperatorBase other)
    {
        if (base.IsSame(other))
        {
            // If the other operator is not a MarkedContentPoint or a subclass of it, the
            // comparison falls through to false.
            var op = other as MarkedContentPoint;
            if (op != null)
            {
                return Role == op.Role;
            }
        }
        return false;
    }
}

internal class MarkedContentPointWithParams : MarkedContentPoint
{
    /// <summary>
    /// The inline property dictionary. When it is null, DictName is written in its place.
    /// </summary>
    public readonly IPdfDict Dict;
    public readonly PdfName DictName;

    public MarkedContentPointWithParams(PdfName role, IPdfDict dict, PdfName name)
        : base(role)
    {
        this.Dict = dict;
        this.DictName = name;
    }

    public override string Name
    {
        get { return "DP"; }
    }

    public override string Desc
    {
        get
        {
            return string.Format("Set marked point [Role={0}; DictName={1}]", Role, DictName);
        }
    }

    internal override void WriteOperands(ContentWriter writer)
    {
        writer.WriteName(this.Role);
        // Exactly one property operand follows the role: the inline dictionary takes priority, and
        // the name is used only when there is no dictionary.
        if (Dict != null)
        {
            writer.Write(Dict);
        }
        else
        {
            writer.WriteName(DictName);
        }
    }

    public override bool IsSame(OperatorBase other)
    {
        if (base.IsSame(other))
        {
            var op = other as MarkedContentPointWithParams;
            // DictName must match first. A null Dict passes null into the content comparison
            // through the ?. chain.
            if (op  != null && DictName == op.DictName)
            {
                return IPdfDictExt.IsContentEqual(Dict?.Dict, op.Dict?.Dict);
            }
        }
        return false;
    }
}

internal class BeginMarkedContent : OperatorBase
{
    /// <summary>
    /// The class declares this list but never fills it; operators are added to it from outside.
    /// </summary>
    public readonly List<OperatorBase> Operators = new List<OperatorBase>();
    public readonly PdfName Role;

    public BeginMarkedContent(PdfName role)
    {
        Role = role;
    }

    public override string Name
    {
        get { return "BMC"; }
    }

    public override string Desc
    {
        get
        {
            return string.Format("Begin marked content [Role={0}]", Role);
        }
    }

    internal override void WriteOperands(ContentWriter writer)
    {
        writer.WriteName(this.Role);
    }

    public override bool IsSame(OperatorBase other)
    {
        if (base.IsSame(other))
        {
            var op = other as BeginMarkedContent;
            if (op != null)
            {
                return Role == op.Role;
            }
        }
        return false;
    }
}

internal class BeginMarkedContentWithParams : BeginMarkedContent
{
    public readonly IPdfDict Dict;
    public readonly PdfName DictName;

    public BeginMarkedContentWithParams(PdfName role, IPdfDict dict, PdfName name)
        : base(role)
    {
        this.Dict = dict;
        this.DictName = name;
    }

    public override string Name
    {
        get { return "BDC"; }
    }

    public override string Desc
    {
        get
        {
            return string.Format("Begin marked content [Role={0}; DictName={1}]", Role, DictName);
        }
    }

    internal override void WriteOperands(ContentWriter writer)
    {
        writer.WriteName(this.Role);
        // Same choice as for DP: the inline dictionary if it is set, otherwise the dictionary
        // name.
        if (Dict != null)
        {
            writer.Write(Dict);
        }
        else
        {
            writer.WriteName(DictName);
        }
    }

    public override bool IsSame(OperatorBase other)
    {
        if (base.IsSame(other))
        {
            var op = other as BeginMarkedContentWithParams;
            if (op != null && DictName == op.DictName)
            {
                return IPdfDictExt.IsContentEqual(Dict?.Dict, op.Dict?.Dict);
            }
        }
        return false;
    }
}

internal class BeginLayer : BeginMarkedContentWithParams
{
    /// <summary>
    /// Typed as object. Desc recognizes OptionalContentGroup and OptionalContentMembership, and any
    /// other value falls back to the base description.
    /// </summary>
    public readonly object Layer;

    public readonly bool Active;

    public BeginLayer(PdfName role, IPdfDict dict, PdfName name, object layer, bool active)
        : base(role, dict, name)
    {
        this.Layer = layer;
        this.Active = active;
    }

    public override string Desc
    {
        get
        {
            {
                var oc = this.Layer as OptionalContentGroup;
                if (oc != null)
                {
                    return "Begin layer [" + oc.Name + "]";
                }
            }
            {
                var oc = this.Layer as OptionalContentMembership;
                if (oc != null)
                {
                    var sb = new System.Text.StringBuilder();
                    // HasGroups guards the Groups[0] access. For example, groups A, B and C give
                    // "Begin layer <policy>: [A, B, C]", and no groups give empty brackets.
                    if (oc.HasGroups)
                    {
                        sb.Append(oc.Groups[0].Name);
                        for (int n = 1; n < oc.Groups.Count; n++)
                        {
                            sb.Append(", ");
                            sb.Append(oc.Groups[n].Name);
                        }
                    }
                    return "Begin layer " + oc.VisibilityPolicy.ToString() + ": [" + sb.ToString() + "]";
                }
            }
            // For an unrecognized layer this yields the BDC text with role and dict name.
            return base.Desc;
        }
    }

    public override bool IsSame(OperatorBase other)
    {
        if (base.IsSame(other))
        {
            var op = other as BeginLayer;
            if (op != null)
            {
                // Layer is typed object, so == compares references: two equal but distinct layer
                // instances are not the same.
                return Layer == op.Layer;
            }
        }
        return false;
    }
}

internal class EndMarkedContent : OperatorBase
{
    /// <summary>
    /// The BMC, BDC or layer operator that this EMC closes.
    /// </summary>
    public readonly BeginMarkedContent BeginMarkedContent;

    public EndMarkedContent(BeginMarkedContent beginMarkedContent)
    {
        this.BeginMarkedContent = beginMarkedContent;
    }

    public override string Name
    {
        get { return "EMC"; }
    }

    public override string Desc
    {
        get { return "End marked content"; }
    }
}

internal class BeginCompatibilitySection : OperatorBase
{
    /// <summary>
    /// Like BeginMarkedContent.Operators, this list is filled from outside this class.
    /// </summary>
    public readonly List<OperatorBase> Operators = new List<OperatorBase>();

    public override string Name
    {
        get { return "BX"; }
    }

    public override string Desc
    {
        get { return "Begin a compatibility section"; }
    }
}

internal class EndCompatibilitySection : OperatorBase
{
    /// <summary>
    /// The BX operator that this EX closes.
    /// </summary>
    public readonly BeginCompatibilitySection BeginCompatibilitySection;

    public EndCompatibilitySection(BeginCompatibilitySection beginCompatibilitySection)
    {
        this.BeginCompatibilitySection = beginCompatibilitySection;
    }

    public override string Name
    {
        get { return "EX"; }
    }

    public override string Desc
    {
        get { return "End a compatibility section"; }
    }
}
