/*
 * Tests AppSettings, the log-level filter and the id-list helpers by pointing AppSettings at
 * temporary config files. AppSettings keeps its values in static fields that are filled once.
 * LoadSettings therefore resets every non-constant static field and reruns the type initializer.
 * It then sets the private _ConfigurationFilePath through reflection, so the next read uses the
 * test file. Dispose resets AppSettings again, clears the log4net configuration of the plug-in
 * assembly's repository and deletes the temporary files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Repository;
using WelvaZa.Background;
using WelvaZa.DataModel;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Settings: WelvaZa.dll.config beside the plug-in, the defaults of AppSettings, the log-level filter of
    /// WelvaZaDefinition.Log, and the id-list conversion.
    /// </summary>
    public class WelvaZaSettingsTests : IDisposable
    {
        /// <summary>
        /// Holds the temporary config files written by LoadSettings, which Dispose deletes.
        /// </summary>
        private readonly List<string> _files = new List<string>();

        /// <summary>
        /// AppSettings reads its file once and caches every value: start it again, as a new process would, reading
        /// the given file (null = the one beside WelvaZa.dll).
        /// </summary>
        private void LoadSettings(string appSettings)
        {
            // The reset also runs when appSettings is null, so the file beside the assembly is
            // read afresh.
            ResetAppSettings();
            if (appSettings == null)
                return;
            // A new GUID for each file keeps the names apart across tests and theory cases.
            string path = Path.Combine(Path.GetTempPath(), "WelvaZaSettingsTests_" + Guid.NewGuid().ToString("N") + ".config");
            // The given add elements are wrapped in the appSettings section of a minimal
            // configuration document, and an empty string gives an empty section.
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            _files.Add(path);
            // The path is set after the reset, because the reset clears static fields.
            typeof(AppSettings).GetProperty("_ConfigurationFilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, path);
        }

        private static void ResetAppSettings()
        {
            // Constants (IsLiteral) cannot be set, so they are skipped; value-type fields get
            // their zero value and all others get null.
            foreach (FieldInfo f in typeof(AppSettings).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Invoking TypeInitializer runs the static constructor again, which the runtime
            // otherwise runs only once per type.
            typeof(AppSettings).TypeInitializer.Invoke(null, null);
        }

        public void Dispose()
        {
            ResetAppSettings();
            // This removes the MemoryAppender that the log test attaches to this repository, so
            // later tests do not see it.
            LogManager.GetRepository(typeof(WelvaZaDefinition).Assembly).ResetConfiguration();
            foreach (string f in _files)
                File.Delete(f);
        }

        [Fact]
        public void ShippedConfig_BesideAssembly_HasEverySettingAndLog4net()
        {
            LoadSettings(null);
            // With no test file, the configuration file must lie in the directory of the
            // AppSettings assembly.
            Assert.Equal(Path.GetDirectoryName(typeof(AppSettings).Assembly.Location), Path.GetDirectoryName(AppSettings.ConfigurationFilePath));

            XElement root = XDocument.Load(AppSettings.ConfigurationFilePath).Root;
            var keys = root.Element("appSettings").Elements("add").Select(e => (string)e.Attribute("key")).ToList();
            // Both key lists are sorted, so order does not matter, but a missing, extra or
            // duplicate key fails.
            Assert.Equal(new[] { AppSettings.LOG_LEVEL_FIELDNAME, AppSettings.STARTUP_MODE_FIELDNAME, AppSettings.SIG_THRESHOLD_SEC_FIELDNAME,
                    AppSettings.GARNOTRO_LAGCMD_MS_FIELDNAME, AppSettings.GARNOTRO_PATH_LOG_FIELDNAME, AppSettings.VIEW_DIAGNOSTIC_INTERVAL_FIELDNAME,
                    AppSettings.ENABLE_MESSAGE_COMMUNICATION_FIELDNAME }.OrderBy(k => k), keys.OrderBy(k => k));
            // The log4net section must refer to the LogPath property.
            Assert.Contains("%property{LogPath}", root.Element("log4net").ToString());
        }

        [Fact]
        public void Settings_ConfiguredValues_AreReturned()
        {
            // Each setting gets a valid value that differs from its default, so every assertion
            // shows the file was read.
            LoadSettings("<add key=\"LogLevel\" value=\"High\"/><add key=\"StartupMode\" value=\"Clean\"/>"
                + "<add key=\"SigThresholdSec\" value=\"60\"/><add key=\"GarnoTroLagCmdMs\" value=\"25\"/>"
                + "<add key=\"GarnoTroPathLog\" value=\"/tmp/garnotro.log\"/><add key=\"ViewDiagnosticInterval\" value=\"5000\"/>"
                + "<add key=\"EnableMessageCommunication\" value=\"False\"/>");

            Assert.Equal(LogginLevel.High, AppSettings.LOG_LEVEL);
            Assert.Equal(AppSettings.StartupMode.Clean, AppSettings.STARTUP_MODE);
            Assert.Equal(60, AppSettings.SIG_THRESHOLD_SEC);
            Assert.Equal(25, AppSettings.GARNOTRO_LAGCMD_MS);
            Assert.Equal("/tmp/garnotro.log", AppSettings.GARNOTRO_PATH_LOG);
            Assert.Equal(5000, AppSettings.VIEW_DIAGNOSTIC_INTERVAL);
            Assert.False(AppSettings.ENABLE_MESSAGE_COMMUNICATION);
        }

        /// <summary>
        /// The empty case leaves out every key. The other case gives lower-case enum names, a
        /// non-number, a decimal for an integer, an empty value and 0 for a boolean, and it omits
        /// GarnoTroPathLog. Every one of these must fall back to the same default as a missing key.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("<add key=\"LogLevel\" value=\"debug\"/><add key=\"StartupMode\" value=\"clean\"/>"
            + "<add key=\"SigThresholdSec\" value=\"abc\"/><add key=\"GarnoTroLagCmdMs\" value=\"1.5\"/>"
            + "<add key=\"ViewDiagnosticInterval\" value=\"\"/><add key=\"EnableMessageCommunication\" value=\"0\"/>")]
        public void Settings_MissingOrInvalidValues_GiveDefaults(string appSettings)
        {
            LoadSettings(appSettings);

            Assert.Equal(LogginLevel.Medium, AppSettings.LOG_LEVEL);
            Assert.Equal(AppSettings.StartupMode.Normal, AppSettings.STARTUP_MODE);
            Assert.Equal(390, AppSettings.SIG_THRESHOLD_SEC);
            Assert.Equal(10, AppSettings.GARNOTRO_LAGCMD_MS);
            Assert.Equal(@"c:\GarnoTro.log", AppSettings.GARNOTRO_PATH_LOG);
            Assert.Equal(10000, AppSettings.VIEW_DIAGNOSTIC_INTERVAL);
            Assert.True(AppSettings.ENABLE_MESSAGE_COMMUNICATION);
        }

        [Theory]
        [InlineData("Low", "Low")]
        [InlineData("Medium", "Low Medium")]
        [InlineData("High", "Low Medium High")]
        [InlineData("Debug", "Low Medium High Debug")]
        public void Log_PassesOnlyTheDetailLevelsOfTheConfiguredLogLevel(string logLevel, string passed)
        {
            // The repository is reset and given a MemoryAppender, so the messages written below
            // are captured.
            LoadSettings("<add key=\"LogLevel\" value=\"" + logLevel + "\"/>");
            ILoggerRepository repository = LogManager.GetRepository(typeof(WelvaZaDefinition).Assembly);
            repository.ResetConfiguration();
            var memory = new MemoryAppender();
            BasicConfigurator.Configure(repository, memory);

            // One Warn message is written per detail level, named after that level; for example,
            // High lets Low, Medium and High through and drops Debug.
            foreach (LogginLevel detail in new[] { LogginLevel.Low, LogginLevel.Medium, LogginLevel.High, LogginLevel.Debug })
                WelvaZaDefinition.Log(LogType.Warn, detail, detail.ToString());

            Assert.Equal(passed, string.Join(" ", memory.GetEvents().Select(e => e.RenderedMessage)));
            // The detail level decides whether a message is written but not its log4net level,
            // which stays Warn.
            Assert.All(memory.GetEvents(), e => Assert.Equal(log4net.Core.Level.Warn, e.Level));
        }

        [Fact]
        public void IdList_SerializeThenDeserialize_GivesTheSameIds()
        {
            var ids = new List<string> { Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };

            string serialized = Utility_Convertion.SerializeListObjectId(ids);

            // The ids are joined by ';' with no trailing separator, and splitting gives back the
            // same ids in the same order.
            Assert.Equal(string.Join(";", ids), serialized);
            Assert.Equal(ids, Utility_Convertion.DeserializeListObjectId(serialized));
        }

        [Fact]
        public void IdList_NullAndEmptyInputs()
        {
            // Null serializes to an empty string, and both null and empty input deserialize to an
            // empty list rather than null or a list with one empty entry.
            Assert.Equal("", Utility_Convertion.SerializeListObjectId(null));
            Assert.Empty(Utility_Convertion.DeserializeListObjectId(null));
            Assert.Empty(Utility_Convertion.DeserializeListObjectId(""));
        }
    }
}
