/*
 * Carries the editor text before and after a change made by a UI operation or a method call,
 * together with the kind of operation.
 */
using System;

namespace GrapeCity.Win.Views
{
    // this class intend for internal code
    internal class OperatedTextByUIOrMethodEventArgs : EventArgs
    {
        /// <summary>
        /// The fields are public and writable, so handlers can read or change them directly.
        /// </summary>
        public string TextBeforeOperation;
        public string TextAfterOperation;
        public UIOrMethodOperationType UIOrMethodOperationType;

        /// <summary>
        /// With no operation type given, it is set to None.
        /// </summary>
        public OperatedTextByUIOrMethodEventArgs(string textBeforeOperation, string textAfterOperation)
        {
            TextBeforeOperation = textBeforeOperation;
            TextAfterOperation = textAfterOperation;
            this.UIOrMethodOperationType = UIOrMethodOperationType.None;
        }

        public OperatedTextByUIOrMethodEventArgs(string textBeforeOperation, string textAfterOperation, UIOrMethodOperationType uiOrMethodOperationType)
        {
            TextBeforeOperation = textBeforeOperation;
            TextAfterOperation = textAfterOperation;
            this.UIOrMethodOperationType = uiOrMethodOperationType;
        }
    }
}
