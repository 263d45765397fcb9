using System;
using WelvaZa.DataModel.Communication;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Manager of the zone node: its items are children of a controller item. A map
    /// context-menu command chosen on a zone is handed to the background as a zone request.
    /// </summary>
    public class ObbevoZonaDetectorItemManager : ObbevoItemManager
    {
        public ObbevoZonaDetectorItemManager(Guid kind) : base(kind)
        {
        }

        protected override object CreateRequest(string command, Guid zoneObjectId)
        {
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_INCLUSION)
                return new Client_Request_Zone_Inclusion(zoneObjectId);
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_DISABLE)
                return new Client_Request_Zone_Disable(zoneObjectId);
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_STAND_BY)
                return new Client_Request_Zone_Standby(zoneObjectId);
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_HIGH)
                return new Client_Request_Zone_SecLevel_High(zoneObjectId);
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_MEDIUM)
                return new Client_Request_Zone_SecLevel_Medium(zoneObjectId);
            if (command == WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_LOW)
                return new Client_Request_Zone_SecLevel_Low(zoneObjectId);
            return null;
        }
    }
}
