/*
 * Defines the base types shared by devices and by the message dispatch chain. DeviceBase keeps the
 * container a device belongs to, and InputDeviceBase adds a test for whether a message belongs to
 * the mouse, keyboard or gesture device. DispatchStage is one link in a chain: its Import delegate
 * receives a message and runs InnerProcess, which by default calls every handler attached to
 * Processed. Stages joined by subscribing one stage's Import to another stage's Processed
 * therefore pass each message onward in order.
 */
using System;
using System.Reflection.Emit;
using GrapeCity.Framework.Views;
#pragma warning disable 162

    internal abstract class DeviceBase
    {
        #region フィールド
        /// <summary>
        /// Set only in the constructor, with no null check.
        /// </summary>
        private IElementContainer _owner;
        #endregion

        #region コンストラクタ
        public DeviceBase(IElementContainer owner)
        {
            _owner = owner;
        }
        #endregion

        #region プロパティ
        public IElementContainer Owner
        {
            get
            {
                return _owner;
            }
        }
        #endregion
    }

    internal abstract class InputDeviceBase :
        DeviceBase
    {
        /// <summary>
        /// True when any of the three device tests claims the message. The tests run left to right
        /// and stop at the first match.
        /// </summary>
        public static bool IsInputMessage(ElementMessage a)
        {
            return MouseDevice.IsMouseMessage(a) || KeyboardDevice.IsKeyboardMessage(a) ||
                GestureDevice.IsGestureMessage(a);
        }

	#region コンストラクタ
	internal InputDeviceBase(IElementContainer a)
		: base(a)
	{
	
	}
	#endregion

	}

	internal abstract class DispatchStage
    {
        #region フィールド
        /// <summary>
        /// Bound to ProcessMessage in the constructor. A preceding stage subscribes this delegate
        /// to its own Processed event to feed messages into this stage.
        /// </summary>
        internal MessageHandler Import;
        /// <summary>
        /// Holds the Processed subscribers, which are the next stages. It is written only through
        /// Interlocked.CompareExchange in the accessors.
        /// </summary>
        private MessageHandler Link;
        #endregion

        #region コンストラクタ
        public DispatchStage()
        {
            Import = new MessageHandler(ProcessMessage);
        }
        #endregion

        #region イベント管理
        internal event MessageHandler Processed
        {
            add
            {
                MessageHandler del_local,
                    del_orig = Link,
                    del_value = value;
                // Lock-free add: combine with the value that was read, then swap only if the field
                // still holds that value. If another thread changed it in the meantime, retry with
                // the fresh value.
                do
                {
                    del_local = del_orig;
                    MessageHandler del_cal = (MessageHandler)
#pragma warning disable 618
                        Delegate.Combine(del_local, del_value);
#pragma warning restore 618

                    del_orig = System.Threading.Interlocked.CompareExchange(ref Link, del_cal, del_local);
                }
                while (del_orig != del_local);
            }
            remove
            {
                MessageHandler del_local,
                    del_orig = Link,
                    del_value = value;
                do
                {
                    del_local = del_orig;
                    MessageHandler del_cal = (MessageHandler)
#pragma warning disable 618
                        Delegate.Remove(del_local, del_value);
#pragma warning restore 618
                    del_orig = System.Threading.Interlocked.CompareExchange(ref Link, del_cal, del_local);
                }
                while (del_orig != del_local);
            }
        }
        
        /// <summary>
        /// The sender argument a is ignored; only the message args go on to InnerProcess.
        /// </summary>
        private void ProcessMessage(DispatchStage a, MessageEventArgs b)
        {
            InnerProcess(b);
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Derived stages override this and call base to continue the chain. Skipping the base call
        /// stops the message at that stage.
        /// </summary>
        protected virtual void InnerProcess(MessageEventArgs a)
        {
            if (Link != null)
                Link(this, a);
        }
        #endregion
    }
		#pragma warning restore 162
