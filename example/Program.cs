// The example host: plays the VMS host's part in one process, with the stand-ins of stubs/. It loads the host
// configuration, loads the plug-in, starts its item managers and its service, shows its management page on
// request ("admin"), and on "trigger <objectId> <command>" does what the host's map does when that context-menu
// command of that item is chosen. Runs until standard input closes or says "quit".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;
using WelvaZa;

namespace WelvaZaHost
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WelvaZaHost.exe <host-config.xml> [admin] [no-event-server]");
                return 1;
            }
            Host host = new Host();
            host.Start(args[0], !args.Contains("no-event-server"));
            if (args.Contains("admin"))
                host.ShowAdmin();

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3 && parts[0] == "trigger")
                    host.Trigger(parts[1], parts[2]);
                else if (parts.Length > 0)
                    Console.Error.WriteLine("commands: trigger <objectId> <command> | quit");
            }

            host.Stop();
            return 0;
        }
    }

    /// <summary>
    /// The host's part: what the management client, the event server and the map do with the plug-in.
    /// </summary>
    public class Host
    {
        public WelvaZaDefinition Definition { get; private set; }
        public List<ItemNode> Nodes { get; private set; }
        public UserControl AdminPage { get; private set; }
        private List<ItemManager> _managers;
        private List<BackgroundPlugin> _services;
        private Form _window;
        private Thread _ui;

        /// <summary>
        /// Without the event server (no-event-server), only the management client's part runs and no message connection is up.
        /// </summary>
        public void Start(string configPath, bool eventServer = true)
        {
            MessageCommunicationManager.EventServerRunning = eventServer;
            Configuration.Instance.Load(configPath);

            Definition = new WelvaZaDefinition();
            Definition.Init();
            Nodes = AllNodes(Definition.ItemNodes).ToList();
            _managers = Nodes.Where(n => n.ItemManager != null).Select(n => n.ItemManager).ToList();
            _managers.ForEach(m => m.Init());

            // Event server: start the services, then tell them the configuration of each kind, as the host does.
            _services = (Definition.BackgroundPlugins ?? new List<BackgroundPlugin>())
                .Where(b => eventServer && b.TargetEnvironments.Contains(EnvironmentType.Service)).ToList();
            _services.ForEach(s => s.Init());
            Guid[] kinds = { WelvaZaDefinition.WelvaZa_GarnoTroKind, WelvaZaDefinition.WelvaZa_ServerKind, WelvaZaDefinition.WelvaZa_ZonaDetectorKind,
                WelvaZaDefinition.WelvaZa_SectorKind, WelvaZaDefinition.WelvaZa_CabinetKind };
            foreach (Guid kind in kinds)
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.ConfigurationChangedIndication)
                {
                    RelatedFQID = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.Empty, FolderType.No, kind)
                });
        }

        /// <summary>
        /// Management client: the plug-in's page in a window, with its own message loop.
        /// </summary>
        public void ShowAdmin()
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            _ui = new Thread(() =>
            {
                _window = new Form { Text = Definition.Name, Width = 900, Height = 700 };
                AdminPage = Definition.GenerateUserControl();
                AdminPage.Dock = DockStyle.Fill;
                _window.Controls.Add(AdminPage);
                _window.Shown += (s, e) => shown.Set();
                Application.Run(_window);
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            shown.WaitOne();
        }

        /// <summary>
        /// The map offers an item the context menu of its node; choosing a command sends it with the item's FQID.
        /// </summary>
        public bool Trigger(string objectId, string command)
        {
            Guid id;
            Item item = Guid.TryParse(objectId, out id)
                ? Configuration.Instance.GetItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, id, FolderType.No, Guid.Empty))
                : null;
            ItemNode node = item == null ? null : Nodes.FirstOrDefault(n => n.Kind == item.FQID.Kind);
            if (node == null || node.ContextMenu == null || !node.ContextMenu.Any(c => c.Command == command))
            {
                Console.Error.WriteLine("trigger: no item " + objectId + " with the map command " + command);
                return false;
            }
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Map.ContextMenuCommand, command) { RelatedFQID = item.FQID });
            return true;
        }

        /// <summary>
        /// Closes everything in the reverse order of Start.
        /// </summary>
        public void Stop()
        {
            if (_window != null)
            {
                _window.Invoke(new Action(_window.Close));
                _ui.Join();
            }
            _services.AsEnumerable().Reverse().ToList().ForEach(s => s.Close());
            _managers.AsEnumerable().Reverse().ToList().ForEach(m => m.Close());
            Definition.Close();
        }

        static IEnumerable<ItemNode> AllNodes(IEnumerable<ItemNode> nodes)
        {
            foreach (ItemNode node in nodes ?? Enumerable.Empty<ItemNode>())
            {
                yield return node;
                foreach (ItemNode child in AllNodes(node.Children))
                    yield return child;
            }
        }
    }
}
