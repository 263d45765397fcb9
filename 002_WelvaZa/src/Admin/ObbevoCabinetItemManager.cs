using System;
using WelvaZa.DataModel.Communication;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Manager of the group-of-zones node: its items are children of a controller item. A map
    /// context-menu command chosen on a group is handed to the background as a request on
    /// every zone of the group.
    /// </summary>
    public class ObbevoCabinetItemManager : ObbevoItemManager
    {
        public ObbevoCabinetItemManager(Guid kind) : base(kind)
        {
        }

        protected override object CreateRequest(string command, Guid cabinetObjectId)
        {
            if (command == WelvaZaDefinition._WelvaZa_CABINET_CMD_INCLUSION)
                return new Client_Request_Cabinet_Inclusion(cabinetObjectId);
            if (command == WelvaZaDefinition._WelvaZa_CABINET_CMD_DISABLE)
                return new Client_Request_Cabinet_Disable(cabinetObjectId);
            if (command == WelvaZaDefinition._WelvaZa_CABINET_CMD_STAND_BY)
                return new Client_Request_Cabinet_Standby(cabinetObjectId);
            return null;
        }
    }
}
