using GrapeCity.Documents.Core;
using System;
using DF = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of Hyperlinks.
    /// </summary>
    public class HyperlinkCollection : ContentObjectCollection<Hyperlink>
    {
        internal HyperlinkCollection(RangeBase range) : base(range)
        { }

        internal HyperlinkCollection(RangeBase range, Func<ContentSource<Hyperlink>> parentcollectionprovider) : base(range, parentcollectionprovider)
        { }

        /// <summary>
        /// Adds an empty Hyperlink to the end of the parent range/document.
        /// </summary>
        /// <returns>The new Hyperlink.</returns>
        public Hyperlink Add()
        {
            return Insert(InsertLocation.End);
        }

        /// <summary>
        /// Inserts an empty Hyperlink to the specified location.
        /// </summary>
        /// <param name="location">Specifies where to insert the hyperlink.</param>
        /// <returns>The new Hyperlink.</returns>
        public Hyperlink Insert(InsertLocation location)
        {
            return BuildAndInsert(location);
        }

        /// <summary>
        /// Appends a Hyperlink to the end of the document with specified values.
        /// </summary>
        /// <param name="anchor">
        /// The target bookmark name of the hyperlink. 
        /// You can target other documents by using "Address#BookmarkName" pattern. 
        /// If you specify null and rely on only the address property (the URL configured fot he service), 
        /// you can open another document in its entirety.
        /// </param>
        /// <param name="text">The text that represents the hyperlink.</param>
        /// <param name="target">The frame to open the destination URL.</param>
        /// <returns>The new Hyperlink.</returns>
        public Hyperlink Add(string anchor, string text, string screenTip = null, string target = null)
        {
            return Insert(anchor, text, InsertLocation.End, screenTip, target);
        }

        public Hyperlink Insert(string anchor, string text, InsertLocation location, string screenTip = null, string target = null)
        {
            return BuildAndInsert(location, anchor: anchor, screenTip: screenTip, target: target, text: text);
        }

        /// <summary>
        /// Appends a Hyperlink to the end of the document.
        /// </summary>
        /// <param name="address">The URL that the hyperlink jumps to when the hyperlink is clicked.
        /// It can contain a fully-qualified URL, a relative URL (relative to the current document location), or a bookmark within the document (used for navigating within the document).
        /// </param>
        /// <param name="anchor">
        /// The target bookmark name of the hyperlink. 
        /// You can target other documents by using "Address#BookmarkName" pattern. 
        /// If you specify null and rely on only the address property (the URL configured fot he service), 
        /// you can open another document in its entirety.
        /// </param>
        /// <param name="text">The text that represents the hyperlink.</param>
        /// <param name="screenTip">The text on the mouse-hover popup. If null then specify the value of anchor attribute.</param>
        /// <param name="target">The frame to open the destination URL.</param>
        /// <returns>The new Hyperlink.</returns>
        public Hyperlink Add(Uri address, string anchor, string text, string screenTip = null, string target = null)
        {
            return Insert(address, anchor, text, InsertLocation.End, screenTip, target);
        }

        public Hyperlink Insert(Uri address, string anchor, string text, InsertLocation location, string screenTip = null, string target = null)
        {
            return BuildAndInsert(location, address, anchor, screenTip: screenTip, target: target, text: text);
        }

        /// <summary>
        /// The hyperlink is inserted first so that the properties and the text run are attached to
        /// content already placed in the body.
        /// </summary>
        private Hyperlink BuildAndInsert(
            InsertLocation insertLocation,
            Uri address = null, string anchor = null, string screenTip = null, string target = null, string text = null)
        {
            var f = Insert4(new Hyperlink(Range.OwnerBody), insertLocation);
            // Every property is written even when null, so each one is recorded as directly set.
            f.Address = address;
            f.Anchor = anchor;
            f.ScreenTip = screenTip;
            f.Target = target;
            // With null text the hyperlink stays empty; an empty string still creates a run
            // holding empty text.
            if (text != null)
            {
                var r = new Run(Range.OwnerBody);
                // The run gets the document's built-in Hyperlink style, so the text looks like a
                // link.
                r.Style = Range.Document.Styles[BuiltInStyleId.Hyperlink];
                // The run goes at the end of the hyperlink, and the text goes inside the run.
                r.Insert(f, InsertLocation.End, false, false);
                var rr = new Text(Range.OwnerBody, text);
                rr.Insert(r, InsertLocation.End, false, false);
            }
            return f;
        }

        /// <summary>
        /// Reports failure through the out parameter instead of throwing.
        /// </summary>
        internal bool TryInsert(InsertLocation insertLocation, out Exception exception)
        {
            return TryInsert(new Hyperlink(Range.OwnerBody), insertLocation, out exception);
        }


    }
}
