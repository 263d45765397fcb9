using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using WelvaZa.Background;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Base of the plug-in's item managers: the items of one node (kind), kept in the host's
    /// configuration, under a controller item or, for controllers, at the top. A map context-menu
    /// command chosen on one of its items is turned into a request by the node's manager and
    /// handed to the background.
    /// </summary>
    public abstract class ObbevoItemManager : ItemManager
    {
        private Guid _kind;
        private object _contextMenuReceiver;

        protected ObbevoItemManager(Guid kind)
        {
            _kind = kind;
        }

        /// <summary>
        /// The request for a map command on the item, or null when the node has no such command.
        /// </summary>
        protected virtual object CreateRequest(string command, Guid objectId)
        {
            return null;
        }

        public override void Init()
        {
            _contextMenuReceiver = EnvironmentManager.Instance.RegisterReceiver(OnContextMenuCommand, new MessageIdAndRelatedKindFilter(MessageId.Map.ContextMenuCommand, _kind));
        }

        public override void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_contextMenuReceiver);
            _contextMenuReceiver = null;
        }

        /// <summary>
        /// Data is the command string of the chosen menu entry, RelatedFQID the item.
        /// </summary>
        private object OnContextMenuCommand(Message message, FQID destination, FQID sender)
        {
            string command = message.Data as string;
            Guid objectId = message.RelatedFQID.ObjectId;
            object request = CreateRequest(command, objectId);
            if (request == null)
                WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("[{0}] Command[{1}] for ObjectId[{2}] not supported", GetType().Name, command, objectId));
            else
                WelvaZaBackground.AddGenericCommand(request);
            return null;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            return Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, parentItem, _kind);
        }

        /// <summary>
        /// A new item starts with no settings; the background adds the default ones when it
        /// reloads the configuration.
        /// </summary>
        public override Item CreateItem(Item parentItem, string name)
        {
            FQID fqid = parentItem == null
                ? new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, _kind)
                : new FQID(parentItem.FQID.ServerId, parentItem.FQID.ObjectId, Guid.NewGuid(), FolderType.No, _kind);
            Item item = new Item(fqid, name);
            Configuration.Instance.SaveItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, item);
            return item;
        }

        public override void DeleteItem(Item item)
        {
            Configuration.Instance.DeleteItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, item);
        }
    }
}
