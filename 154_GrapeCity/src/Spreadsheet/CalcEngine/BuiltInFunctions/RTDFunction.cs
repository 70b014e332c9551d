/*
 * Connects spreadsheet formulas to a COM real-time data server that implements IRtdServer.
 * CreateApplicationKey groups formulas by prog ID plus optional server name, so formulas naming
 * the same server share one RTDApplication, and CreateTopicKey groups them again by their topic
 * strings. Start finds the server by ProgID, creates it and calls ServerStart, passing the
 * application itself as the IRTDUpdateEvent callback. ConnectData records each accepted topic in
 * _registeredTopics. When the server calls UpdateNotify, every recorded topic is marked changed,
 * and GetData then reads RefreshData's array and converts each value. Stop, Dispose and the
 * server's own Disconnect callback terminate the server and clear the registry.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Threading;
using GrapeCity.CalcEngine;
using Microsoft.Office.Interop.Excel;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class RTDFunction : AsyncFunction
    {
        /// <summary>
        /// The argument layout used below is: index 0 is the prog ID, index 1 the server name, and
        /// indices 2 onward the topic strings.
        /// </summary>
        public RTDFunction()
            : base(
                BuiltinFunction.RTD, 3, 255,
                ExpressionFlags.CannotBeCalculatedDynamically)
        {
        }

        /// <summary>
        /// Example: prog ID "My.Rtd" with server "host" gives "//My.Rtd/host", while an empty or
        /// null server name gives just "My.Rtd". Formulas with equal keys therefore share one
        /// server connection.
        /// </summary>
        protected internal override string CreateApplicationKey(
            IEvaluationContext context, IArguments arguments)
        {
            string realTimeServerProgID = ((IReadonlyPrimitiveValue)arguments[0]).GetText(context);
            string serverName = arguments.Count>1?((IReadonlyPrimitiveValue)arguments[1]).GetText(context):null;
            if (!string.IsNullOrEmpty(serverName))
            {
                return "//" + realTimeServerProgID + "/" + serverName;
            }
            return realTimeServerProgID;
        }

        /// <summary>
        /// Only stores the two names; no COM work happens until Start is called on the returned
        /// application.
        /// </summary>
        protected internal override AsyncApplication CreateApplication(
            IEvaluationContext context, IArguments arguments)
        {
            int count = arguments.Count;
            string realTimeServerProgID = ((IReadonlyPrimitiveValue)arguments[0]).GetText(context);
            string serverName = count > 1 ? ((IReadonlyPrimitiveValue)arguments[1]).GetText(context) : null;
            return new RTDApplication(realTimeServerProgID, serverName);
        }

        #region RTDApplication

        /// <summary>
        /// Implements IRTDUpdateEvent so the COM server can call back into it through ServerStart's
        /// callback argument.
        /// </summary>
        internal sealed class RTDApplication : AsyncApplication, IRTDUpdateEvent
        {
            /// <summary>
            /// Maps topic id to topic strings, holding only topics whose ConnectData call did not
            /// throw; it is used to rebuild topic keys on UpdateNotify and to disconnect topics
            /// when stopping.
            /// </summary>
            private Dictionary<int, string[]> _registeredTopics;
            private string _realTimeServerProgID;
            private string _serverName;
            /// <summary>
            /// The created COM object; _server holds the same object cast to IRtdServer, and both
            /// are cleared together.
            /// </summary>
            private Object _serverObject;
            private IRtdServer _server;
            /// <summary>
            /// Stored only for the server to read and write through HeartbeatInterval; nothing else
            /// here uses it.
            /// </summary>
            private int _heartbeatInterval;
            /// <summary>
            /// Counter that UpdateNotify uses to run its body only when the increment returns 1.
            /// </summary>
            private int _lockInt;

            public RTDApplication(string realTimeServerProgID, string serverName)
            {
                _realTimeServerProgID = realTimeServerProgID;
                _serverName = serverName;
                _registeredTopics = new Dictionary<int, string[]>();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    StopServer();
                }
            }

            /// <summary>
            /// Joins arguments from index 2 onward, each prefixed by "//": topics "A" and "B" give
            /// "//A//B". The private overload below must produce the same format, or keys rebuilt
            /// in UpdateNotify would not match the keys made from formulas.
            /// </summary>
            protected internal override string CreateTopicKey(
                IEvaluationContext context, IArguments arguments)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 2, n = arguments.Count; i < n; i++)
                {
                    sb.Append('/');
                    sb.Append('/');
                    sb.Append(((IReadonlyPrimitiveValue)arguments[i]).GetText(context));
                }
                return sb.ToString();
            }

            private string CreateTopicKey(string[] parameters)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < parameters.Length; i++)
                {
                    sb.Append('/');
                    sb.Append('/');
                    sb.Append(parameters[i]);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Copies the topic strings from index 2 onward into a zero-based array; with exactly
            /// two arguments the array is empty.
            /// </summary>
            protected internal override AsyncTopic CreateTopic(
                IEvaluationContext context, IArguments arguments)
            {
                int count = arguments.Count;
                string[] parameters = new string[count - 2];
                for (int i = 2, j = 0; i < count; i++)
                {
                    parameters[j++] = ((IReadonlyPrimitiveValue)arguments[i]).GetText(context);
                }
                return new RTDTopic(parameters);
            }

            /// <summary>
            /// The topic strings go to the server as an Array passed by ref. On success the topic
            /// is recorded and true is returned, whatever newValues the server sets. If the call
            /// throws, the topic is not recorded and false is returned.
            /// </summary>
            protected internal override bool ConnectData(AsyncTopic topic)
            {
                RTDTopic rtdTopic = (RTDTopic)topic;
                Array array = rtdTopic.Parameters;
                bool newValues;

                try
                {
                    newValues = false;
                    _server.ConnectData(rtdTopic.Id, ref array, ref newValues);
                    _registeredTopics[rtdTopic.Id] = rtdTopic.Parameters;
                    newValues = true;
                }
                catch
                {
                    newValues = false;
                }
                return newValues;
            }

            /// <summary>
            /// Short-circuits, so StartServer runs only after ConnectToServer has produced an
            /// IRtdServer.
            /// </summary>
            protected internal override bool Start()
            {
                return ConnectToServer(_realTimeServerProgID, _serverName) &&
                       StartServer();
            }

            /// <summary>
            /// Disconnects each topic the base class holds, then terminates the server, then calls
            /// Reset.
            /// </summary>
            protected internal override void Stop()
            {
                foreach (AsyncTopic topic in Topics.Values)
                {
                    DisconnectData(topic.Id);
                }
                StopServer();
                Reset();
            }

            /// <summary>
            /// Does nothing unless the server is started. The topic is removed from the registry
            /// even when the server's DisconnectData throws.
            /// </summary>
            private void DisconnectData(int topicId)
            {
                if (IsServerStarted)
                {
                    try
                    {
                        _server.DisconnectData(topicId);
                    }
                    catch
                    {
                        // Nothing to be done
                    }
                    _registeredTopics.Remove(topicId);
                }
            }

            /// <summary>
            /// A ServerStart result above zero counts as started and sets IsServerStarted. If the
            /// call throws, false is returned and IsServerStarted is left as it was.
            /// </summary>
            private bool StartServer()
            {
                bool started;
                try
                {
                    IsServerStarted = started = _server.ServerStart(this) > 0;
                    started = started;
                }
                catch
                {
                    started = false;
                }
                return started;
            }

            /// <summary>
            /// IsServerStarted is cleared first. Then every topic still registered is disconnected
            /// and ServerTerminate is called. The COM references are cleared whether or not the
            /// server was started. Any exception ends the block silently, skipping the steps after
            /// it.
            /// </summary>
            private void StopServer()
            {
                try
                {
                    if(IsServerStarted)
                    {
                        IsServerStarted = false;
                        foreach (int topicId in _registeredTopics.Keys)
                        {
                            _server.DisconnectData(topicId);
                        }
                        _registeredTopics.Clear();
                        _server.ServerTerminate();
                    }
                    _server = null;
                    _serverObject = null;
                }
                catch
                {
                    // Nothing to be done
                }
            }

            /// <summary>
            /// When a server name is given, GetTypeFromProgID resolves the ProgID on that machine
            /// with throwOnError false, so an unknown ProgID yields null instead of throwing. Any
            /// failure, including an exception from CreateInstance, gives false. The method returns
            /// true only when the instance supports IRtdServer.
            /// </summary>
            [SecuritySafeCritical]
            private bool ConnectToServer(string progID, string serverName)
            {
                try
                {
                    // get the type
                    Type type;
                    if(string.IsNullOrEmpty(serverName))
                    {
                        type = Type.GetTypeFromProgID(progID);
                    }
                    else
                    {
                        type = Type.GetTypeFromProgID(progID, serverName, false);
                    }

                    // unable to get type
                    if (type == null)
                    {
                        return false;
                    }

                    // create an instance
                    if ((_serverObject = Activator.CreateInstance(type)) == null)
                    {
                        return false;
                    }

                    // must support IRTDServer
                    return (_server = _serverObject as IRtdServer) != null;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// RefreshData returns a two-dimensional array with topic ids in row 0 and values in
            /// row 1, one column per update. For example, with count 2 the ids are at (0,0) and
            /// (0,1). The result is empty when the server is not started. If an exception is
            /// thrown, the entries read before it are still returned.
            /// </summary>
            protected internal override Dictionary<int, IValue> GetData()
            {
                Dictionary<int, IValue> dictionary = new Dictionary<int, IValue>();

                if (IsServerStarted)
                {
                    try
                    {
                        int count = 0;
                        Array values = _server.RefreshData(ref count);
                        for (int i = 0 ; i < count ; i++)
                        {
                            int topicId = (int)values.GetValue(0, i);
                            dictionary[topicId] = CreateValue(values.GetValue(1,i));
                        }
                    }
                    catch 
                    {
                        // Nothing to be done
                    }
                }

                return dictionary;
            }

            /// <summary>
            /// Converts a COM value: Boolean becomes a boolean; every integer, floating and decimal
            /// type becomes a double; DateTime becomes a date number through CalcHelper.ToNumber;
            /// and other IConvertible types, such as String, Char and DBNull, become text through
            /// Convert.ToString. A null object matches neither branch, and Convert.ToString turns
            /// it into an empty string.
            /// </summary>
            private IValue CreateValue(Object obj)
            {
                Value value = new Value();

                // IConvertible supports the various primitive types
                if (obj is IConvertible)
                {
                    IConvertible ic = (IConvertible)obj;

                    switch (ic.GetTypeCode())
                    {
                        case TypeCode.Empty:
                            break;
                        case TypeCode.Boolean:
                            value.SetValue(ic.ToBoolean(null));
                            break;
                        case TypeCode.Byte:
                        case TypeCode.UInt16:
                        case TypeCode.UInt32:
                        case TypeCode.UInt64:
                        case TypeCode.SByte:
                        case TypeCode.Int16:
                        case TypeCode.Int32:
                        case TypeCode.Int64:
                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                            value.SetValue(ic.ToDouble(null));
                            break;
                        case TypeCode.DateTime:
                            value.SetValue(CalcHelper.ToNumber(ic.ToDateTime(null), false, true));
                            break;
                        default:
                            value.SetValue(Convert.ToString(obj));
                            break;
                    }
                }
                else
                {
                    // TimeSpan similar to DateTime supported too
                    if (obj is TimeSpan)
                    {
                        TimeSpan ts = (TimeSpan)obj;
                        value.SetValue(CalcHelper.ToNumber(ts));
                    }
                    else
                    {
                        value.SetValue(Convert.ToString(obj));
                    }
                }
                return value;
            }

            #region IRTDUpdateEvent

            int IRTDUpdateEvent.HeartbeatInterval
            {
                get { return _heartbeatInterval; }
                set { _heartbeatInterval = value; }
            }

            /// <summary>
            /// Only a caller whose increment returns 1 runs the body. It queues every registered
            /// topic under its rebuilt key, raises OnDataChanged once, and then decrements.
            /// </summary>
            void IRTDUpdateEvent.UpdateNotify()
            {
                if (Interlocked.Increment(ref _lockInt) == 1)
                {
                    foreach (KeyValuePair<int, string[]> pair in _registeredTopics)
                    {
                        AddChangedTopic(pair.Key, CreateTopicKey(pair.Value));
                    }
                    OnDataChanged();
                    Interlocked.Decrement(ref _lockInt);
                }
            }

            /// <summary>
            /// Called by the server itself. It terminates the server and clears all state, without
            /// calling DisconnectData for each topic.
            /// </summary>
            void IRTDUpdateEvent.Disconnect()
            {
                if(IsServerStarted && _server != null)
                {
                    _server.ServerTerminate();
                    _server = null;
                    _serverObject = null;
                    IsServerStarted = false;
                    _registeredTopics.Clear();
                }
            }

            #endregion IRTDUpdateEvent
        }
        #endregion

        #region RTDTopic

        /// <summary>
        /// Holds one topic's strings; ConnectData hands them to the server as an Array.
        /// </summary>
        internal sealed class RTDTopic : AsyncTopic
        {
            internal string[] Parameters;

            public RTDTopic(string[] parameters)
            {
                Parameters = parameters;
            }
        }
        #endregion
    }
}
