/*
 * A borderless list box whose items are painted by an IOwnerDrawItem passed to the constructor.
 * Clicking an item or pressing Return calls that drawer's Picked and then closes the
 * ToolStripDropDown that hosts the list, if there is one.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
    class DropDownListBox : ListBox
    {
        private Support.IOwnerDrawItem listDraw;

        public DropDownListBox( Support.IOwnerDrawItem listDraw ) : base( )
        {
            this.listDraw = listDraw;
            this.BorderStyle = BorderStyle.None;
            // Caps the list at 130 by 150 pixels so the drop-down stays small however many items
            // it holds.
            this.MaximumSize = new System.Drawing.Size( 130, 150 );
        }

        [
        System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden ),
        System.ComponentModel.Browsable( false )
        ]
        public new ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }

        protected override void OnDrawItem( DrawItemEventArgs e )
        {
            // Nothing is painted when there is no item to draw (Index -1) or no drawer was given.
            // The selected flag lets the drawer highlight the current item.
            if( e.Index != -1 && listDraw != null )
                listDraw.DrawItem( e.Graphics,
                                   e.Bounds,
                                   e.Index,
                                   ( e.State & DrawItemState.Selected ) != 0 );
        }

        protected override void OnKeyDown( KeyEventArgs e )
        {
            base.OnKeyDown( e );
            // Return is sent through OnClick so a keyboard pick takes the same path as a mouse
            // pick.
            if( e.KeyCode == System.Windows.Forms.Keys.Return )
                OnClick( System.EventArgs.Empty );
        }

        protected override void OnClick( EventArgs e )
        {
            base.OnClick( e );

            OnPicked( e );
        }

        protected virtual void OnPicked( EventArgs e )
        {
            if( listDraw != null )
                listDraw.Picked( );
            if( this.Parent is ToolStripDropDown )
                ( (ToolStripDropDown)this.Parent ).Close( );
        }
    }
}
