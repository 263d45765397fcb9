using System.Linq;
using LicenseManagerLib;
using WelvaZa.Background;
using WelvaZa.DataModel.MIPItems;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Plug-in load and background start, as the start runs them on its sample configuration.
    /// </summary>
    public class StartTests
    {
        private static ServerItemClass Server(string name)
        {
            return WelvaZaBackground.systemItem.ServerItems.FirstOrDefault(s => s.Item_Server_Name == name);
        }

        [Fact]
        public void Start_LoadsTreeRefusesLicenceAndConnectsOnlyTheValidEnabledController()
        {
            using (PluginRun run = new PluginRun())
            {
                Assert.Equal(4, run.Host.Nodes.Count);
                Assert.All(run.Host.Nodes, n => Assert.NotEmpty(n.MapIconDictionary));

                Assert.True(PluginRun.WaitUntil(() => Server("Controller 1")?.ItemTemp_Server_State == eServerStatus.Connected));
                Assert.Equal(eGarnoTroStatus.Connected, WelvaZaBackground.systemItem.GarnoTroItem.ItemTemp_GarnoTroState);
                Assert.Equal(LicenseInfo.LicenseState.NOT_INSTALLED, WelvaZaBackground.systemItem.LicenseState);
                Assert.True(PluginRun.WaitUntil(() => Server("Controller 2 (disabled)").ItemTemp_Server_StateDetail == eServerStatusDetail.Disconnected_ServerDisabled));
                Assert.Equal(eServerStatusDetail.Disconnected_MissingConfigurationParameters, Server("Controller 3 (no address)").ItemTemp_Server_StateDetail);
            }
        }
    }
}
