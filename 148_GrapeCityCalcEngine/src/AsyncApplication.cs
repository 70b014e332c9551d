using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// One value that an asynchronous function (such as RTD) subscribes to; its value arrives later.
    /// </summary>
    public abstract class AsyncTopic
    {
        public int Id { get; internal set; }
        internal string Key;
        internal IValue Value;
    }

    /// <summary>
    /// A source of asynchronous values (for RTD, one real-time server) with the topics subscribed
    /// to it. When new values come in, <see cref="OnDataChanged"/> reads them and tells the host,
    /// which recalculates the formulas.
    /// </summary>
    public abstract class AsyncApplication : IDisposable
    {
        private readonly Dictionary<string, AsyncTopic> _topics = new Dictionary<string, AsyncTopic>();
        private readonly Dictionary<int, string> _changedTopics = new Dictionary<int, string>();
        private int _nextTopicId;
        internal string Key;
        internal AsyncFunctionManager Manager;

        protected internal Dictionary<string, AsyncTopic> Topics => _topics;

        protected internal bool IsServerStarted { get; set; }

        protected internal abstract string CreateTopicKey(IEvaluationContext context, IArguments arguments);
        protected internal abstract AsyncTopic CreateTopic(IEvaluationContext context, IArguments arguments);
        protected internal abstract bool ConnectData(AsyncTopic topic);
        protected internal abstract bool Start();
        protected internal abstract void Stop();
        /// <summary>
        /// The new values, by topic id.
        /// </summary>
        protected internal abstract Dictionary<int, IValue> GetData();

        internal AsyncTopic GetTopic(IEvaluationContext context, IArguments arguments, out bool connected)
        {
            string key = CreateTopicKey(context, arguments);
            connected = true;
            if (_topics.TryGetValue(key, out var topic))
                return topic;
            topic = CreateTopic(context, arguments);
            topic.Key = key;
            topic.Id = ++_nextTopicId;
            connected = ConnectData(topic);
            if (connected)
                _topics.Add(key, topic);
            return topic;
        }

        protected void AddChangedTopic(int topicId, string topicKey)
        {
            lock (_changedTopics)
                _changedTopics[topicId] = topicKey;
        }

        /// <summary>
        /// Reads the new values into the topics and tells the host that values changed.
        /// </summary>
        protected void OnDataChanged()
        {
            var data = GetData();
            foreach (var topic in _topics.Values)
            {
                if (data.TryGetValue(topic.Id, out var value))
                    topic.Value = value;
            }
            lock (_changedTopics)
                _changedTopics.Clear();
            Manager?.OnDataChanged(this);
        }

        protected void Reset()
        {
            _topics.Clear();
            lock (_changedTopics)
                _changedTopics.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// The asynchronous applications of one evaluation context, by key; it starts them on first use
    /// and hands their values to the formulas.
    /// </summary>
    internal sealed class AsyncFunctionManager : IDisposable
    {
        private readonly IAsyncFunctionManager _host;
        private readonly Dictionary<string, AsyncApplication> _applications = new Dictionary<string, AsyncApplication>();

        internal AsyncFunctionManager(IAsyncFunctionManager host)
        {
            _host = host;
        }

        /// <summary>
        /// The topic's current value; #GETTING_DATA until one arrived, #N/A when the application
        /// does not start or the topic does not connect.
        /// </summary>
        internal void GetValue(EvaluationContext context, AsyncFunction function, Arguments arguments, Value result)
        {
            string key = function.CreateApplicationKey(context, arguments);
            if (!_applications.TryGetValue(key, out var application))
            {
                application = function.CreateApplication(context, arguments);
                if (application == null || !application.Start())
                {
                    application?.Dispose();
                    result.SetValue(context.Error = CalcError.NotAvailable);
                    return;
                }
                application.Key = key;
                application.Manager = this;
                _applications.Add(key, application);
            }
            var topic = application.GetTopic(context, arguments, out bool connected);
            if (!connected)
                result.SetValue(context.Error = CalcError.NotAvailable);
            else if (topic.Value == null)
                result.SetValue(CalcError.GettingData);
            else
                result.SetValue(context, (Value)topic.Value);
        }

        internal void OnDataChanged(AsyncApplication application)
        {
            _host?.OnDataChanged(application);
        }

        public void Dispose()
        {
            foreach (var application in _applications.Values)
            {
                application.Stop();
                application.Dispose();
            }
            _applications.Clear();
        }
    }
}
