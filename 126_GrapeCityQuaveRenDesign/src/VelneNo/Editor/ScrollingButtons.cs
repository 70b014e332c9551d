/*
 * Keeps an ordered list of scrolling buttons. Each added button is linked to the shared scrolling
 * object, and the owner is told to update after every Clear and Add. Assign rebuilds the list from
 * a source and brackets the work in BeginUpdate/EndUpdate when scrolling is set.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace VelneNo.Editor
{
    [Serializable]
    class ScrollingButtons : List<IScrollingButton>, IScrollingButtons
    {
        private IScrolling scrolling;
        private IScrollingButtonsOwner owner;

     /// <summary>
     /// With this constructor, scrolling and owner stay null, so added buttons get a null Scrolling
     /// and no owner is notified.
     /// </summary>
     public ScrollingButtons()
     {
     }

     public ScrollingButtons(IScrolling scrolling, IScrollingButtonsOwner owner)
     {
        this.scrolling = scrolling;
        this.owner = owner;
     }

     /// <inheritdoc />
     public virtual void Assign(IScrollingButtons source)
     {
        if (scrolling != null)
            scrolling.BeginUpdate();
        // The finally keeps EndUpdate paired with BeginUpdate even if copying a button throws.
        try
        {
          Clear();
          foreach (IScrollingButton scrollingButton in source)
          {
            // Each source entry is copied into a new button, so the two lists share no button
            // instances.
            IScrollingButton scrollingButton1 = new ScrollingButton();
            scrollingButton1.Assign(scrollingButton);
            Add(scrollingButton1);
          }
        }
        finally
        {
          if (scrolling != null)
            scrolling.EndUpdate();
        }
     }

     /// <inheritdoc />
     public virtual void Clear()
     {
        base.Clear();
        if (owner == null)
            return;
        owner.Update();
     }

     /// <inheritdoc />
     public virtual void Add(IScrollingButton item)
     {
        base.Add(item);
        item.Scrolling = scrolling;
        if (owner == null)
            return;
        owner.Update();
     }

     /// <inheritdoc />
     public virtual int AddScrollingButton()
     {
      Add(new ScrollingButton());
      // Count already includes the new button, so with 3 existing buttons this returns index 3.
      return Count - 1;
     }

     /// <inheritdoc />
     public virtual int AddScrollingButton(string name, string description, int imageIndex)
     {
      IScrollingButton button = new ScrollingButton() { Name = name };
      button.Description = description;
      button.ImageIndex = imageIndex;
      Add(button);
      return Count - 1;
     }
    }
}
