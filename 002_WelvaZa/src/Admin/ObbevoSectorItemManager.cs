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
    /// Manager of the sector node: its items are children of a controller item. A map
    /// context-menu command chosen on a sector is handed to the background as a request on
    /// every zone of the sector.
    /// </summary>
    public class ObbevoSectorItemManager : ItemManager
    {
        private Guid _kind;
        private object _contextMenuReceiver;

        public ObbevoSectorItemManager(Guid kind)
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
        /// Data is the command string of the chosen menu entry, RelatedFQID the sector.
        /// </summary>
        private object OnContextMenuCommand(Message message, FQID destination, FQID sender)
        {
            string command = message.Data as string;
            Guid sectorObjectId = message.RelatedFQID.ObjectId;
            Client_Request_Sector request = null;
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_INCLUSION)
                request = new Client_Request_Sector_Inclusion(sectorObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_DISABLE)
                request = new Client_Request_Sector_Disable(sectorObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_STAND_BY)
                request = new Client_Request_Sector_Standby(sectorObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_HIGH)
                request = new Client_Request_Sector_SecLevel_High(sectorObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_MEDIUM)
                request = new Client_Request_Sector_SecLevel_Medium(sectorObjectId);
            else if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_LOW)
                request = new Client_Request_Sector_SecLevel_Low(sectorObjectId);

            if (request == null)
                WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("[SectorItemManager] Command[{0}] for SECTOR ObjectId[{1}] not supported", command, sectorObjectId));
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
