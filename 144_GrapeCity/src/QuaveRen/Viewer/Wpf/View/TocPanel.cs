/*
 * Provides a templated panel that finds its TreeView template part when the template is applied
 * and exposes that tree's selected item within the assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [TemplatePart(Name = "TreeView", Type = typeof(TreeView))]
    [DesignTimeVisible(false)]
    public class TocPanel : Control
    {
        private const string TreeView = "TreeView";
        private TreeView _treeView;

        public TocPanel()
        {
            DefaultStyleKey = typeof(TocPanel);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _treeView = GetTemplateChild(TreeView) as TreeView;
        }

        /// <summary>
        /// This requires the template to have been applied with a TreeView part, because otherwise
        /// _treeView is null.
        /// </summary>
        internal object SelectedItem => _treeView.SelectedItem;
    }
}
