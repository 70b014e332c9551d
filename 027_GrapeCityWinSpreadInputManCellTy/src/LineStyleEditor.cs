/*
 * A drop-down property editor for LineStyle values. EditValue opens a LineStyleListBox subclass in
 * the editor service's drop-down and blocks until it closes, then returns that list's Value. The
 * list starts with the current value, a mouse click or Enter replaces it with the selected item,
 * and Escape leaves it as it was. The class field holds the editor service only for the duration
 * of one EditValue call, so the click handler can close the drop-down. PaintValue maps each
 * LineStyle onto a renderer style and dash pair and draws a sample line.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using System.Drawing;
using System.Resources;
using GrapeCity.Framework.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 線のスタイルのエディタ
    /// </summary>
    public class LineStyleEditor : UITypeEditor
    {
        /// <summary>
        /// Set at the start of EditValue and cleared after the drop-down closes; it is null outside
        /// an edit.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService _service;

        /// <summary>
        /// エディタの編集方法を取得する
        /// </summary>
        /// <param name="context">指定された書式コンテキスト(System.ComponentModel.ITypeDescriptorContext)。</param>
        /// <returns>現在のエディタ編集スタイル値(UITypeEditorEditStyle)。エディタ編集スタイル値が指定されていない場合は、UITypeEditorEditStyle.None</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Every context gets the drop-down style; EditValue falls back to the base behaviour
            // for non-LineStyle properties.
            return UITypeEditorEditStyle.DropDown;
        }
        /// <summary>
        /// このエディタが指定したオブジェクトのグラフィックス表示をサポートしているかどうかを示す値を取得する
        /// </summary>
        /// <param name="context">指定された書式コンテキスト(System.ComponentModel.ITypeDescriptorContext)。</param>
        /// <returns>このオブジェクトがGetPaintValue メソッドをサポートしている場合はtrue、そうでない場合はfalse。</returns>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Painting is declined when there is no context or property descriptor, and also for a
            // LineStyle property itself; other property types get the base answer.
            if (context == null || context.PropertyDescriptor == null || context.PropertyDescriptor.PropertyType == typeof(LineStyle))
            {
                return false;
            }

            return base.GetPaintValueSupported(context);
        }

        /// <summary>
        /// 指定されたオブジェクトの値をペイントする
        /// </summary>
        /// <param name="e">描画するオブジェクト、描画する四角形、および描画に使用するデバイスコンテキストを設定し、PaintValue が使用するメソッドを格納する System.Drawing.Design.PaintValueEventArgs。</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            // The defaults are a single line with a custom dash. The dash cases change only the
            // dash and keep Single, while None, Double, Hatch, Wave and ZigZag change only the
            // style and keep Custom. A value matched by no case draws as Single with Custom.
            Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
            Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash dash = LineDash.Custom;
            // The cast assumes e.Value is a boxed LineStyle.
            switch ((LineStyle)e.Value)
            {
                case LineStyle.None:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
                    break;
                case LineStyle.Solid:
                    dash = LineDash.Solid;
                    break;
                case LineStyle.Dot:
                    dash = LineDash.Dotted;
                    break;
                case LineStyle.Dash:
                    dash = LineDash.Dashed;
                    break;
                case LineStyle.DashDot:
                    dash = LineDash.DashDot;
                    break;
                case LineStyle.DashDotDot:
                    dash = LineDash.DashDotDot;
                    break;
                case LineStyle.Double:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
                    break;
                case LineStyle.Hatch:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Hatch;
                    break;
                case LineStyle.Wave:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Wave;
                    break;
                case LineStyle.ZigZag:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.ZigZag;
                    break;
            }
            GridRender render = new GridRender();
            render.BeginDraw(e.Graphics);
            {

                // The line runs through the vertical middle of the swatch, inset 2 pixels on each
                // side: bounds at Left 0, Top 0, Width 20, Height 13 give a line from (2,6) to
                // (18,6).
                render.DrawHorizontalLine(new Point(e.Bounds.Left + 2, e.Bounds.Top + e.Bounds.Height / 2), new Point(e.Bounds.Right - 2, e.Bounds.Top + e.Bounds.Height / 2), ls, dash, SystemColors.WindowText);
            }
            render.EndDraw();
        }


        /// <summary>
        /// 値を編集し、編集後の値を返す
        /// </summary>
        /// <param name="context">指定された書式コンテキスト(System.ComponentModel.ITypeDescriptorContext)。</param>
        /// <param name="provider">正常に編集するために必要なサービスを取得するために使用する System.IServiceProvider。</param>
        /// <param name="value">編集している項目のオブジェクト。</param>
        /// <returns>エディタで編集したオブジェクト。</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Only properties typed exactly as LineStyle get the drop-down list; anything else
            // goes to the base editor.
            if (context == null || context.PropertyDescriptor == null || context.PropertyDescriptor.PropertyType != typeof(LineStyle))
            {
                return base.EditValue(context, provider, value);
            }

            _service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (_service == null)
            {
                // Without a drop-down service no list is shown and null is returned.
                return null;
            }

            myLineStyleListBox listBox = new myLineStyleListBox(_service);
            listBox.BorderStyle = BorderStyle.None;
            // Preselecting the incoming value highlights the current style when the list opens.
            listBox.SelectedItem = value;

            // The height fits every item without scrolling: an item height of 13 with 10 items
            // gives 130 pixels, at a fixed width of 200.
            listBox.Size = new Size(200, listBox.ItemHeight * listBox.Items.Count);
            // Value is seeded with the incoming value, so closing without a click or Enter (for
            // example with Escape) returns the value unchanged.
            listBox.Value = value;

            // The list's OnMouseClick stores the selection before raising MouseClick, so by the
            // time this handler closes the drop-down, Value already holds the new choice.
            listBox.MouseClick += new MouseEventHandler(LineStylePicker_MouseClick);
            // This call does not return until CloseDropDown is called, either from the click
            // handler or from the list's own Enter and Escape handling.
            _service.DropDownControl(listBox);

            listBox.MouseClick -= new MouseEventHandler(LineStylePicker_MouseClick);
            // Clearing the service after the drop-down closes leaves the editor without state
            // between edits.
            _service = null;

            return listBox.Value;
        }
        /// <summary>
        /// Carries the edit result in Value and closes the drop-down from the keyboard through the
        /// service it was given.
        /// </summary>
        private class myLineStyleListBox : LineStyleListBox
        {
            private IWindowsFormsEditorService service;
            private object _value;

            public myLineStyleListBox(IWindowsFormsEditorService service)
            {
                this.service = service;
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Escape, with no modifier keys, closes the list without touching _value, so the
                // seeded original value is returned.
                if ((keyData & Keys.KeyCode) == Keys.Escape && (keyData & Keys.Modifiers) == 0)
                {
                    CloseDrop();
                    return true;
                }
                else if ((keyData & Keys.KeyCode) == Keys.Return && (keyData & Keys.Modifiers) == 0)
                {
                    // Enter with no modifiers commits the highlighted item before closing.
                    _value = SelectedItem;
                    CloseDrop();
                    return true;
                }
                return base.ProcessDialogKey(keyData);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                // Storing the selection before calling the base method matters, because the base
                // raises MouseClick and the editor's handler closes the drop-down.
                this.Value = SelectedItem;
                base.OnMouseClick(e);
            }

            private void CloseDrop()
            {
                if (service != null)
                {
                    service.CloseDropDown();
                }
            }

            public object Value
            {
                get
                {
                    return _value;
                }
                set
                {
                    this._value = value;
                }
            }
        }
        private void CloseDropDown()
        {
            if (_service != null)
            {
                _service.CloseDropDown();
            }
        }
        
        private void LineStylePicker_MouseClick(object sender, MouseEventArgs e)
        {
            // Only clicks from the list close the drop-down, and only while an edit is in
            // progress.
            if ((sender is LineStyleListBox) && (_service != null))
            {
                _service.CloseDropDown();
            }
        }
    }
}
