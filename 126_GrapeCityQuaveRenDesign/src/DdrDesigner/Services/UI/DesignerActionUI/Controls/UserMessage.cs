/*
 * Holds a message kind, its text and the control it concerns, with value semantics. The
 * constructor throws if the control is null. Equality, the operators and the hash code use only
 * the kind and the text, so two messages about different controls compare equal.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    /// <summary>
    ///   Contains information about the message or error message.
    /// </summary>
    public struct UserMessage
    {
        private readonly MessageKind _kind;
        private readonly string _message;
        private readonly Control _affectedControl;

        /// <summary>
        /// This is the default value, with the default kind, a null message and a null control; it
        /// never passes through the constructor's null check.
        /// </summary>
        public static UserMessage None;

        public UserMessage( MessageKind kind, string message, Control affectedControl )
        {
            if (affectedControl == null)
            {
                throw new ArgumentNullException(nameof (affectedControl));
            }

            _affectedControl = affectedControl;
            _kind = kind;
            _message = message;
        }

        public MessageKind Kind
        {
            get
            {
                return _kind;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
        }

        public Control AffectedControl
        {
            get
            {
                return _affectedControl;
            }
        }

        public override bool Equals( object obj )
        {
            return obj is UserMessage && Equals((UserMessage)obj);
        }

        private bool Equals( UserMessage peer )
        {
            return Equals(this, peer);
        }

        private static bool Equals( UserMessage a, UserMessage b )
        {
            // AffectedControl is ignored here; string.Equals compares the text ordinally and
            // treats two null messages as equal.
            return a.Kind == b.Kind && string.Equals(a.Message, b.Message);
        }

        public static bool operator ==( UserMessage a, UserMessage b )
        {
            return Equals(a, b);
        }

        public static bool operator !=( UserMessage a, UserMessage b )
        {
            return !Equals(a, b);
        }

        public override int GetHashCode()
        {
            // The hash uses only the kind and the message, matching Equals; with a null message it
            // is just the kind, so a kind value of 2 hashes to 2.
            return _message == null ? (int)_kind : (int)_kind ^ _message.GetHashCode();
        }
    }
}
