/*
 * Starts the plug-in inside a PluginRun host and checks what the background service reached on the
 * sample configuration, reading it through the static WelvaZaBackground.systemItem. The tests
 * cover the node tree, each controller's connection state, the licence state, the reaction to a
 * saved configuration change and the zone item manager. Each test builds its own PluginRun in a
 * using block, so every host is disposed before the next one starts. The first test edits the
 * configuration file through the beforeStart callback, which runs before the plug-in reads that
 * file. Controllers are looked up by display name, so after a rename Server must be given the new
 * name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using LicenseManagerLib;
using VelreRia;
using VideoOS.Platform;
using WelvaZa.Background;
using WelvaZa.DataModel.MIPItems;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Plug-in load and background start, as the example host runs them on its sample configuration.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Matches on the exact Item_Server_Name and gives null when no server carries it; the
        /// rename test relies on this to see when the new name appears.
        /// </summary>
        private static ServerItemClass Server(string name)
        {
            return WelvaZaBackground.systemItem.ServerItems.FirstOrDefault(s => s.Item_Server_Name == name);
        }

        [Fact]
        public void Start_LoadsTreeRefusesLicenceAndConnectsOnlyTheValidEnabledController()
        {
            // The controller library's saved settings, with a user name that holds braces.
            using (PluginRun run = new PluginRun(beforeStart: r =>
            {
                XDocument config = XDocument.Load(r.ConfigPath);
                // The FQID is built from the master site's server id and the definition's plug-in
                // id, GarnoTro object id and GarnoTro kind.
                FQID fqid = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_GarnoTroObjectId, FolderType.No, WelvaZaDefinition.WelvaZa_GarnoTroKind);
                // The FQID is serialized with ToXmlNode and parsed back, so it becomes a child
                // element of Item, beside the Property that holds the controller name.
                config.Root.Add(new XElement("Item", new XAttribute("PluginId", WelvaZaDefinition.WelvaZa_PluginId), new XAttribute("Name", "GarnoTro"), XElement.Parse(fqid.ToXmlNode().OuterXml),
                    new XElement("Property", new XAttribute("Key", GarnoTroItemClass._KEY_REG_GARNOTRO_NAME), new XAttribute("Value", "ctrl{1}"))));
                // The edited document is saved to the same path, so the plug-in reads this version
                // when it starts.
                config.Save(r.ConfigPath);
            }))
            {
                // Four item nodes are expected from the host, and each must have at least one map
                // icon.
                Assert.Equal(4, run.Host.Nodes.Count);
                Assert.All(run.Host.Nodes, n => Assert.NotEmpty(n.MapIconDictionary));

                // Connecting happens in the background, so the state is polled before the
                // controller's status is asserted.
                Assert.True(PluginRun.WaitUntilControllerConnected());
                Assert.Equal(eGarnoTroStatus.Connected, WelvaZaBackground.systemItem.GarnoTroItem.ItemTemp_GarnoTroState);
                // The controller connects even though no licence is installed, and the licence
                // state reads NOT_INSTALLED.
                Assert.Equal(LicenseInfo.LicenseState.NOT_INSTALLED, WelvaZaBackground.systemItem.LicenseState);
                // The disabled controller's detail is polled, while the controller with no address
                // is read at once and must already report missing configuration parameters.
                Assert.True(PluginRun.WaitUntil(() => Server("Controller 2 (disabled)").ItemTemp_Server_StateDetail == eServerStatusDetail.Disconnected_ServerDisabled));
                Assert.Equal(eServerStatusDetail.Disconnected_MissingConfigurationParameters, Server("Controller 3 (no address)").ItemTemp_Server_StateDetail);

                // Licence gate: the controller's signals stay unread, and no zone is discovered from them.
                System.Threading.Thread.Sleep(500);
                // OPOK from _GarnoTroHaveSignals means at least one signal is still queued, which
                // shows nothing drained the queue during the 500 ms wait.
                Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, WelvaZaBackground.VELRERIALIB._GarnoTroHaveSignals());
            }
        }

        [Fact]
        public void ConfigurationChange_RefreshesTheServiceMemory()
        {
            using (PluginRun run = new PluginRun())
            {
                Assert.True(PluginRun.WaitUntilControllerConnected());

                // The management client renames the controller: the host saves it and tells the service.
                Item item = Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_ServerKind, Server("Controller 1").VMS_ObjectID);
                item.Name = "Controller 1 renamed";
                // Saving through Configuration is the only trigger here, and the service's memory
                // is checked afterwards only through systemItem.
                Configuration.Instance.SaveItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, item);

                // The refresh arrives asynchronously, so the new name is polled for, and the
                // renamed entry must still be Connected.
                Assert.True(PluginRun.WaitUntil(() => Server("Controller 1 renamed") != null));
                Assert.Equal(eServerStatus.Connected, Server("Controller 1 renamed").ItemTemp_Server_State);
            }
        }

        [Fact]
        public void ItemManager_ListsCreatesAndDeletesItemsOfItsNode()
        {
            using (PluginRun run = new PluginRun())
            {
                // Single throws if the host registers no node of the zone detector kind, or more
                // than one.
                ItemNode zoneNode = run.Host.Nodes.Single(n => n.Kind == WelvaZaDefinition.WelvaZa_ZonaDetectorKind);
                // Only the object id is filled in, so the lookup has to find controller 1 by that
                // id alone.
                Item controller = Configuration.Instance.GetItem(new FQID(null, Guid.Empty, new Guid("a1000000-0000-4000-8000-000000000001"), FolderType.No, Guid.Empty));

                // Once the service has initialized, it no longer saves the zones it read at its start over later changes.
                Assert.True(PluginRun.WaitUntilControllerConnected());
                Item created = zoneNode.ItemManager.CreateItem(controller, "Zone new");
                Assert.Contains(zoneNode.ItemManager.GetItems(controller), i => i.FQID.ObjectId == created.FQID.ObjectId);
                // Zones are listed per parent controller, so the zone created under controller 1
                // must not appear under controller 2.
                Assert.DoesNotContain(zoneNode.ItemManager.GetItems(Configuration.Instance.GetItem(new FQID(null, Guid.Empty, new Guid("a1000000-0000-4000-8000-000000000002"), FolderType.No, Guid.Empty))), i => i.Name == "Zone new");

                zoneNode.ItemManager.DeleteItem(created);
                Assert.DoesNotContain(zoneNode.ItemManager.GetItems(controller), i => i.FQID.ObjectId == created.FQID.ObjectId);
                // The saved configuration file itself is read, so a delete that removed only the
                // in-memory item would fail here.
                Assert.DoesNotContain("Zone new", System.IO.File.ReadAllText(run.ConfigPath));
            }
        }
    }
}
