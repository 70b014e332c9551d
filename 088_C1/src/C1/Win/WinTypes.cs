/*
 * Declares the contract for an editor embedded in another control and a handler type for
 * long-running operations. It also declares the ISupportUia interfaces, through which elements
 * report name, state, bounds and focus and list their inner UiaItem children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win
{
    internal interface IEmbeddedEditor
    {
        void Initialize(object value, IDictionary attrs);
        object GetValue();
        bool IsValueValid();
        void UpdateBounds(Rectangle rc);
        bool HandleFinishEdit(KeyEventArgs e);
        void SetFormat(string format);
        System.Drawing.Design.UITypeEditorEditStyle GetEditStyle();
    }

    internal delegate void LongOperationEventHandler(object sender, GrapeCity.Documents.Common.LongOperationEventArgs e);
}

namespace C1.Win.Accessibility
{
    /// <summary>
    /// Location and Size together give the element's bounds. BoundsChanged, VisibleChanged and
    /// EnabledChanged let listeners follow changes to those bounds and to Visible and Enabled
    /// without polling.
    /// </summary>
    internal interface ISupportUia
    {
        string UiaName { get; }
        bool Visible { get; }
        bool IsOffscreen { get; }
        bool Enabled { get; }
        ISupportUia Parent { get; }
        Point Location { get; }
        Size Size { get; }
        event EventHandler VisibleChanged;
        event EventHandler EnabledChanged;
        event EventHandler<C1.Win.Util.BoundsChangedEventArgs> BoundsChanged;
        event EventHandler GotFocus;
        event EventHandler LostFocus;
        void SetFocus();
    }

    internal interface ISupportUiaContainer
    {
        IEnumerable<UiaItem> InnerItems { get; }
    }
}
