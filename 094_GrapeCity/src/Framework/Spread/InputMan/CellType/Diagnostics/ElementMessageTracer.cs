/*
 * Records ElementMessageEntry values, each pairing a message with an element, in order on one
 * shared tracer. It checks the recorded sequence against expected entries, message Ids, message
 * Names or a ValidationPattern. Callers get the tracer through DefaultTracer, append with Write,
 * and clear with Flush between runs so earlier entries do not count in the next comparison. The
 * strict overloads require equal counts and compare position by position. The pattern overloads
 * turn both sides into Name arrays and let the pattern decide.
 */
using System.Collections.Generic;
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    class ElementMessageTracer
    {
        List<ElementMessageEntry> _messages;
        static ElementMessageTracer _tracer;
        public List<ElementMessageEntry> Messages
        {
            get { return _messages; }
        }
        /// <summary>
        /// Created on first access. The constructor is private, so this property is the only way
        /// outside the class to get a tracer, and every caller shares one message list.
        /// </summary>
        public static ElementMessageTracer DefaultTracer
        {
            get
            {
                if (_tracer == null)
                    _tracer = new ElementMessageTracer();
                return _tracer;
            }
        }

        ElementMessageTracer()
        {
            this._messages = new List<ElementMessageEntry>();
        }

        public void Write(ElementMessageEntry messgae)
        {
            _messages.Add(messgae);
        }

        public void Flush()
        {
            _messages.Clear();
        }

        /// <summary>
        /// Returns true without comparing anything.
        /// </summary>
        public bool Validation()
        {
            return true;
        }

        /// <summary>
        /// Compares each recorded entry with the expected entry at the same index, by message Id
        /// and element reference. The expected array must hold exactly as many entries as were
        /// recorded.
        /// </summary>
        public bool Validation(ElementMessageEntry[] messages)
        {
            if (messages.Length != _messages.Count)
                return false;
            for (int i = 0; i < _messages.Count; i++)
            {
                if (!_messages[i].Equals(messages[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares only message Ids, so the elements are ignored. A null array throws rather than
        /// returning false.
        /// </summary>
        public bool Validation(ElementMessage[] messages)
        {
            if (messages.Length != _messages.Count)
                return false;
            for (int i = 0; i < _messages.Count; i++)
            {
                if (_messages[i].Message.Id != messages[i].Id)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares by message Name using ordinal string equality.
        /// </summary>
        public bool Validation(string[] messages)
        {
            if (messages.Length != _messages.Count)
                return false;
            for (int i = 0; i < _messages.Count; i++)
            {
                if (_messages[i].Message.Name != messages[i])
                    return false;
            }
            return true;
        }

        public bool Validation(ElementMessage[] messages, ValidationPattern pattern)
        {
            // Turns the expected messages into their Names so both sides reach the pattern as
            // string arrays.
            string[] msgs = new string[messages.Length];
            for (int i = 0; i < messages.Length; ++i)
            {
                msgs[i] = messages[i].Name;
            }
            return Validation(msgs, pattern);
        }

        public bool Validation(string[] messages, ValidationPattern pattern)
        {
            // Lists the actual Names in recorded order and passes the expected array first, the
            // actual second.
            string[] msgs = new string[Messages.Count];
            for (int i = 0; i < Messages.Count; ++i)
            {
                msgs[i] = Messages[i].Message.Name;
            }
            return pattern.Validation(messages, msgs);
        }
    }

    /// <summary>
    /// Decides whether the expected and actual Name arrays match, in that argument order.
    /// </summary>
    abstract class ValidationPattern
    {
        public abstract bool Validation(string[] expectedMessages, string[] actualMessages);
    }

    class FilterValidationPattern : ValidationPattern
    {
        List<string> _filtermessages;

        public List<string> Filter
        {
            get { return _filtermessages; }
            set { _filtermessages = value; }
        }

        public FilterValidationPattern(params string[] filterMsgs)
        {
            _filtermessages = new List<string>(filterMsgs);
        }

        public override bool Validation(string[] expectedMessages, string[] actualMessages)
        {
            // Both null counts as a match and exactly one null as a mismatch, so FilterMessages
            // below never returns null.
            if (expectedMessages == null && actualMessages == null)
                return true;

            if (expectedMessages == null || actualMessages == null)
                return false;

            // Drops ignored names from both sides and keeps the order of the rest. For example,
            // with filter {"Paint"}, expected {"Click"} and actual {"Paint","Click","Paint"} both
            // become {"Click"}, so the result is true.
            expectedMessages = FilterMessages(expectedMessages);
            actualMessages = FilterMessages(actualMessages);

            if (expectedMessages.Length != actualMessages.Length)
                return false;

            for (int i = 0; i < expectedMessages.Length; ++i)
            {
                if (expectedMessages[i] != actualMessages[i])
                    return false;
            }
            return true;
        }

        string[] FilterMessages(string[] messages)
        {
            if (messages == null)
                return null;

            List<string> result = new List<string>();
            for (int i = 0; i < messages.Length; ++i)
            {
                // Removes every occurrence of a filtered name, not just the first.
                if (!_filtermessages.Contains(messages[i]))
                    result.Add(messages[i]);
            }
            return result.ToArray();
        }
    }

    class ElementMessageEntry
    {
        ElementMessage _message;
        IElement _element;

        public ElementMessageEntry(ElementMessage message, IElement element)
        {
            this._message = message;
            this._element = element;
        }

        public ElementMessage Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public IElement Element
        {
            get { return _element; }
            set { _element = value; }
        }

        public override bool Equals(object obj)
        {
            // Entries are equal when their message Ids match and they hold the same element
            // instance, since == on an interface type compares references. Any other object falls
            // back to reference equality.
            ElementMessageEntry entry = obj as ElementMessageEntry;
            if (entry != null)
            {
                return entry.Message.Id == this.Message.Id &&
                    entry.Element == this.Element;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Throws if Element or Message is null.
            return Element.ToString() + "_" + Message.Name;
        }
    }
}
