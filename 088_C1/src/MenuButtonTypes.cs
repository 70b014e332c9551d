/*
 * Wraps ribbon button and check box elements so that one set of settings is held once and applied
 * to every element in SyncElements. Each property setter stores its value in a field and writes it
 * to every synced element. InitializeElement copies all the stored fields onto a given element
 * before handing it to the base class. The check-box subclass adds a checked state that follows
 * the same pattern. The event getters return each event's current delegate, or null when no
 * handler is attached.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Ribbon;

/// <summary>
/// Ribbon上のボタン項目です。
/// ボタンのクリック操作やリンクとして動作します。
/// </summary>
internal class LicenseDialog4 : SharedItem
{
    private string text = string.Empty;
    private string keyTip = string.Empty;
    private int imageIndex;
    /// <summary>
    /// Starts at 150 and is written to ButtonPaddingY of each synced element.
    /// </summary>
    private int OkButton = 150;
    private string HeaderText = string.Empty;
    private Keys HeaderIcon;
    /// <summary>
    /// Defaults to true, so elements allow drop-downs unless this is set otherwise.
    /// </summary>
    private bool BodyPanel = true;

    /// <summary>
    /// MenuButtonを指定したRibbonButtonをラップしたインスタンスを初期化します。
    /// </summary>
    /// <param name="item">RibbonButton</param>
    internal LicenseDialog4( XRibbonButton item ) : base( item )
    { }

    /// <summary>
    /// Casts e to XRibbonButton, so any other element type throws InvalidCastException; every
    /// stored field is written before base.InitializeElement runs.
    /// </summary>
    internal override void InitializeElement( XRibbonElement e )
    {
        XRibbonButton button = (XRibbonButton)e;
        button.Text = text;
        button.DescriptionText = keyTip;
        button.ButtonPaddingX = imageIndex;
        button.ButtonPaddingY = OkButton;
        button.ShortcutText = HeaderText;
        button.ShortcutKeys = HeaderIcon;
        button.IsDropDownAllowed = BodyPanel;
        base.InitializeElement( e );
    }

    internal bool IsEnabled2
    {
        get { return BodyPanel; }
        set
        {
            // Skipping equal values avoids rewriting every synced element when nothing has
            // changed.
            if ( BodyPanel != value )
            {
                BodyPanel = value;
                foreach ( XRibbonElement item in SyncElements )
                {
                    item.IsDropDownAllowed = value;
                }
            }
        }
    }

    /// <summary>
    /// テキストを指定、もしくは取得します。
    /// </summary>
    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            if ( text != value )
            {
                text = value;
                // The foreach casts each synced element to XRibbonButton as it enumerates.
                foreach ( XRibbonButton item in SyncElements )
                {
                    item.Text = value;
                }
            }
        }
    }

    /// <summary>
    /// カテゴリ名を指定、取得します。nullは設定不能で、string.Emptyに変換されます。
    /// </summary>
    internal string ToolTipText
    {
        get { return keyTip; }
        set
        {
            // Non-null values are upper-cased in the current culture before the comparison, so
            // setting "file" stores "FILE", and a later set of "File" matches and changes nothing.
            if ( value != null )
            {
                value = value.ToUpper( CultureInfo.CurrentCulture );
            }
            else
            {
                // Null becomes empty, so the getter never returns null.
                value = string.Empty;
            }
            if ( keyTip != value )
            {
                keyTip = value;
                foreach ( XRibbonButton item in SyncElements )
                {
                    item.DescriptionText = value;
                }
            }
        }
    }

    /// <summary>
    /// 通常イメージを表示するImageListのイメージインデックスの値を指定、もしくは取得します。
    /// </summary>
    internal int Index
    {
        get { return imageIndex; }
        set
        {
            if ( imageIndex != value )
            {
                imageIndex = value;
                foreach ( XRibbonButton item in SyncElements )
                {
                    item.ButtonPaddingX = value;
                }
            }
        }
    }

    /// <summary>
    /// 大きいイメージを表示するImageListのイメージインデックスの値を指定、もしくは取得します。
    /// </summary>
    internal int IsChecked
    {
        get { return OkButton; }
        set
        {
            if ( OkButton != value )
            {
                OkButton = value;
                foreach ( XRibbonButton item in SyncElements )
                {
                    item.ButtonPaddingY = value;
                }
            }
        }
    }

    internal string IsEnabled
    {
        get { return HeaderText; }
        set
        {
            // Null is stored as empty, so setting null when the value is already empty changes
            // nothing.
            if ( value == null )
            {
                value = string.Empty;
            }

            if ( HeaderText != value )
            {
                HeaderText = value;
                foreach ( XRibbonButton item in SyncElements )
                {
                    item.ShortcutText = value;
                }
            }
        }
    }

    /// <summary>
    /// ショートカットキーの値を指定、もしくは取得します。
    /// </summary>
    internal Keys IsVisible
    {
        get { return HeaderIcon; }
        set
        {
            // Unlike the other setters in LicenseDialog4, this one writes to all synced elements
            // even when the value is unchanged.
            HeaderIcon = value;
            foreach ( XRibbonButton item in SyncElements )
            {
                item.ShortcutKeys = value;
            }
        }
    }

    internal event EventHandler MouseEntered;
    internal event EventHandler MouseLeft;
    internal event EventHandler<C1.Win.Ribbon.DrawItemEventArgs> DrawItemRequested;
    internal event EventHandler<C1.Win.Ribbon.MeasureItemEventArgs> MeasureItemRequested;

    /// <summary>
    /// Returns the delegate of MouseEntered, which can only be invoked or read inside this class;
    /// the result is null when no handler is attached.
    /// </summary>
    internal EventHandler GetMouseEnterHandler()
    {
        return MouseEntered;
    }

    internal EventHandler GetMouseLeaveHandler()
    {
        return MouseLeft;
    }

    internal EventHandler<C1.Win.Ribbon.MeasureItemEventArgs> GetMeasureItemHandler()
    {
        return MeasureItemRequested;
    }

    internal EventHandler<C1.Win.Ribbon.DrawItemEventArgs> GetDrawItemHandler()
    {
        return DrawItemRequested;
    }
}

/// <summary>
/// Ribbon上のチェックボタン項目です。
/// </summary>
internal class SharedCheckBox : LicenseDialog4
{
    /// <summary>
    /// False by default, so InitializeElement leaves the checked state of a new element untouched.
    /// </summary>
    private bool check;

    /// <summary>
    /// MenuCheckButtonを指定したRibbonCheckButtonをラップしたインスタンスを初期化します。
    /// </summary>
    /// <param name="item">RibbonButtonのサブクラス</param>
    internal SharedCheckBox( XRibbonCheckBox item )
        : base( item )
    { }

    internal override void InitializeElement( XRibbonElement e )
    {
        // Only a true state is written; a false state leaves the element as it is before the
        // button settings are applied.
        if ( check )
        {
            ( (XRibbonCheckBox)e ).CheckButton.Checked = true;
        }
        base.InitializeElement( e );
    }


    /// <summary>
    /// 初期状態でチェック状態の場合利用します。RibbonCheckButton.Checkedを設定しなくて済みます。
    /// </summary>
    internal new bool MouseLeft
    {
        // This property hides the inherited MouseLeft event; each assignment writes Checked to
        // every synced check box, even when the value is unchanged.
        get { return check; }
        set
        {
            check = value;
            foreach ( XRibbonCheckBox item in SyncElements )
            {
                item.CheckButton.Checked = value;
            }
        }
    }

    /// <summary>
    /// Hides the base MouseEntered event, so handlers added through a SharedCheckBox reference are
    /// returned by this class's GetMouseEnterHandler and not by the base version.
    /// </summary>
    internal new event EventHandler MouseEntered;

    internal new EventHandler GetMouseEnterHandler()
    {
        return MouseEntered;
    }
}
