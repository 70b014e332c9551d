/*
 * Holds four display values for backstage tab elements and keeps those elements in step with them.
 * Each property setter stores a new value only when it differs from the stored one, then pushes it
 * to every element in SyncElements. InitializeElement copies all stored values onto an element it
 * is given. Two events are exposed only through methods that return their current delegates.
 */
using C1.Win.Ribbon;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
  class LicenseDialog3 : SharedItem
  {
    private bool licenseRegion;
    private string text = string.Empty;
    private string altText = string.Empty;
    private Control glyph;

    internal LicenseDialog3(BackstageTabElement element) : base(element)
    {
    }

    /// <summary>
    /// Casting to BackstageTabElement throws InvalidCastException for any other element type;
    /// stored values are applied before the base initialization runs.
    /// </summary>
    internal override void InitializeElement(XRibbonElement e)
    {
      BackstageTabElement item = (BackstageTabElement) e;
      item.LicenseRegion = this.licenseRegion;
      item.Text = this.text;
      item.AltText = this.altText;
      item.Glyph = this.glyph;
      base.InitializeElement(e);
    }

    internal string Text
    {
      get
      {
        return text;
      }
      set
      {
        if (this.text != value)
        {
          this.text = value;
          foreach (XRibbonElement xRibbonElement in this.SyncElements)
            ((BackstageTabElement) xRibbonElement).Text = value;
        }
      }
    }

    internal string ShowCaption
    {
      get
      {
        return this.altText;
      }
      // Null becomes empty and other input is uppercased with the current culture, so "Open" is
      // stored as "OPEN"; setting "open" afterwards changes nothing, since the comparison happens
      // after normalization.
      set
      {
        if (value != null)
          value = value.ToUpper(CultureInfo.CurrentCulture);
        else
          value = string.Empty;
        if (!(this.altText != value))
          return;
        this.altText = value;
        foreach (XRibbonElement xRibbonElement in this.SyncElements)
          ((BackstageTabElement) xRibbonElement).AltText = value;
      }
    }

    internal bool ShowImage
    {
      get
      {
        return this.licenseRegion;
      }
      set
      {
        if (this.licenseRegion == value)
          return;
        this.licenseRegion = value;
        foreach (XRibbonElement syncElement in this.SyncElements)
          ((BackstageTabElement) syncElement).LicenseRegion = value;
      }
    }

    internal Control ImageRelation
    {
      get
      {
        return this.glyph;
      }
      set
      {
        // Comparison is by reference, so assigning the same control again does not update the
        // synced elements.
        if (this.glyph == value)
          return;
        this.glyph = value;
        foreach (XRibbonElement syncElement in this.SyncElements)
          ((BackstageTabElement) syncElement).Glyph = this.glyph;
      }
    }
    internal event EventHandler MouseEntered;
    internal event EventHandler MouseLeft;

    /// <summary>
    /// Returns the combined subscriber delegate, or null when nothing has subscribed.
    /// </summary>
    internal EventHandler InitializeComponent() => this.MouseEntered;

    internal EventHandler GetMouseLeaveHandler() => this.MouseLeft;
  }
}
