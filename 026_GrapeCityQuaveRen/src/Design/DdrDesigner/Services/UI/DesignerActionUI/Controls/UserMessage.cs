/*
 * Holds a message kind, text, target control and refocus flag, which the editors hand to
 * UserMessageProvider.SetMessage. Equality and hashing use only the kind and the text.
 */
using System;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	public struct UserMessage
	{
		private readonly MessageKind _kind;
		private readonly string _message;
		private readonly Control _affectedControl;
		public bool NeedRefocus;

		public UserMessage(MessageKind kind, string message, Control affectedControl, bool needRefocus = true)
		{
			// A constructed message always names a control.
			if (affectedControl == null) throw new ArgumentNullException("affectedControl");
			_affectedControl = affectedControl;
			_kind = kind;
			_message = message;
			NeedRefocus = needRefocus;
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

		/// <summary>
		/// None is the default struct value: its control is null and NeedRefocus is false, because
		/// no constructor runs for it.
		/// </summary>
		public static UserMessage None;

		public override bool Equals(object obj)
		{
			return obj is UserMessage && Equals((UserMessage)obj);
		}

		private bool Equals(UserMessage peer)
		{
			return Equals(this, peer);
		}

		/// <summary>
		/// The affected control and NeedRefocus are ignored here, so messages with the same kind
		/// and text on different controls compare equal.
		/// </summary>
		private static bool Equals(UserMessage a, UserMessage b)
		{
			if (a.Kind == b.Kind && string.Equals(a.Message, b.Message)) return true;
			return false;
		}

		public static bool operator ==(UserMessage a, UserMessage b)
		{
			return Equals(a, b);
		}

		public static bool operator !=(UserMessage a, UserMessage b)
		{
			return !Equals(a, b);
		}

		public override int GetHashCode()
		{
			// Hashes only Kind and Message, matching what Equals compares.
			return Message == null ? (int)Kind : ((int)Kind) ^ Message.GetHashCode();
		}
	}
}
