/*
 * Carries the data for a LinkClicked event: the LinkData and the mouse button that released the
 * link, or MouseButtons.None when the single-argument constructor is used, as for the Enter key.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// 链接单击事件数据
/// </summary>
internal class LinkLabelEventArgs : EventArgs
{
    private readonly MouseButtons _button;
    private readonly object _linkData;

    public LinkLabelEventArgs(object linkData)
        : this(linkData, MouseButtons.None)
    {
    }

    public LinkLabelEventArgs(object linkData, MouseButtons button)
    {
        _linkData = linkData;
        _button = button;
    }

    public MouseButtons Button
    {
        get
        {
            return _button;
        }
    }

    public object LinkData
    {
        get
        {
            return _linkData;
        }
    }
}
