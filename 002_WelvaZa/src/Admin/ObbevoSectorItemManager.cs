using System;
using WelvaZa.DataModel.Communication;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Manager of the sector node: its items are children of a controller item. A map
    /// context-menu command chosen on a sector is handed to the background as a request on
    /// every zone of the sector.
    /// </summary>
    public class ObbevoSectorItemManager : ObbevoItemManager
    {
        public ObbevoSectorItemManager(Guid kind) : base(kind)
        {
        }

        protected override object CreateRequest(string command, Guid sectorObjectId)
        {
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_INCLUSION)
                return new Client_Request_Sector_Inclusion(sectorObjectId);
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_DISABLE)
                return new Client_Request_Sector_Disable(sectorObjectId);
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_STAND_BY)
                return new Client_Request_Sector_Standby(sectorObjectId);
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_HIGH)
                return new Client_Request_Sector_SecLevel_High(sectorObjectId);
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_MEDIUM)
                return new Client_Request_Sector_SecLevel_Medium(sectorObjectId);
            if (command == WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_LOW)
                return new Client_Request_Sector_SecLevel_Low(sectorObjectId);
            return null;
        }
    }
}
