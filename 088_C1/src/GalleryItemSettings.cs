/*
 * Keeps one set of gallery-item values (text, a description string, a text/image relation) and
 * mirrors them onto every XRibbonGalleryItem in the inherited SyncElements collection.
 * InitializeElement copies the stored values onto a newly attached element before handing it to
 * the base class. After that, each setter stores a changed value and pushes it to every synced
 * element. Two events are exposed through getter methods that return their backing delegates.
 */
using C1.Win.Ribbon;
using System;
using System.Windows.Forms;

internal class GalleryItemSettings: SharedItem
{
    GalleryItemTextImageRelation imageTextAlignment;
    internal GalleryItemSettings(XRibbonGalleryItem item) : base(item)
    {
    }
    /// <summary>
    /// The element is cast directly, so anything other than an XRibbonGalleryItem throws
    /// InvalidCastException here.
    /// </summary>
    internal override void InitializeElement(XRibbonElement element)
    {
        var galleryItem = (XRibbonGalleryItem)element;
        galleryItem.TextImageRelation2 = imageTextAlignment;
        galleryItem.Text = text;
        // The description string is what ends up in the element's ItemKey.
        galleryItem.ItemKey = description;
        base.InitializeElement(element);
    }
    internal string Description2
    {
        get
        {
            return description;
        }
        set
        {
            // An equal value skips the loop, so re-setting the same description touches no
            // element.
            if (description != value)
            {
                description = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGalleryItem)(object)item).ItemKey = value;
                }
            }
        }
    }

    internal GalleryItemTextImageRelation TextImageRelation
    {
        get
        {
            return imageTextAlignment;
        }
        set
        {
            if (imageTextAlignment != value)
            {
                imageTextAlignment = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGalleryItem)(object)item).TextImageRelation2 = value;
                }
            }
        }
    }

    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Null becomes the empty string, so text never holds null, and setting null while text
            // is empty counts as no change.
            if (value == null)
            {
                value = string.Empty;
            }

            if (text != value)
            {
                text = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGalleryItem)(object)item).Text = value;
                }
            }
        }
    }

    internal event EventHandler MouseEntered;
    internal event MouseEventHandler MouseLeft;
    /// <summary>
    /// Returns the event's delegate, or null when nothing is subscribed, so a caller can invoke or
    /// forward the current subscribers.
    /// </summary>
    internal EventHandler GetMouseEnterHandler() { return MouseEntered; }
    internal MouseEventHandler GetMouseLeaveHandler() { return MouseLeft; }

    string text = string.Empty;
    string description = string.Empty;
}
