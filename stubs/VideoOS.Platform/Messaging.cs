// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform.Messaging): messages, message ids, filters
// and the in-process message communication between the host's parts.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public class Message
    {
        public Message(string messageId)
        {
            MessageId = messageId;
        }
        public Message(string messageId, object data)
        {
            MessageId = messageId;
            Data = data;
        }
        public string MessageId { get; set; }
        public object Data { get; set; }
        public FQID RelatedFQID { get; set; }
    }

    public static class MessageId
    {
        public static class Server
        {
            public const string NewEventCommand = "Server.NewEventCommand";
            public const string ConfigurationChangedIndication = "Server.ConfigurationChangedIndication";
        }
        public static class System
        {
            public const string SystemConfigurationChangedIndication = "System.SystemConfigurationChangedIndication";
        }
        /// <summary>
        /// Sent by the map when a context-menu command of an item is chosen: RelatedFQID is the item, Data the command string.
        /// </summary>
        public static class Map
        {
            public const string ContextMenuCommand = "Map.ContextMenuCommand";
        }
    }

    /// <summary>
    /// Matches messages of one id whose RelatedFQID is of one kind.
    /// </summary>
    public class MessageIdAndRelatedKindFilter
    {
        public MessageIdAndRelatedKindFilter(string messageId, Guid kind)
        {
            MessageId = messageId;
            Kind = kind;
        }
        internal string MessageId { get; }
        internal Guid Kind { get; }
    }

    public class CommunicationIdFilter
    {
        public CommunicationIdFilter(string messageId)
        {
            MessageId = messageId;
        }
        internal string MessageId { get; }
    }

    /// <summary>
    /// One message communication per server id, shared by every part of this process.
    /// </summary>
    public static class MessageCommunicationManager
    {
        private static readonly Dictionary<Guid, MessageCommunication> _started = new Dictionary<Guid, MessageCommunication>();
        private static bool _eventServerRunning = true;

        /// <summary>
        /// The host's event server, which every message communication goes through: while it is not running, none is
        /// connected. The host that runs no event server says so, and its communications go down.
        /// </summary>
        public static bool EventServerRunning
        {
            get { return _eventServerRunning; }
            set
            {
                List<MessageCommunication> started;
                lock (_started)
                {
                    _eventServerRunning = value;
                    started = _started.Values.ToList();
                }
                started.ForEach(mc => mc.SetConnected(value));
            }
        }

        public static void Start(ServerId serverId)
        {
            MessageCommunication mc;
            lock (_started)
            {
                if (_started.ContainsKey(serverId.Id))
                    return;
                mc = new MessageCommunication();
                _started[serverId.Id] = mc;
            }
            mc.SetConnected(EventServerRunning);
        }

        public static MessageCommunication Get(ServerId serverId)
        {
            lock (_started)
                return _started.TryGetValue(serverId.Id, out MessageCommunication mc) ? mc : null;
        }
    }

    public class MessageCommunication
    {
        public const string WhoAreOnlineRequest = "MessageCommunication.WhoAreOnlineRequest";

        private readonly List<KeyValuePair<MessageReceiver, CommunicationIdFilter>> _filters = new List<KeyValuePair<MessageReceiver, CommunicationIdFilter>>();
        private readonly BlockingCollection<Action> _deliveries = new BlockingCollection<Action>();

        internal MessageCommunication()
        {
            new Thread(() => { foreach (Action delivery in _deliveries.GetConsumingEnumerable()) delivery(); }) { IsBackground = true, Name = "MessageCommunication" }.Start();
        }

        public bool IsConnected { get; private set; }

        private EventHandler _connectionStateChanged;

        /// <summary>
        /// Each part of the host that subscribes once connected is told so, as its own connection would tell it.
        /// </summary>
        public event EventHandler ConnectionStateChangedEvent
        {
            add
            {
                _connectionStateChanged += value;
                if (IsConnected)
                    _deliveries.Add(() => value(this, EventArgs.Empty));
            }
            remove { _connectionStateChanged -= value; }
        }

        internal void SetConnected(bool connected)
        {
            if (IsConnected == connected)
                return;
            IsConnected = connected;
            _connectionStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public object RegisterCommunicationFilter(MessageReceiver receiver, CommunicationIdFilter filter)
        {
            var registration = new KeyValuePair<MessageReceiver, CommunicationIdFilter>(receiver, filter);
            lock (_filters)
                _filters.Add(registration);
            return registration;
        }

        public void UnRegisterCommunicationFilter(object registration)
        {
            if (registration == null)
                return;
            lock (_filters)
                _filters.Remove((KeyValuePair<MessageReceiver, CommunicationIdFilter>)registration);
        }

        /// <summary>
        /// Delivers the message to every filter registered for its id, in this process, in the order sent. As between the
        /// host's processes, the sender does not wait for the receivers: this communication's own thread delivers.
        /// </summary>
        public void TransmitMessage(Message message, FQID destination, FQID source, FQID related)
        {
            if (related != null)
                message.RelatedFQID = related;
            _deliveries.Add(() =>
            {
                List<MessageReceiver> matching;
                lock (_filters)
                    matching = _filters.Where(x => x.Value.MessageId == message.MessageId).Select(x => x.Key).ToList();
                foreach (MessageReceiver receiver in matching)
                {
                    try
                    {
                        receiver(message, destination, source);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("[message communication] a receiver of " + message.MessageId + " failed: " + e.Message);
                    }
                }
            });
        }
    }
}
