/*
 * Registers named messages and carries them through dispatch. ElementMessageManager assigns each
 * name a 32-bit id that combines the manager's own byte id with a per-manager counter, and rejects
 * duplicate names. ElementMessage records the argument type it accepts, which is EventArgs when
 * none is given. It also records a translator, which is a no-op one when none is given.
 * DispatchingElementMessage bundles a message with its arguments, an ElementMessageContext that
 * tracks source, destination and handled state, and a route of elements filled in later by the
 * pipe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
	internal sealed class ElementMessageManager {
		private byte _id;
		private IDictionary<string, ElementMessage> _messages;
		private IdGenerator<ushort> _messageIdGenerator;

		public ElementMessageManager() {
			_id							= ManagerIdGenerator.Generate();
			_messages					= new Dictionary<string, ElementMessage>();
			_messageIdGenerator			= new IdGenerator<ushort>();
		}

		internal byte Id {
			get {
				return _id;
			}
		}
		/// <summary>
		/// Gives each manager its byte id, so ids from different managers differ in their high
		/// word.
		/// </summary>
		private static IdGenerator<byte> ManagerIdGenerator = new IdGenerator<byte>();

		/// <summary>
		/// Registers message.
		/// </summary>
		/// <param name="messageName">the message's name.</param>
		/// <returns>Registered element message.</returns>
		public ElementMessage Register(string messageName) {
			return Register(messageName, null, null);
		}
		/// <summary>
		/// Registers message.
		/// </summary>
		/// <param name="messageName">the message's name.</param>
		/// <param name="messageArgsType">the message args's type.</param>
		/// <param name="translator">the message translator.</param>
		/// <returns>Registered element message.</returns>
		public ElementMessage Register(string messageName, Type messageArgsType, IElementMessageTranslator translator) {
			// The duplicate check runs before an id is generated, so a rejected name consumes no
			// message id.
			if (_messages.ContainsKey(messageName)) {
				throw new ArgumentException("A message, that has same name, has been registered.");
			}

			// HighWord = Manager id
			// LowWord  = Own messages id
			uint newId = (((uint)Id) << 16) + _messageIdGenerator.Generate();

			ElementMessage message = new ElementMessage(newId, messageName, messageArgsType, translator);
			_messages.Add(messageName, message);
			return message;
		}
	}

	[DebuggerDisplay("ID={Id}, Name={Name}")]
	internal sealed class ElementMessage {
		private uint				_id;
		private string				_name;
		private Type				_argsType;
		private IElementMessageTranslator	_translator;

		internal ElementMessage(uint id, string name, Type argsType, IElementMessageTranslator translator) {
			_id				= id;
			_name			= name;
			// EventArgs as the default means IsValidArgs accepts any EventArgs instance for
			// messages registered without an argument type.
			_argsType		= argsType == null ? typeof(EventArgs) : argsType;
			_translator		= translator != null ? translator : new DummyElementMessageTranslator();
		}

		internal uint Id {
			get {
				return _id;
			}
		}
		public string Name {
			get {
				return _name;
			}
		}
		public IElementMessageTranslator DefaultTranslator {
			get { 
				return _translator; 
			}
		}

		public bool IsValidArgs(object args) {
			// IsInstanceOfType returns false for null, so null arguments never pass this check.
			return _argsType.IsInstanceOfType(args);
		}

		public override string ToString() {
			base.ToString();
			return string.Format("Message[ID={0}, Name={1}]", Id, Name);
		}
	}

	internal class ElementMessageContext {
		public static ElementMessageContext Empty {
			get {
				// Each access builds a new context, so changes made through one caller's "Empty"
				// are not seen by another.
				return new ElementMessageContext();
			}
		}

		private IElement _originalSource;
		private IElement _source;
		private IElement _destination;
		
		private bool _handled;
		
		public IElement OriginalSource {
			get { 
				return _originalSource; 
			}
		}
		public IElement Source {
			get {
				return _source;
			}
			set {
				// OriginalSource keeps the first non-null Source ever assigned, while Source
				// follows later reassignments.
				if (_originalSource == null) {
					_originalSource = value;
				}
				_source = value;
			}
		}
		public IElement Destination {
			get { 
				return _destination; 
			}
			set {
				_destination = value;
			}
		}
		public bool Handled {
			get { 
				return _handled; 
			}
			set { 
				_handled = value; 
			}
		}
	}
	
	internal class DummyElementMessageTranslator : IElementMessageTranslator {
		public DummyElementMessageTranslator() {
		}

		/// <summary>
		/// Does nothing, so a message registered without a translator has no effect when it reaches
		/// an element that has no message processor.
		/// </summary>
		public void Translate(DispatchingElementMessage m, object obj) {
		}
	}

	// VERY IMPORTANT
	// DispatchingElementMessage.Arguments: NOT have original args
	//                                      have CONVERTED args
	internal class DispatchingElementMessage : EventArgs {
		private ElementMessage _message;
		private object _arguments;
		private ElementMessageContext _context;
		private IElement[] _rount;

		public DispatchingElementMessage(ElementMessage message, object arguments) {
			_message = message;
			_arguments = arguments;
			// The two-argument form starts a fresh context. The three-argument form keeps the
			// given context object, so changes made during dispatch are seen by whoever passed it.
			_context = new ElementMessageContext();
		}
		public DispatchingElementMessage(ElementMessage message, object arguments, ElementMessageContext context) {
			_message = message;
			_arguments = arguments;
			_context = context;
		}
		public ElementMessage Message {
			get {
				return _message;
			}
		}
		public object Arguments {
			get { 
				return _arguments; 
			}
			internal set {
				_arguments = value;
			}
		}
		public ElementMessageContext Context {
			get{ 
				return _context; 
			}
		}
		/// <summary>
		/// Stays null until a pipe stage fills it in. ElementGestureDevice sets it in its
		/// pre-notify step and delivers nothing while it is null.
		/// </summary>
		public IElement[] Route {
			get { 
				return _rount; 
			}
			set { 
				_rount = value; 
			}
		}
	}
}
