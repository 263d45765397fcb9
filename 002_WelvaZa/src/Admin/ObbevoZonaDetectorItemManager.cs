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
    /// Manager of the zone node: its items are children of a controller item. A map
    /// context-menu command chosen on a zone is handed to the background as a zone request.
    /// </summary>
    public class ObbevoZonaDetectorItemManager : ItemManager
    {
        private Guid _kind;
        private object _contextMenuReceiver;

        public ObbevoZonaDetectorItemManager(Guid kind)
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
        /// Data is the command string of the chosen menu entry, RelatedFQID the zone.
        /// </summary>
        private object OnContextMenuCommand(Message message, FQID destination, FQID sender)
        {
            string command = message.Data as string;
            Guid zoneObjectId = message.RelatedFQID.ObjectId;
            Client_Request_Zone request = null;
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_INCLUSION)
                request = new Client_Request_Zone_Inclusion(zoneObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_DISABLE)
                request = new Client_Request_Zone_Disable(zoneObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_STAND_BY)
                request = new Client_Request_Zone_Standby(zoneObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_HIGH)
                request = new Client_Request_Zone_SecLevel_High(zoneObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_MEDIUM)
                request = new Client_Request_Zone_SecLevel_Medium(zoneObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_LOW)
                request = new Client_Request_Zone_SecLevel_Low(zoneObjectId);

            if (request == null)
                WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("[ZoneItemManager] Command[{0}] for ZONE ObjectId[{1}] not supported", command, zoneObjectId));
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
