/*
 * Supplies application settings read from a configuration file next to the executing assembly.
 * Each value is read once and then cached in a static backing field. Every setting getter checks
 * its field against a "not read yet" marker (null, -1 or a Null enum member), opens the shared
 * mapped Configuration on demand, reads its appSettings key and converts the text. A missing key
 * stores the default and logs a "not configured" warning. Any exception, whether from opening the
 * file or from conversion, stores the default and logs a "not valid" warning. No code here resets
 * a cached field, so a value read once is kept for the rest of the process.
 */
using WelvaZa.Background;
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace WelvaZa.DataModel
{
    public static class AppSettings
    {

        #region SET DEFAULT PATH
        /// <summary>
        /// Null until AssemblyFolder is first read, then holds the resolved directory so the
        /// reflection lookup runs only once.
        /// </summary>
        private static string _AssemblyFolder { get; set; } = null;
        public static string AssemblyFolder
        {
            get
            {
                // GetExecutingAssembly returns the assembly that contains this class. The folder
                // is therefore that DLL's location, not necessarily the host process's executable
                // folder.
                if (_AssemblyFolder == null)
                {
                    //Setup path to the folder of the executing assembly
                    _AssemblyFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
                return _AssemblyFolder;
            }
        }
        #endregion

        #region SETUP CONFIGURATIONS
        private static string _ConfigurationFilePath { get; set; } = null;
        public static string ConfigurationFilePath
        {
            get
            {
                // Built from AssemblyFolder, so the config is looked up beside the DLL. For
                // example, a folder of C:\Plugins\WelvaZa gives
                // C:\Plugins\WelvaZa\WelvaZa.dll.config.
                if (_ConfigurationFilePath == null)
                {
                    //Setup path to the config file inside the assembly folder
                    _ConfigurationFilePath = Path.Combine(AssemblyFolder, "WelvaZa.dll.config");
                }
                return _ConfigurationFilePath;
            }
        }

        private static Configuration _Configuration { get; set; } = null;
        private static Configuration Configuration
        {
            get
            {
                // Opened once and shared by every setting getter. Each getter touches it inside
                // its own try block, so a failure to open the file ends up in that getter's catch
                // and yields its default.
                if (_Configuration == null)
                {
                    //Setup configuration
                    _Configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = ConfigurationFilePath }, ConfigurationUserLevel.None);
                }
                return _Configuration;
            }
        }

        /// <summary>
        /// The default is taken as text, so callers with numeric, bool or enum settings pass
        /// defaultValue.ToString(). Logged at Low level.
        /// </summary>
        private static void WriteLogFieldNotConfigured(string fieldName, string default_value)
        {
            WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("[AppSettings] '" + fieldName + "' is not configured. set default value [" + default_value + "]"));
        }

        /// <summary>
        /// Called only from the getters' catch blocks. It covers both a configuration that could
        /// not be opened and a value that failed to convert.
        /// </summary>
        private static void WriteLogFieldNotValid(string fieldName, string default_value)
        {
            WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("[AppSettings] '" + fieldName + "' is not valid. The value is set to the default value [" + default_value + "]"));
        }
        #endregion

        #region GarnoTroPolling_LogName
        private static string _GarnoTroPathLog = null;
        public static string GARNOTRO_PATH_LOG_FIELDNAME = "GarnoTroPathLog";
        public static string GARNOTRO_PATH_LOG
        {
            get
            {
                // Null is the "not read yet" marker. A key present with an empty value stores ""
                // and is cached as is; it is not replaced by the default.
                if (_GarnoTroPathLog == null)
                {
                    var fieldName = GARNOTRO_PATH_LOG_FIELDNAME;
                    string defaultValue = @"c:\GarnoTro.log";
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            _GarnoTroPathLog = Configuration.AppSettings.Settings[fieldName].Value;
                        }
                        else
                        {
                            _GarnoTroPathLog = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue);
                        }
                    }
                    catch
                    {
                        _GarnoTroPathLog = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue);
                    }
                }
                return _GarnoTroPathLog;
            }
        }
        #endregion

        #region GarnoTroLagCmdMs
        /// <summary>
        /// -1 marks "not read yet". A configured value of -1 is returned but, since it equals the
        /// marker, is read from the configuration again on every access.
        /// </summary>
        private static int _GarnoTroLagCmdMs = -1;
        public static string GARNOTRO_LAGCMD_MS_FIELDNAME = "GarnoTroLagCmdMs";
        public static int GARNOTRO_LAGCMD_MS
        {
            get
            {
                if (_GarnoTroLagCmdMs == -1)
                {
                    var fieldName = GARNOTRO_LAGCMD_MS_FIELDNAME;
                    int defaultValue = 10;//ms
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            // Convert.ToInt32 throws on text like "abc" (FormatException) or
                            // "99999999999" (OverflowException). Either way the catch stores 10
                            // and logs "not valid".
                            _GarnoTroLagCmdMs = Convert.ToInt32(Configuration.AppSettings.Settings[fieldName].Value);
                        }
                        else
                        {
                            _GarnoTroLagCmdMs = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue.ToString());
                        }
                    }
                    catch
                    {
                        _GarnoTroLagCmdMs = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue.ToString());
                    }
                }
                return _GarnoTroLagCmdMs;
            }
        }

        #endregion

        #region SIG_SecondsTimeoutPreset
        /// <summary>
        /// Same -1 marker rule as the other integer settings: a configured -1 is re-read on every
        /// access.
        /// </summary>
        private static int _SigThresholdSec = -1;
        public static string SIG_THRESHOLD_SEC_FIELDNAME = "SigThresholdSec";
        public static int SIG_THRESHOLD_SEC
        {
            get
            {
                if (_SigThresholdSec == -1)
                {
                    var fieldName = SIG_THRESHOLD_SEC_FIELDNAME;
                    // Used both when the key is absent and when its text does not convert to an
                    // int.
                    int defaultValue = 390;
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            _SigThresholdSec = Convert.ToInt32(Configuration.AppSettings.Settings[fieldName].Value);
                        }
                        else
                        {
                            _SigThresholdSec = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue.ToString());
                        }
                    }
                    catch
                    {
                        _SigThresholdSec = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue.ToString());
                    }
                }
                return _SigThresholdSec;
            }
        }
        #endregion

        #region START-UP MODE
        /// <summary>
        /// Null (0) is never produced from configuration; it only marks _StartupMode as not read
        /// yet.
        /// </summary>
        public enum StartupMode : int
        {
            Null = 0,

            Clean = 1,

            Normal = 2
        }
        private static StartupMode _StartupMode = StartupMode.Null;
        public static string STARTUP_MODE_FIELDNAME = "StartupMode";
        public static StartupMode STARTUP_MODE
        {
            get
            {
                if (_StartupMode == StartupMode.Null)
                {
                    var fieldName = STARTUP_MODE_FIELDNAME;
                    StartupMode defaultValue = StartupMode.Normal;
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            string value = Configuration.AppSettings.Settings[fieldName].Value;
                            // The comparison is exact and case-sensitive. "clean" or " Clean" fall
                            // through to the final else.
                            if (value == "Clean")
                            {
                                _StartupMode = StartupMode.Clean;
                            }
                            else if (value == "Normal")
                            {
                                _StartupMode = StartupMode.Normal;
                            }
                            else
                            {
                                // An unrecognised value becomes Normal without any warning, unlike
                                // a missing key, which logs "not configured".
                                _StartupMode = StartupMode.Normal;
                            }
                        }
                        else
                        {
                            _StartupMode = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue.ToString());
                        }
                    }
                    catch
                    {
                        _StartupMode = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue.ToString());
                    }
                }
                return _StartupMode;
            }
        }

        #endregion

        #region VIEW_DIAGNOSTIC_INTERVAL
        /// <summary>
        /// -1 marks "not read yet"; a configured -1 is therefore re-read on each access.
        /// </summary>
        private static int _ViewDiagnosticInterval = -1;
        public static string VIEW_DIAGNOSTIC_INTERVAL_FIELDNAME = "ViewDiagnosticInterval";
        public static int VIEW_DIAGNOSTIC_INTERVAL
        {
            get
            {
                if (_ViewDiagnosticInterval == -1)
                {
                    var fieldName = VIEW_DIAGNOSTIC_INTERVAL_FIELDNAME;
                    int defaultValue = 10000;
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            _ViewDiagnosticInterval = Convert.ToInt32(Configuration.AppSettings.Settings[fieldName].Value);
                        }
                        else
                        {
                            _ViewDiagnosticInterval = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue.ToString());
                        }
                    }
                    catch
                    {
                        _ViewDiagnosticInterval = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue.ToString());
                    }
                }
                return _ViewDiagnosticInterval;
            }
        }

        #endregion

        #region EnableMessageCommunication
        /// <summary>
        /// A nullable bool is used because both true and false are valid settings, so null is the
        /// only free "not read yet" value.
        /// </summary>
        private static bool? _EnableMessageCommunication;
        public static string ENABLE_MESSAGE_COMMUNICATION_FIELDNAME = "EnableMessageCommunication";
        public static bool ENABLE_MESSAGE_COMMUNICATION
        {
            get
            {
                // Unlike the other getters, each branch below returns directly instead of falling
                // through to a single return.
                if (_EnableMessageCommunication == null)
                {
                    var fieldName = ENABLE_MESSAGE_COMMUNICATION_FIELDNAME;
                    bool defaultValue = true;
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            // Convert.ToBoolean accepts "true"/"false" in any letter case. Text
                            // such as "1" or "yes" throws, so the catch returns the default true.
                            bool enableMessageCommunication = Convert.ToBoolean(Configuration.AppSettings.Settings[fieldName].Value);
                            _EnableMessageCommunication = enableMessageCommunication;
                            return enableMessageCommunication;
                        }
                        else
                        {
                            _EnableMessageCommunication = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue.ToString());
                            return defaultValue;
                        }
                    }
                    catch
                    {
                        _EnableMessageCommunication = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue.ToString());
                        return defaultValue;
                    }
                }
                else
                {
                    // Reached on every access after the first; it unwraps the cached nullable
                    // value.
                    return Convert.ToBoolean(_EnableMessageCommunication);
                }
            }
        }
        #endregion

        #region LOG_LEVEL
        /// <summary>
        /// LogginLevel.Null is the "not read yet" sentinel.
        /// </summary>
        private static LogginLevel _LogConfig = LogginLevel.Null;
        public static string LOG_LEVEL_FIELDNAME = "LogLevel";
        public static LogginLevel LOG_LEVEL
        {
            get
            {
                if (_LogConfig == LogginLevel.Null)
                {
                    var fieldName = LOG_LEVEL_FIELDNAME;
                    LogginLevel defaultValue = LogginLevel.Medium;
                    try
                    {
                        if (Configuration.AppSettings.Settings[fieldName] != null)
                        {
                            string value = Configuration.AppSettings.Settings[fieldName].Value;
                            // Matching is exact and case-sensitive, so "debug" is not recognised.
                            if (value == "Low")
                            {
                                _LogConfig = LogginLevel.Low;
                            }
                            else if (value == "Medium")
                            {
                                _LogConfig = LogginLevel.Medium;
                            }
                            else if (value == "High")
                            {
                                _LogConfig = LogginLevel.High;
                            }
                            else if (value == "Debug")
                            {
                                _LogConfig = LogginLevel.Debug;
                            }
                            else
                            {
                                // An unrecognised level silently becomes Medium; only a missing
                                // key or an exception is logged.
                                _LogConfig = defaultValue;
                            }
                        }
                        else
                        {
                            _LogConfig = defaultValue;
                            WriteLogFieldNotConfigured(fieldName, defaultValue.ToString());
                        }
                    }
                    catch
                    {
                        _LogConfig = defaultValue;
                        WriteLogFieldNotValid(fieldName, defaultValue.ToString());
                    }
                }
                return _LogConfig;
            }
        }
        #endregion
    }
}
