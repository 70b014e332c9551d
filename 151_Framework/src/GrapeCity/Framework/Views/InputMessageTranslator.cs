namespace GrapeCity.Framework.Views
{
    using System;

    /// <summary>
    /// Maps each registered input message onto the matching IInputable method. Targets implementing
    /// IChaos are asked for IInputable through Query, while other targets must implement it
    /// directly; a target with neither receives nothing. Input messages of MouseDevice, KeyboardDevice
    /// and GestureDevice are registered with it.
    /// </summary>
    internal class InputMessageTranslator : MessageTranslator
    {
        #region MessageTranslator Members

        public void Translate(MessageEventArgs m, object obj)
        {
            IInputable action = null;
            if (obj is IChaos)
            {
                action = (obj as IChaos).Query<IInputable>();
            }
            else
            {
                action = obj as IInputable;
            }
            // Messages outside the input ranges are ignored even when the target is inputable.
            if (action != null && InputDeviceBase.IsInputMessage(m.Message))
            {
                if (MouseDevice.IsMouseMessage(m.Message))
                {
                    if (m.Message == MouseDevice.MouseDownMessage)
                    {
                        action.MouseDown(m.Arguments as System.Windows.Forms.MouseEventArgs, m.Context);
                    }
                    else if (m.Message == MouseDevice.MouseUpMessage)
                    {
                        action.MouseUp(m.Arguments as System.Windows.Forms.MouseEventArgs, m.Context);
                    }
					else if (m.Message == MouseDevice.MouseMoveMessage)
					{
						action.MouseMove(m.Arguments as System.Windows.Forms.MouseEventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseWheelMessage)
					{
						action.MouseWheel(m.Arguments as System.Windows.Forms.MouseEventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseClickMessage)
					{
						action.MouseClick(m.Arguments as System.Windows.Forms.MouseEventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseDoubleClickMessage)
					{
						action.MouseDoubleClick(m.Arguments as System.Windows.Forms.MouseEventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseCaptureChangedMessage)
					{
						// CaptureChanged is registered with MouseEventArgs but passed on as plain
						// EventArgs.
						action.MouseCaptureChanged(m.Arguments as System.EventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseHoverMessage)
					{
						action.MouseHover(m.Arguments as System.EventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseEnterMessage)
					{
						action.MouseEnter(m.Arguments as System.EventArgs, m.Context);
					}
					else if (m.Message == MouseDevice.MouseLeaveMessage)
					{
						action.MouseLeave(m.Arguments as System.EventArgs, m.Context);
					}
				}
                else if (KeyboardDevice.IsKeyboardMessage(m.Message))
                {
                    if (m.Message == KeyboardDevice.KeyDownMessage)
                    {
                        action.KeyDown(m.Arguments as System.Windows.Forms.KeyEventArgs, m.Context);
                    }
                    else if (m.Message == KeyboardDevice.KeyUpMessage)
                    {
                        action.KeyUp(m.Arguments as System.Windows.Forms.KeyEventArgs, m.Context);
                    }
					else if (m.Message == KeyboardDevice.KeyPressMessage)
					{
						action.KeyPress(m.Arguments as System.Windows.Forms.KeyPressEventArgs, m.Context);
					}
					else if (m.Message == KeyboardDevice.GotFocusMessage)
					{
						action.GotFocus(m.Arguments as System.EventArgs, m.Context);
					}
					else if (m.Message == KeyboardDevice.LostFocusMessage)
					{
						action.LostFocus(m.Arguments as System.EventArgs, m.Context);
					}
				}
                else if (GestureDevice.IsGestureMessage(m.Message))
                {
                    if (m.Message == GestureDevice.GestureNotifyMessage)
                    {
                        action.GestureNotify(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.GestureBeginMessage)
                    {
                        action.GestureBegin(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.GestureEndMessage)
                    {
                        action.GestureEnd(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.PanBeginMessage)
                    {
                        action.PanBegin(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.PanMessage)
                    {
                        action.Pan(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.PanEndMessage)
                    {
                        action.PanEnd(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.PressAndTapMessage)
                    {
                        action.PressAndTap(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.RotateBeginMessage)
                    {
                        action.RotateBegin(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.RotateMessage)
                    {
                        action.Rotate(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.RotateEndMessage)
                    {
                        action.RotateEnd(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.TwoFingerTapMessage)
                    {
                        action.TwoFingerTap(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.ZoomBeginMessage)
                    {
                        action.ZoomBegin(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.ZoomMessage)
                    {
                        action.Zoom(m.Arguments as GestureEventArgs, m.Context);
                    }
                    else if (m.Message == GestureDevice.ZoomEndMessage)
                    {
                        action.ZoomEnd(m.Arguments as GestureEventArgs, m.Context);
                    }
                }
            }
        }

        #endregion
    }

}
