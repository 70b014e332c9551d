/*
 * Defines the three band kinds that BandedList and its groups create. All of them pass an owner, a
 * band definition and a data scope to the shared Band base. Header and footer bands add their
 * repeat and print-at-bottom flags from the definition. Detail bands take their definition from
 * the owner's list.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Components.Tablix;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components.BandedList
{
    [DoNotObfuscate]
    internal sealed class HeaderBand : Band, IHeaderBand
    {
        internal HeaderBand(BandedList owner, PageReportModel.Band definition, IDataScopeInternal data)
          : base(owner, definition, data) { }

        public bool RepeatOnNewPage => Definition.RepeatOnNewPage;

        /// <summary>
        /// Equality holds only when the other object is also a header band and the base comparison
        /// agrees; a footer with the same data never equals a header.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as IHeaderBand;
            return item != null ? base.Equals(item) : false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    [DoNotObfuscate]
    internal sealed class FooterBand : Band, IFooterBand
    {
        internal FooterBand(BandedList owner, PageReportModel.Band definition, IDataScopeInternal data)
          : base(owner, definition, data) { }

        public bool RepeatOnNewPage => Definition.RepeatOnNewPage;

        public bool PrintAtBottom => Definition.PrintAtBottom;

        /// <summary>
        /// Same rule for footers: the other object must be a footer band before the base comparison
        /// is used.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as IFooterBand;
            return item != null ? base.Equals(item) : false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }


    [DoNotObfuscate]
    internal sealed class DetailBand : Band
    {
        /// <summary>
        /// Every detail band shares the owner's single Details definition and differs only by data
        /// scope, so owner.Definition must be loaded first.
        /// </summary>
        internal DetailBand(BandedList owner, IDataScopeInternal data) : base(owner, owner.Definition.Details, data) { }
    }
}
