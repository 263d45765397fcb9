using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using WelvaZa.Background;
using WelvaZa.DataModel.MIPItems;
using WelvaZaHost;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Runs the plug-in as the example host does (example's Host) on a copy of its sample configuration, with the
    /// device stand-in answering from the sample field (or from the field text a test gives).
    /// </summary>
    public sealed class PluginRun : IDisposable
    {
        public Host Host { get; } = new Host();
        public string ConfigPath { get; }
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "welvaza-" + Guid.NewGuid().ToString("N"));

        public PluginRun(string field = null, Action<PluginRun> beforeStart = null, bool eventServer = true)
        {
            string bin = Path.GetDirectoryName(typeof(PluginRun).Assembly.Location);
            Directory.CreateDirectory(_dir);
            ConfigPath = Path.Combine(_dir, "host-config.xml");
            File.Copy(Path.Combine(bin, "host-config.xml"), ConfigPath);
            string fieldPath = Path.Combine(_dir, "field.txt");
            if (field == null)
                File.Copy(Path.Combine(bin, "field.txt"), fieldPath);
            else
                File.WriteAllText(fieldPath, field);
            Environment.SetEnvironmentVariable("GARNOTRO_FIELD", fieldPath);
            beforeStart?.Invoke(this);
            Host.Start(ConfigPath, eventServer);
        }

        /// <summary>
        /// Polls until the condition holds; false when it still does not after the time-out. A list of the running service
        /// changed while the condition read it counts as not yet.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Holds(condition))
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Waits until the service has started and connected the sample's enabled controller.
        /// </summary>
        public static bool WaitUntilControllerConnected()
        {
            return WaitUntil(() => WelvaZaBackground.systemItem.ServerItems.Any(s => s.Item_Server_Name == "Controller 1" && s.ItemTemp_Server_State == eServerStatus.Connected));
        }

        private static bool Holds(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            Host.Stop();
            // The service leaves the controller library and its memory of the items; the next run starts as a new event server.
            WelvaZaBackground.VELRERIALIB?.Close();
            WelvaZaBackground.systemItem = new SystemItemClass();
            Environment.SetEnvironmentVariable("GARNOTRO_FIELD", null);
            Directory.Delete(_dir, true);
        }
    }
}
