using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using WelvaZa.Background;
using WelvaZa.DataModel.Communication;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Manager of the group-of-zones node: its items are children of a controller item. A map
    /// context-menu command chosen on a group is handed to the background as a request on
    /// every zone of the group.
    /// </summary>
    public class ObbevoCabinetItemManager : ItemManager
    {
        private Guid _kind;
        private object _contextMenuReceiver;

        public ObbevoCabinetItemManager(Guid kind)
        {
            _kind = kind;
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
        /// Data is the command string of the chosen menu entry, RelatedFQID the group.
        /// </summary>
        private object OnContextMenuCommand(Message message, FQID destination, FQID sender)
        {
            string command = message.Data as string;
            Guid cabinetObjectId = message.RelatedFQID.ObjectId;
            Client_Request_Cabinet request = null;
            if (command == WelvaZaDefinition._WelvaZa_CABINET_CMD_INCLUSION)
                request = new Client_Request_Cabinet_Inclusion(cabinetObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_CABINET_CMD_DISABLE)
                request = new Client_Request_Cabinet_Disable(cabinetObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_CABINET_CMD_STAND_BY)
                request = new Client_Request_Cabinet_Standby(cabinetObjectId);

            if (request == null)
                WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("[CabinetItemManager] Command[{0}] for CABINET ObjectId[{1}] not supported", command, cabinetObjectId));
            else
                WelvaZaBackground.AddGenericCommand(request);
            return null;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            return Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, parentItem, _kind);
        }

        public override Item CreateItem(Item parentItem, string name)
        {
            FQID fqid = new FQID(parentItem.FQID.ServerId, parentItem.FQID.ObjectId, Guid.NewGuid(), FolderType.No, _kind);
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
