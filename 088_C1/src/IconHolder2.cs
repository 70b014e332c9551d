/*
 * Keeps one C1Icon in step with the source set last: a direct icon, an Image, or an ImageList with
 * an index or key. Each setter clears the competing sources and calls UpdateIcon, which rebuilds
 * the icon, fills in a default size and raises IconChanged. Invalidated fires when the attached
 * list recreates its handle. List event subscriptions are made in SetImageList, so lists have to
 * be attached and detached only through it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

internal sealed class IconHolder2 : IDisposable
{
    private C1Icon icon;
    private Image image;
    private ImageList imageList;
    private int imageIndex = -1;
    private string imageKey = string.Empty;
    private Size iconSize = UiMetrics.DefaultImageSize;

    public IconHolder2()
    {
    }

    /// <summary>
    /// Detaches from the image list's events and drops references without raising any event.
    /// </summary>
    public void Dispose()
    {
        this.SetImageList(null);
        this.icon = null;
        this.image = null;
    }

    public event EventHandler Invalidated;

    private void OnInvalidated()
    {
        this.Invalidated?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<IconHolder> IconChanged;

    private void OnIconChanged(C1Icon newIcon)
    {
        this.IconChanged?.Invoke(this, new IconHolder(newIcon));
    }

    public C1Icon Icon
    {
        get
        {
            return this.icon;
        }
        set
        {
            if (!object.ReferenceEquals(this.icon, value))
            {
                // The sources are cleared first, so UpdateIcon reaches its last branch, where a
                // bitmap icon's own image list, index and key are adopted.
                this.SetImageList(null);
                this.image = null;
                this.UpdateIcon(value);
            }
        }
    }

    public Image Image
    {
        get
        {
            // Reads the current icon, not the image field, so an icon built from an image list
            // also reports its bitmap here.
            C1BitmapIcon bitmapIcon = this.icon as C1BitmapIcon;
            if (bitmapIcon != null)
            {
                return bitmapIcon.Source;
            }
            return null;
        }
        set
        {
            if (!object.ReferenceEquals(this.image, value))
            {
                this.image = value;
                if (this.image != null)
                {
                    this.SetImageList(null);
                }
                // Clearing the image while no list is attached leaves the icon null.
                this.UpdateIcon(null);
            }
        }
    }

    public int ImageIndex
    {
        get
        {
            if (this.imageList == null)
            {
                return -1;
            }
            // Clamps a stale index after the list has shrunk: index 5 with three images becomes 2,
            // and an emptied list gives -1.
            if (this.imageList.Images.Count <= this.imageIndex)
            {
                this.imageIndex = this.imageList.Images.Count - 1;
            }
            return this.imageIndex;
        }
        set
        {
            // -1 is accepted without a list; any other value needs a list with more images than
            // the value.
            if (value != -1)
            {
                if (this.imageList == null)
                {
                    throw new ArgumentOutOfRangeException("ImageIndex");
                }
                if (this.imageList.Images.Count <= value)
                {
                    throw new ArgumentOutOfRangeException("ImageIndex");
                }
            }
            if (this.imageIndex != value)
            {
                this.imageIndex = value;
                this.UpdateIcon(null);
            }
        }
    }

    public string ImageKey
    {
        get
        {
            return this.imageKey;
        }
        set
        {
            if (this.imageKey != value)
            {
                this.imageKey = value;
                this.UpdateIcon(null);
            }
        }
    }

    public ImageList ImageList
    {
        get
        {
            return this.imageList;
        }
        set
        {
            if (!object.ReferenceEquals(this.imageList, value))
            {
                this.SetImageList(value);
                this.image = null;
                this.UpdateIcon(null);
            }
        }
    }

    public Size IconSize
    {
        get
        {
            return this.iconSize;
        }
        set
        {
            // The new size takes effect only at the next rebuild; the current icon keeps its size.
            this.iconSize = value;
        }
    }

    private void SetImageList(ImageList list)
    {
        if (this.imageList != null)
        {
            this.imageList.Disposed -= new EventHandler(this.OnImageListDisposed);
            this.imageList.RecreateHandle -= new EventHandler(this.OnImageListRecreated);
        }
        this.imageList = list;
        if (this.imageList != null)
        {
            this.imageList.Disposed += new EventHandler(this.OnImageListDisposed);
            this.imageList.RecreateHandle += new EventHandler(this.OnImageListRecreated);
        }
    }

    private void OnImageListRecreated(object sender, EventArgs e)
    {
        this.OnInvalidated();
    }

    private void OnImageListDisposed(object sender, EventArgs e)
    {
        // The list is detached, but the icon already built from it is kept.
        this.SetImageList(null);
    }

    private void UpdateIcon(C1Icon newIcon = null)
    {
        // Precedence: an image wins, then the image list, then the icon passed in.
        if (this.image != null)
        {
            newIcon = new C1BitmapIcon() { Source = this.image };
        }
        else if (this.imageList != null)
        {
            if (this.ImageIndex > -1)
            {
                newIcon = new C1BitmapIcon() { ImageList = this.imageList, ImageIndex = this.ImageIndex, Source = this.imageList.Images[this.ImageIndex], Size = this.imageList.ImageSize };
            }
            // This is checked after the index, so a key found in the list overrides an icon built
            // from the index.
            if (this.imageList.Images.ContainsKey(this.ImageKey))
            {
                newIcon = new C1BitmapIcon() { ImageList = this.imageList, ImageKey = this.ImageKey, Source = this.imageList.Images[this.ImageKey], Size = this.imageList.ImageSize };
            }
        }
        else
        {
            C1BitmapIcon bitmapIcon = newIcon as C1BitmapIcon;
            if (bitmapIcon != null)
            {
                ImageList list = bitmapIcon.ImageList as ImageList;
                if (list != null)
                {
                    this.SetImageList(list);
                }
                this.imageIndex = bitmapIcon.ImageIndex;
                this.imageKey = bitmapIcon.ImageKey;
            }
        }
        if (newIcon != null)
        {
            // Icons without a size of their own take IconSize, which is 16 by 16 unless changed.
            if (newIcon.Size.IsEmpty)
            {
                newIcon.Size = this.IconSize;
            }
        }
        this.icon = newIcon;
        // Raised on every rebuild, including when the new icon is null.
        this.OnIconChanged(this.icon);
    }
}
