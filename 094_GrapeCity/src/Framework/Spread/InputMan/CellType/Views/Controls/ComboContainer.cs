using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel.Design;

#if !GC_ONLY
using FarPoint.Win;
#endif

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// provides a special container component support being showed by dropping down
    /// </summary>
    internal class ComboContainer : Control
    {
        private DropDownHolder _holder;
        private bool _syncDataWhenCloseDialog;
        private IElement _dropDownElement;

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboContainer"/> class.
        /// </summary>
        public ComboContainer()
        {

        }
        #endregion

        #region feature
        #region property
        /// <summary>
        /// Gets or sets the holder to show components inside.
        /// </summary>
        protected DropDownHolder Holder
        {
            get
            {
                if (_holder == null)
                {
                    _holder = CreateDropDownHolder();
                    if (_holder == null)
                    {
                        throw new ArgumentNullException("Holder", "Holder of the ComboContainer can not be null.");
                    }

                    OnHolderCreated(EventArgs.Empty);
                }

                return _holder;
            }
            set { _holder = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether holder shows shadow when it has been dropped down.
        /// </summary>
        public bool ShowDropDownShadow
        {
            get { return this.Holder.ShowShadow; }
            set { this.Holder.ShowShadow = value; }
        }

        /// <summary>
        /// Gets or sets dropped down element.
        /// </summary>
        protected IElement DroppedDownElement
        {
            get
            {
                if (_dropDownElement == null)
                {
                    _dropDownElement = CreateDropDownElement();
                    if (_dropDownElement == null)
                    {
                        throw new ArgumentNullException("Dropped element can not be null");
                    }
                }

                return _dropDownElement;
            }
        }

        /// <summary>
        /// gets a value indicating whether combo container is dropping down.
        /// </summary>
        public bool IsDropped
        {
            get
            {
                return _holder == null ? false : _holder.DroppedDown;
            }
        }

        /// <summary>
        /// Gets or sets a value indictating whether need to synchronize data after closing dialog.
        /// </summary>
        protected bool SyncDataWhenCloseDialog
        {
            get { return _syncDataWhenCloseDialog; }
            set { _syncDataWhenCloseDialog = value; }
        }
        #endregion
        #endregion

        #region event

        #endregion

        #region method
        #region public method
        /// <summary>
        /// open down to show itself.
        /// </summary>
        public virtual void PerformDropDown()
        {
            this.Holder.Show(DroppedDownElement);
        }

        /// <summary>
        /// close down without synchronizing data.
        /// </summary>
        public virtual void PerformCloseUp()
        {
            PerformCloseUp(false);
        }

        /// <summary>
        /// close down to hide itself and to sync data if needed.
        /// </summary>
        /// <param name="syncData"><see cref="true"/> if need to synchronize data, otherwise <see cref="false"/>.</param>
        public virtual void PerformCloseUp(bool syncData)
        {
            _syncDataWhenCloseDialog = syncData;
            Holder.Hide();
        }
        #endregion
        #endregion

        #region event handler

        #endregion

        #region override
        /// <summary>
        /// Creates visual element to be dropped down
        /// Notes: not null is returned
        /// </summary>
        /// <returns>created visual element</returns>
        protected virtual IElement CreateDropDownElement()
        {
            return null;
        }

        /// <summary>
        /// Creates <see cref="DropDownHolder"/> to show <see cref="IElement"/> inside.
        /// </summary>
        /// <returns><see cref="DropDownHolder"/> to hold <see cref="IElement"/>.</returns>
        protected virtual DropDownHolder CreateDropDownHolder()
        {
            return new DropDownHolder(this);
        }

        /// <summary>
        /// Provides a way to customize drop down part of the combo editor.
        /// </summary>
        /// <param name="direction">drop down direction</param>
        /// <param name="alignment">drop down alignment</param>
        protected void SetDropDownDirection(DropDownDirection direction,
            DropDownAlignment alignment)
        {
            DropDownHolder holder = Holder;
            holder.Direction = direction;
            holder.Alignment = alignment;
        }
        #endregion

        /// <summary>
        /// Initialization work while creating drop down holder, in charge of descendant classes
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnHolderCreated(EventArgs e)
        {
            //register events
            DropDownHolder holder = Holder;
            holder.Opening += new System.ComponentModel.CancelEventHandler(holder_Opening);
            holder.Opened += new EventHandler(holder_Opened);
            holder.Closing += new System.ComponentModel.CancelEventHandler(holder_Closing);
            holder.Closed += new EventHandler(holder_Closed);
        }

        /// <summary>
        ///  Finalization work while disposing drop down holder, in charge of descendant classes
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnHolderDisposing(EventArgs e)
        {
            DropDownHolder holder = Holder;
            holder.Opening -= new System.ComponentModel.CancelEventHandler(holder_Opening);
            holder.Opened -= new EventHandler(holder_Opened);
            holder.Closing -= new System.ComponentModel.CancelEventHandler(holder_Closing);
            holder.Closed -= new EventHandler(holder_Closed);
        }

        /// <summary>
        /// Occur before the holder shows.
        /// </summary>
        /// <param name="e"><see cref="System.ComponentModel.CancelEventArgs"/>.</param>
        protected virtual void OnHolderOpening(System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Occur after the holder showed.
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/>.</param>
        protected virtual void OnHolderOpened(EventArgs e)
        {

        }

        /// <summary>
        /// Occur before the holder closes.
        /// </summary>
        /// <param name="e"><see cref="System.ComponentModel.CancelEventArgs"/>.</param>
        protected virtual void OnHolderClosing(System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Occur after the holder closes.
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/>.</param>
        protected virtual void OnHolderClosed(EventArgs e)
        {

        }

        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            if (e.KeyData == Keys.F4
                || e.KeyData == (Keys.Control | Keys.Down)
                || e.KeyData == (Keys.Alt | Keys.Down))
            {
                if (IsDropped)
                {
                    PerformCloseUp(true);
                }
                else
                {
                    PerformDropDown();
                }
                context.Handled = true;
            }
            else if (e.KeyData == Keys.Escape && IsDropped)
            {
                //when drop down
                //hide drop down by escape key
                PerformCloseUp(false);
                context.Handled = true;
            }

            base.OnPreviewKeyDown(e, context);
        }

        #region override

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._holder != null)
                {
                    OnHolderDisposing(EventArgs.Empty);
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region event
        private void holder_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnHolderOpening(e);
        }

        private void holder_Opened(object sender, EventArgs e)
        {
            OnHolderOpened(e);
        }

        private void holder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnHolderClosing(e);
        }

        private void holder_Closed(object sender, EventArgs e)
        {
            OnHolderClosed(e);
        }
        #endregion event
    }
}
