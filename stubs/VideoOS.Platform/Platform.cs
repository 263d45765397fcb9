// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform): the plug-in definition, item tree,
// FQID/Item, the host's configuration store and its environment manager, kept in memory in one process.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    /// <summary>
    /// What the host loads from a plug-in assembly.
    /// </summary>
    public abstract class PluginDefinition
    {
        public abstract void Init();
        public abstract void Close();
        public abstract Guid Id { get; }
        public virtual Guid SharedNodeId { get { return Guid.Empty; } }
        public abstract string Name { get; }
        public virtual string SharedNodeName { get { return null; } }
        public virtual string Manufacturer { get { return null; } }
        public virtual string VersionString { get { return null; } }
        public virtual Image Icon { get { return null; } }
        public virtual List<ItemNode> ItemNodes { get { return null; } }
        public virtual System.Windows.Forms.UserControl GenerateUserControl() { return null; }
        public virtual List<SidePanelPlugin> SidePanelPlugins { get { return null; } }
        public virtual List<ViewItemPlugin> ViewItemPlugins { get { return null; } }
        public virtual List<OptionsDialogPlugin> OptionsDialogPlugins { get { return null; } }
        public virtual List<BackgroundPlugin> BackgroundPlugins { get { return null; } }
    }

    public class SecurityAction
    {
        /// <summary>
        /// Name and display name are discarded here, whereas the SDK's security action keeps both.
        /// </summary>
        public SecurityAction(string name, string displayName)
        {
        }
    }

    /// <summary>
    /// One entry of an item's map context menu; Command is what the map hands back when it is chosen.
    /// </summary>
    public class MapAlarmContextMenu
    {
        /// <summary>
        /// Only the command is kept here, whereas the SDK's entry also keeps its text and submenu
        /// for the map to show.
        /// </summary>
        public MapAlarmContextMenu(string text, string command, Collection<MapAlarmContextMenu> subMenu)
        {
            Command = command;
        }
        public string Command { get; }
    }

    public enum Category { Text }

    public enum ItemsAllowed { Many }

    public enum FolderType { No }

    public enum EnvironmentType { Service }

    /// <summary>
    /// One node of the plug-in's item tree: its kind, the manager of its items and its child nodes.
    /// </summary>
    public class ItemNode
    {
        /// <summary>
        /// Only kind, item manager, children and security actions are kept, and null children
        /// become an empty list. The SDK's item node also keeps the texts, images, category,
        /// selectability and item count.
        /// </summary>
        public ItemNode(Guid kind, Guid parentKind, string text, Image image, string textMany, Image imageMany,
            Category category, bool selectable, ItemsAllowed itemsAllowed, ItemManager itemManager,
            List<ItemNode> children, List<SecurityAction> securityActions)
        {
            Kind = kind;
            ItemManager = itemManager;
            Children = children ?? new List<ItemNode>();
            SecurityActions = securityActions;
        }
        public Guid Kind { get; }
        public ItemManager ItemManager { get; }
        public List<ItemNode> Children { get; }
        public List<SecurityAction> SecurityActions { get; set; }
        public Dictionary<Guid, Icon> MapIconDictionary { get; set; }
        public Collection<MapAlarmContextMenu> ContextMenu { get; set; }
    }

    public class ServerId
    {
        public ServerId(string type, string host, int port, Guid id)
        {
            Type = type;
            Host = host;
            Port = port;
            Id = id;
        }
        internal string Type { get; }
        internal string Host { get; }
        internal int Port { get; }
        internal Guid Id { get; }
    }

    /// <summary>
    /// Full identity of an item: server, parent object, object and kind. Written to and read from a small XML element.
    /// </summary>
    public class FQID
    {
        public FQID(ServerId serverId, Guid parentId, Guid objectId, FolderType folderType, Guid kind)
        {
            ServerId = serverId;
            ParentId = parentId;
            ObjectId = objectId;
            FolderType = folderType;
            Kind = kind;
        }

        public FQID(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement e = doc.DocumentElement;
            XmlElement s = (XmlElement)e.SelectSingleNode("ServerId");
            if (s != null)
                ServerId = new ServerId(s.GetAttribute("Type"), s.GetAttribute("Host"), int.Parse(s.GetAttribute("Port")), new Guid(s.GetAttribute("Id")));
            ParentId = new Guid(e.GetAttribute("ParentId"));
            ObjectId = new Guid(e.GetAttribute("ObjectId"));
            FolderType = (FolderType)Enum.Parse(typeof(FolderType), e.GetAttribute("FolderType"));
            Kind = new Guid(e.GetAttribute("Kind"));
        }

        public ServerId ServerId { get; }
        public Guid ParentId { get; }
        public Guid ObjectId { get; }
        internal FolderType FolderType { get; }
        public Guid Kind { get; }

        public XmlNode ToXmlNode()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("FQID");
            e.SetAttribute("ParentId", ParentId.ToString());
            e.SetAttribute("ObjectId", ObjectId.ToString());
            e.SetAttribute("FolderType", FolderType.ToString());
            e.SetAttribute("Kind", Kind.ToString());
            if (ServerId != null)
            {
                XmlElement s = doc.CreateElement("ServerId");
                s.SetAttribute("Type", ServerId.Type);
                s.SetAttribute("Host", ServerId.Host);
                s.SetAttribute("Port", ServerId.Port.ToString());
                s.SetAttribute("Id", ServerId.Id.ToString());
                e.AppendChild(s);
            }
            doc.AppendChild(e);
            return e;
        }
    }

    public class Item
    {
        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }
        public FQID FQID { get; }
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        public Guid MapIconKey { get; set; }

        /// <summary>
        /// The item of the host's configuration whose object id is this item's parent id, or null.
        /// </summary>
        public Item GetParent()
        {
            return Configuration.Instance.Find(x => x.FQID.ObjectId == FQID.ParentId);
        }

        internal Item Copy()
        {
            Item copy = new Item(FQID, Name);
            foreach (var p in Properties)
                copy.Properties[p.Key] = p.Value;
            return copy;
        }
    }

    /// <summary>
    /// The host's configuration of plug-in items, in memory. Loaded from one XML file by the example host and written back
    /// to it on every save or delete. Readers get copies, as from a store.
    /// File format:
    ///   &lt;HostConfiguration&gt;
    ///     &lt;Item PluginId="guid" Name="text"&gt; &lt;FQID .../&gt; &lt;Property Key="k" Value="v"/&gt;... &lt;/Item&gt;...
    ///   &lt;/HostConfiguration&gt;
    /// where FQID is the element written by FQID.ToXmlNode() (ObjectId, ParentId, Kind, FolderType, ServerId).
    /// </summary>
    public class Configuration
    {
        public static Configuration Instance { get; } = new Configuration();

        private readonly object _lock = new object();
        private readonly List<KeyValuePair<Guid, Item>> _items = new List<KeyValuePair<Guid, Item>>();
        private string _path;
        private XmlDocument _doc;

        /// <summary>
        /// Load has no counterpart in the SDK, whose configuration is read from the management
        /// server; here items come from one XML file and live in memory.
        /// </summary>
        public void Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            lock (_lock)
            {
                _path = path;
                _doc = doc;
                _items.Clear();
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("Item"))
                {
                    Item item = new Item(new FQID(e.SelectSingleNode("FQID").OuterXml), e.GetAttribute("Name"));
                    foreach (XmlElement p in e.SelectNodes("Property"))
                        item.Properties[p.GetAttribute("Key")] = p.GetAttribute("Value");
                    _items.Add(new KeyValuePair<Guid, Item>(new Guid(e.GetAttribute("PluginId")), item));
                }
            }
        }

        public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
        {
            return Find(x => x.FQID.Kind == kind && x.FQID.ObjectId == objectId, pluginId);
        }

        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            lock (_lock)
                return _items.Where(x => x.Key == pluginId && x.Value.FQID.Kind == kind
                        && (parent == null || x.Value.FQID.ParentId == parent.FQID.ObjectId))
                    .Select(x => x.Value.Copy()).ToList();
        }

        public Item GetItem(FQID fqid)
        {
            return Find(x => x.FQID.ObjectId == fqid.ObjectId);
        }

        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            lock (_lock)
            {
                _items.RemoveAll(x => x.Value.FQID.ObjectId == item.FQID.ObjectId);
                _items.Add(new KeyValuePair<Guid, Item>(pluginId, item.Copy()));
                Write();
            }
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.ConfigurationChangedIndication) { RelatedFQID = item.FQID });
        }

        public void DeleteItemConfiguration(Guid pluginId, Item item)
        {
            lock (_lock)
            {
                _items.RemoveAll(x => x.Key == pluginId && x.Value.FQID.ObjectId == item.FQID.ObjectId);
                Write();
            }
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.ConfigurationChangedIndication) { RelatedFQID = item.FQID });
        }

        internal Item Find(Func<Item, bool> match, Guid? pluginId = null)
        {
            lock (_lock)
                return _items.Where(x => (pluginId == null || x.Key == pluginId) && match(x.Value))
                    .Select(x => x.Value.Copy()).FirstOrDefault();
        }

        // Writes the items back into the loaded file, keeping its other content (comments).
        private void Write()
        {
            if (_path == null)
                return;
            XmlElement root = _doc.DocumentElement;
            foreach (XmlNode old in root.SelectNodes("Item"))
                root.RemoveChild(old);
            foreach (var entry in _items)
            {
                XmlElement e = _doc.CreateElement("Item");
                e.SetAttribute("PluginId", entry.Key.ToString());
                e.SetAttribute("Name", entry.Value.Name);
                e.AppendChild(_doc.ImportNode(entry.Value.FQID.ToXmlNode(), true));
                foreach (var p in entry.Value.Properties)
                {
                    XmlElement pe = _doc.CreateElement("Property");
                    pe.SetAttribute("Key", p.Key);
                    pe.SetAttribute("Value", p.Value);
                    e.AppendChild(pe);
                }
                root.AppendChild(e);
            }
            using (StreamWriter w = new StreamWriter(_path, false, new System.Text.UTF8Encoding(false)))
                _doc.Save(w);
        }
    }

    /// <summary>
    /// The host's message bus and log, in one process. Events and status changes are printed, one line each,
    /// as the host's event list and map would show them.
    /// </summary>
    public class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        private readonly object _lock = new object();
        private readonly List<KeyValuePair<MessageReceiver, MessageIdAndRelatedKindFilter>> _receivers = new List<KeyValuePair<MessageReceiver, MessageIdAndRelatedKindFilter>>();

        /// <summary>
        /// A fixed site on localhost, whereas in the SDK the master site is the one the host is
        /// signed in to.
        /// </summary>
        public FQID MasterSite { get; } = new FQID(new ServerId("Host", "localhost", 0, new Guid("4B0D3A56-2F4E-4C1B-9E67-0A5C1D2E3F40")), Guid.Empty, Guid.Empty, FolderType.No, Guid.Empty);

        /// <summary>
        /// Prints to standard error, whereas the SDK's log writes to the host's log file.
        /// </summary>
        public void Log(bool error, string source, string text)
        {
            Console.Error.WriteLine("[host log] " + (error ? "ERROR " : "") + source + ": " + text);
        }

        public object RegisterReceiver(MessageReceiver receiver, MessageIdAndRelatedKindFilter filter)
        {
            var registration = new KeyValuePair<MessageReceiver, MessageIdAndRelatedKindFilter>(receiver, filter);
            lock (_lock)
                _receivers.Add(registration);
            return registration;
        }

        public void UnRegisterReceiver(object registration)
        {
            if (registration == null)
                return;
            lock (_lock)
                _receivers.Remove((KeyValuePair<MessageReceiver, MessageIdAndRelatedKindFilter>)registration);
        }

        public void SendMessage(Message message)
        {
            if (message.MessageId == MessageId.Server.NewEventCommand)
                PrintEvent(message);
            List<MessageReceiver> matching;
            lock (_lock)
                matching = _receivers.Where(x => x.Value.MessageId == message.MessageId
                        && (x.Value.Kind == Guid.Empty || (message.RelatedFQID != null && message.RelatedFQID.Kind == x.Value.Kind)))
                    .Select(x => x.Key).ToList();
            foreach (MessageReceiver receiver in matching)
                receiver(message, null, null);
        }

        private static void PrintEvent(Message message)
        {
            EventHeader h = (message.Data as AnalyticsEvent)?.EventHeader;
            string camera = "";
            if (message.RelatedFQID != null)
                camera = " camera=" + (Configuration.Instance.GetItem(message.RelatedFQID)?.Name ?? message.RelatedFQID.ObjectId.ToString());
            if (h == null)
                Console.WriteLine("EVENT " + message.Data + camera);
            else
                Console.WriteLine("EVENT source=" + h.Source?.Name + " message=" + h.Message + " type=" + h.Type + " tag=" + h.CustomTag + camera);
        }
    }
}
