using System;
using System.Collections.Generic;
using VideoOS.Platform.Background;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Manager of the controller (server) node: its items are top-level items of the host's
    /// configuration, with no map commands. The texts below are the messages of the power events
    /// of a controller.
    /// </summary>
    public class ObbevoServerItemManager : ObbevoItemManager
    {
        public static string _EVENT_CONTROLLER_ON = "Controller ON";
        public static string _EVENT_CONTROLLER_OFF = "Controller OFF";
        public static string _EVENT_CONTROLLER_NOT_LICENSED = "Controller Not Licensed";

        /// <summary>
        /// The background plug-ins are those of the definition; this manager only keeps the
        /// items in the host's configuration.
        /// </summary>
        public ObbevoServerItemManager(Guid kind, List<BackgroundPlugin> backgroundPlugins) : base(kind)
        {
        }
    }
}
