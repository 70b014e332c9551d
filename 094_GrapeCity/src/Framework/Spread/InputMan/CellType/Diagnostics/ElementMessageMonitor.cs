/*
 * Watches the messages sent to one element. It joins the element as an attachment and raises
 * MessageMonitored for each message, then passes the message on so normal handling still takes
 * place. To pass it on, it asks the owner for another message processor through QueryBase, and
 * during that request its own Query answers nothing, so the owner cannot hand back the monitor
 * itself. If no other processor is found, the message's default translator handles it against the
 * owner.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;

    internal class ElementMessageMonitor : IElementAttachment, IChaos, IElementMessageProcessor
    {
        private IElement _owner;
        /// <summary>
        /// True only while QueryBase is asking the owner; it makes Query return default so the
        /// monitor hides itself from that lookup.
        /// </summary>
        private bool _queryBase;

        public IElement Owner
        {
            get { return _owner; }
        }

        public ElementMessageMonitor()
        {
        }

        /// <summary>
        /// Accepts a single owner; a second Attach throws even for the same element, so Detach must
        /// come first.
        /// </summary>
        public void Attach(IElement element)
        {
            if (_owner == null)
                _owner = element;
            else
                throw new Exception("The monitor cannot atttched to multi-owner!");
        }

        /// <summary>
        /// Clears the owner whatever element is passed.
        /// </summary>
        public void Detach(IElement element)
        {
            _owner = null;
        }
        public void Process(ElementMessage message, object arguments, ElementMessageContext context)
        {
            // Listeners see the message before any processor handles it.
            if (MessageMonitored != null)
                MessageMonitored(this, new ElementMessageEventArgs(message));

            IElementMessageProcessor processor = QueryBase<IElementMessageProcessor>();
            if (processor != null)
                processor.Process(message, arguments, context);
            else
                message.DefaultTranslator.Translate(new DispatchingElementMessage(message, arguments, context), _owner);
        } 

        /// <summary>
        /// Offers this monitor only as IElementMessageProcessor and only outside QueryBase; every
        /// other type gets default.
        /// </summary>
        public T Query<T>()
        {
            if (_queryBase) return default(T);
            if (typeof(T) == typeof(IElementMessageProcessor))
                return (T)(object)this;
            return default(T);
        }

        public T QueryBase<T>()
        {
            T result;
            if (_owner != null)
            {
                // Set before the owner is queried and reset in finally even if the query throws,
                // so later Query calls can find the monitor again.
                _queryBase = true;
                try
                {
                    result = ((IChaos)_owner).Query<T>();
                }
                finally
                {
                    _queryBase = false;
                }
            }
            else
            {
                // With no owner, the is-test on null fails, so this branch yields default(T).
                if (_owner is T)
                    return (T)(object)_owner;
                else
                    return default(T);
            }
            return result;
        }

        public event ElementMessageEventHandler MessageMonitored;
    }

    /// <summary>
    /// Carries the processed message to MessageMonitored handlers.
    /// </summary>
    internal class ElementMessageEventArgs : EventArgs
    {
        // Fields...
        private ElementMessage _message;

        // Properties...
        public ElementMessage Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public ElementMessageEventArgs(ElementMessage message)
        {
            _message = message;
        }
    }
}
