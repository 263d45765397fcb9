using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;

namespace WelvaZa.Admin
{
    /// <summary>
    /// Manager of the controller (server) node: its items are top-level items of the host's
    /// configuration. The texts below are the messages of the power events of a controller.
    /// </summary>
    public class ObbevoServerItemManager : ItemManager
    {
        public static string _EVENT_CONTROLLER_ON = "Controller ON";
        public static string _EVENT_CONTROLLER_OFF = "Controller OFF";
        public static string _EVENT_CONTROLLER_NOT_LICENSED = "Controller Not Licensed";

        private Guid _kind;

        /// <summary>
        /// The background plug-ins are those of the definition; this manager only keeps the
        /// items in the host's configuration.
        /// </summary>
        public ObbevoServerItemManager(Guid kind, List<BackgroundPlugin> backgroundPlugins)
        {
            _kind = kind;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            return Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, parentItem, _kind);
        }

        /// <summary>
        /// A new controller starts with no settings; the background adds the default ones when
        /// it reloads the configuration.
        /// </summary>
        public override Item CreateItem(Item parentItem, string name)
        {
            FQID fqid = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, _kind);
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
