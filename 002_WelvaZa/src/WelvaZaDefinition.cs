/*
 * Registers the plug-in with the VideoOS platform and describes what it offers. This covers its
 * identity, a tree of configurable item kinds with controllers at the top and zones, sectors and
 * zone groups beneath, map icons keyed by status GUIDs, map context-menu commands, security
 * actions, one background plugin and a side panel. Init builds all of this after loading the
 * log4net configuration from a file beside the assembly and logging the license state read through
 * LicenseManagerLib. Close empties the lists again. The static Log method filters every message
 * against AppSettings.LOG_LEVEL before handing it to log4net, and the license helpers turn any
 * read failure into a logged error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;


using VideoOS.Platform;  
using VideoOS.Platform.Background;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;
using System.Configuration;
using System.Drawing.Imaging;
using System.Drawing.Design;
using LicenseManagerLib;

using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;

using VideoOS.Platform.Data;
using WelvaZa.DataModel;
using System.Runtime.InteropServices;
using System.Diagnostics;



namespace WelvaZa
{
    /// <summary>
    /// The item tree, side panels and background plugins are held per instance. The context-menu
    /// collections are static, so each instance's Init replaces the ones every other reader sees.
    /// </summary>
    public class WelvaZaDefinition : PluginDefinition
    {
        /// <summary>
        /// A log4net logger named after this class. Where its output goes depends entirely on the
        /// configuration Init loads, so messages logged before that call follow log4net's
        /// unconfigured behaviour.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(WelvaZaDefinition));
        /// <summary>
        /// Logs in two stages. The first switch discards a message whose detail is finer than the
        /// configured level, and the second picks the log4net method from logType. Example: with
        /// LOG_LEVEL Medium, details Low and Medium pass while High and Debug return early. The two
        /// arguments are independent, so a Debug-type message with detail Low passes the first
        /// switch and can still be dropped by log4net's own threshold.
        /// </summary>
        public static void Log(LogType logType, LogginLevel logDetail, string logMsg) 
        {
            switch (WelvaZa.DataModel.AppSettings.LOG_LEVEL) 
            {
                // At Low, only messages whose detail is also Low get through.
                case LogginLevel.Low:
                    if (logDetail != LogginLevel.Low)
                        return;
                    break;
                case LogginLevel.Medium:
                    // At Medium, Low and Medium details pass.
                    if (logDetail == LogginLevel.High || logDetail == LogginLevel.Debug)
                        return;
                    break;
                case LogginLevel.High:
                    // At High, every detail except Debug passes.
                    if (logDetail == LogginLevel.Debug)
                        return;
                    break;
                // Any configured level not listed above, Debug included, lets every message
                // through.
                default:
                    break;
            }
            switch (logType)
            {
                case LogType.Debug:
                    log.Debug(logMsg);
                    break;
                case LogType.Info:
                    log.Info(logMsg);
                    break;
                case LogType.Warn:
                    log.Warn(logMsg);
                    break;
                case LogType.Error:
                    log.Error(logMsg);
                    break;
                case LogType.Fatal:
                    log.Fatal(logMsg);
                    break;
                // An unrecognised logType drops the message without any output.
                default:
                    break;
            }
        }



        /// <summary>
        /// The order matters. Logging is configured first so that every later Log call reaches the
        /// configured appenders. The license state is then read and reported, and only after that
        /// are the menus, icon maps, item tree and side panel built. The inner try keeps a logging
        /// or license failure from stopping the tree from being built. The outer try catches a
        /// failure in the building itself, which leaves every field assigned after the failing step
        /// unset.
        /// </summary>
        public override void Init()
        {
            try
            {
                try
                {
                    // The assembly's own directory serves twice: it is where the config file is
                    // looked for, and it is the value published as LogPath.
                    string fileLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    FileInfo fileConfig = new FileInfo(Path.Combine(fileLocation, "WelvaZa.dll.config"));

                    try
                    {
                        // Set before Configure so that a configuration referring to the LogPath
                        // property resolves it to the assembly directory. A failure here is
                        // ignored and configuration still goes ahead.
                        GlobalContext.Properties["LogPath"] = fileLocation;
                    }
                    catch (System.Exception)
                    {
                    }
                    
                    XmlConfigurator.Configure(fileConfig);

                    // Detail High, so this line appears only when LOG_LEVEL is High, Debug or an
                    // unlisted level.
                    Log(LogType.Debug, LogginLevel.High, string.Format("[WelvaZaDefinition] Init(): Started...", ""));

                    // Read once here for the state, then read again below for the details. Both
                    // reads go through helpers that catch their own exceptions.
                    LicenseInfo.LicenseState licenseState =  GetWelvaZaLicenseState();

                    Log(LogType.Info, LogginLevel.Low, string.Format("-----------------------------------------", ""));
                    Log(LogType.Info, LogginLevel.Low, string.Format("           WelvaZa Plugin", ""));
                    Log(LogType.Info, LogginLevel.Low, string.Format("-----------------------------------------", ""));
                    Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Product Name: {0}", "WelvaZa"));
                    Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Company Name: {0}", "OBBEVO Security"));
                    Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Version: {0}", "1.1.0.0"));
                    Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Configuration: {0}", "Release"));
                    Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] License Manager Lib Version: {0}", "1.0.1.0"));

                    // This returns null when the read throws, and the state read above then
                    // reports NOT_INSTALLED.
                    LicenseInfo li = GetWelvaZaLicenseInstalled();
                    // Each known state writes one line at detail Low. Any other state writes
                    // nothing.
                    switch (licenseState)
                    {
                        case LicenseInfo.LicenseState.NOT_INSTALLED:
                            Log(LogType.Warn, LogginLevel.Low, string.Format("[WelvaZa Service] License: the license is not installed. The Plug-in is blocked and it can not communicate with the subsystems. Please request a license through the 'License Manager Tool' (LMT).", ""));
                            break;
                        case LicenseInfo.LicenseState.LICENSED:
                            Log(LogType.Info, LogginLevel.Low, string.Format(string.Format("[WelvaZa Service] License: the license is correctly installed. License id [{0}]", li.License_Id), ""));
                            break;
                        case LicenseInfo.LicenseState.DEMO:
                            Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Demo Mode: Expiration date " + li.GetDemoExpirationStr(), ""));
                            break;
                        case LicenseInfo.LicenseState.EXPIRED:
                            Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Demo Expirated: Expiration date " + li.GetDemoExpirationStr(), ""));
                            break;
                        default:
                            break;
                    }

                    Log(LogType.Info, LogginLevel.Low, string.Format("[WelvaZa Service] Initialization", ""));
                    Log(LogType.Info, LogginLevel.Low, string.Format("", ""));

                }
                catch (Exception ex)
                {
                    // Logged as Fatal, but Init carries on to build the item tree afterwards.
                    Log(LogType.Fatal, LogginLevel.Low, string.Format("[WelvaZa Service] Initialization. Exceptio:{0}", ex.Message));

                }
                // Controllers get four security actions, including power off and power on. The
                // child kinds below share a shorter list that has only Manage and Read.
                List<SecurityAction> securityActions = new List<SecurityAction>()
                {
                    new SecurityAction("GENERIC_WRITE","Manage"),
                    new SecurityAction("GENERIC_READ","Read"),
                    new SecurityAction("POWEROFF","Power off controller"),
                    new SecurityAction("POWERON","Power on controller"),
                };
                List<SecurityAction> securityActionsNC = new List<SecurityAction>()
                {
                    new SecurityAction("GENERIC_WRITE","Manage"),
                    new SecurityAction("GENERIC_READ","Read"),
                };
                
                // The controller menu is left empty, so MapAlarmContextMenuList returns an empty
                // collection after Init.
                _mapAlarm_Server_CM = new Collection<MapAlarmContextMenu>();
                // Each entry pairs a display label with one of the static command strings further
                // down. The command value is what the entry carries, for example Disable carries
                // ZONE_CMD_EXCLUSION.
                _mapAlarm_ZonaDetector_CM = new Collection<MapAlarmContextMenu>()
                {
                    new MapAlarmContextMenu("Inclusion", _WelvaZa_ZONE_CMD_INCLUSION, null),
                    new MapAlarmContextMenu("Disable", _WelvaZa_ZONE_CMD_DISABLE, null),
                    new MapAlarmContextMenu("Stand-by", _WelvaZa_ZONE_CMD_STAND_BY, null),
                    new MapAlarmContextMenu("SecLevel High", _WelvaZa_ZONE_CMD_SEC_LEVEL_HIGH, null),
                    new MapAlarmContextMenu("SecLevel Medium", _WelvaZa_ZONE_CMD_SEC_LEVEL_MEDIUM, null),
                    new MapAlarmContextMenu("SecLevel Low", _WelvaZa_ZONE_CMD_SEC_LEVEL_LOW, null)

                };
                _mapAlarm_Sector_CM = new Collection<MapAlarmContextMenu>()
                {
                    new MapAlarmContextMenu("Inclusion", _WelvaZa_SECTOR_CMD_INCLUSION, null),
                    new MapAlarmContextMenu("Disable", _WelvaZa_SECTOR_CMD_DISABLE, null),
                    new MapAlarmContextMenu("Stand-by", _WelvaZa_SECTOR_CMD_STAND_BY, null),
                    new MapAlarmContextMenu("SecLevel High", _WelvaZa_SECTOR_CMD_SEC_LEVEL_HIGH, null),
                    new MapAlarmContextMenu("SecLevel Medium", _WelvaZa_SECTOR_CMD_SEC_LEVEL_MEDIUM, null),
                    new MapAlarmContextMenu("SecLevel Low", _WelvaZa_SECTOR_CMD_SEC_LEVEL_LOW, null)
                };
                // Zone groups get only inclusion, disable and stand-by, with no security-level
                // commands.
                _mapAlarm_Cabinet_CM = new Collection<MapAlarmContextMenu>()
                {
                    new MapAlarmContextMenu("Inclusion", _WelvaZa_CABINET_CMD_INCLUSION, null),
                    new MapAlarmContextMenu("Disable", _WelvaZa_CABINET_CMD_DISABLE, null),
                    new MapAlarmContextMenu("Stand-by", _WelvaZa_CABINET_CMD_STAND_BY, null)
                };


                // Each map icon dictionary is keyed by a status GUID. Dictionary.Add throws on a
                // repeated key, so a duplicate GUID would abort Init through the outer catch.
                Dictionary<Guid, Icon> iconServerDictionary = new Dictionary<Guid, Icon>();
                iconServerDictionary.Add(WelvaZa_Server_Connected, Properties.Resources.GarnoTroController);
                iconServerDictionary.Add(WelvaZa_Server_Disconnected, Properties.Resources.GarnoTroController_Disconnected);
                iconServerDictionary.Add(WelvaZa_Server_NotLicensed, Properties.Resources.GarnoTroController_NotLicensed);


                Dictionary<Guid, Icon> iconZonaDictionary = new Dictionary<Guid, Icon>();
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Normal, Properties.Resources.ZoneNormal);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Prealarm, Properties.Resources.ZonePreAlarm);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Alarm, Properties.Resources.ZoneAlarm);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Tamper, Properties.Resources.ZoneTamper);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Fault, Properties.Resources.ZoneFault);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Standby, Properties.Resources.ZoneStandby);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_Disable, Properties.Resources.ZoneDisable);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_NotDefined, Properties.Resources.ZoneNotDefined);
                // The kind GUID itself is also a key, mapped to the not-defined icon, alongside
                // the status keys.
                iconZonaDictionary.Add(WelvaZa_ZonaDetectorKind, Properties.Resources.ZoneNotDefined);
                // Security-level GUIDs share this dictionary with the status GUIDs, so the two
                // sets must not overlap.
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_SecLevel_NotDefined, Properties.Resources.SecLevel_NotDefined);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_SecLevel_High, Properties.Resources.SecLevel_High);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_SecLevel_Medium, Properties.Resources.SecLevel_Medium);
                iconZonaDictionary.Add(WelvaZa_ZonaDetector_SecLevel_Low, Properties.Resources.SecLevel_Low);
                 
                Dictionary<Guid, Icon> iconSectorDictionary = new Dictionary<Guid, Icon>();
                // Sectors have no status icons, only one icon keyed by their kind GUID.
                iconSectorDictionary.Add(WelvaZa_SectorKind, Properties.Resources.Sector);
                 
                Dictionary<Guid, Icon> iconCabinetDictionary = new Dictionary<Guid, Icon>();            
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Normal, Properties.Resources.CabinetNormal);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Prealarm, Properties.Resources.CabinetPreAlarm);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Alarm, Properties.Resources.CabinetAlarm);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Tamper, Properties.Resources.CabinetTamper);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Fault, Properties.Resources.CabinetFault);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Standby, Properties.Resources.CabinetStandby);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_Disable, Properties.Resources.CabinetDisable);
                iconCabinetDictionary.Add(WelvaZa_Cabinet_NotDefined, Properties.Resources.CabinetNotDefined);
                // The zone-group kind GUID maps to the plain zone-group icon, unlike zones, whose
                // kind maps to the not-defined icon.
                iconCabinetDictionary.Add(WelvaZa_CabinetKind, Properties.Resources.Cabinet);
                
                
                // The controller node is top level because its parent is Guid.Empty. Zones,
                // sectors and zone groups are its children because their parent is
                // WelvaZa_ServerKind. ItemsAllowed.Many permits several controllers, and several
                // of each child under every controller.
                _itemNodes = new List<ItemNode>
                {
                    new ItemNode(
                        WelvaZa_ServerKind,
                        Guid.Empty,
                        "MIPPlugin",
                        _img_Server,
                        "Controllers",
                        _img_Server,
                        Category.Text,
                        true,
                        ItemsAllowed.Many,
                        new WelvaZa.Admin.ObbevoServerItemManager(WelvaZa_ServerKind, _backgroundPlugins), 
                        new List<ItemNode>
                        {
                            new ItemNode(
                                WelvaZa_ZonaDetectorKind,
                                WelvaZa_ServerKind,
                                "Zone",
                                _img_ZonaDetector,
                                "Zones",
                                _img_ZonaDetector,
                                Category.Text,
                                true,
                                ItemsAllowed.Many,
                                new WelvaZa.Admin.ObbevoZonaDetectorItemManager(WelvaZa_ZonaDetectorKind),
                                null, 
                                null ) {SecurityActions = securityActionsNC, MapIconDictionary = iconZonaDictionary, ContextMenu = _mapAlarm_ZonaDetector_CM },
                            new ItemNode(
                                WelvaZa_SectorKind,
                                WelvaZa_ServerKind,
                                "Sector",
                                _img_Sector,
                                "Sectors",
                                _img_Sector,
                                Category.Text,
                                true,
                                ItemsAllowed.Many,
                                new WelvaZa.Admin.ObbevoSectorItemManager(WelvaZa_SectorKind),
                                null, 
                                null ) {SecurityActions = securityActionsNC, MapIconDictionary = iconSectorDictionary, ContextMenu = _mapAlarm_Sector_CM },
                            new ItemNode(
                                WelvaZa_CabinetKind,
                                WelvaZa_ServerKind,
                                "Group of Zones",
                                _img_Cabinet,
                                "Groups of Zones",
                                _img_Cabinet,
                                Category.Text,
                                true,
                                ItemsAllowed.Many,
                                new WelvaZa.Admin.ObbevoCabinetItemManager(WelvaZa_CabinetKind),
                                null, 
                                null ) {SecurityActions = securityActionsNC, MapIconDictionary = iconCabinetDictionary, ContextMenu = _mapAlarm_Cabinet_CM }
                        },
                        null)
                        
                        {SecurityActions = securityActions, MapIconDictionary = iconServerDictionary, ContextMenu = _mapAlarm_Server_CM}
                };

                // This adds a new side panel on every Init. Close empties the list again. Created in a
                // lambda so that a runtime without WPF fails here, inside the try, and not on all of Init.
                ((Action)(() => _sidePanelPlugins.Add(new WelvaZa.Client.MIPPlugin1SidePanelPlugin())))();
            }
            catch (Exception ex)
            {
                // Fields that the failing step had not reached keep their previous values. On a
                // first Init, _itemNodes therefore stays null.
                Log(LogType.Fatal, LogginLevel.Low, string.Format("[WelvaZaDefinition] Init(). Exceptio:{0}", ex.Message));
            }

        }

        /// <summary>
        /// Empties the three lists in place, so the properties return empty lists afterwards.
        /// _backgroundPlugins is filled only by its field initializer, so a later Init on the same
        /// instance leaves it empty.
        /// </summary>
        public override void Close()
        {
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _backgroundPlugins.Clear();
        }

        /// <summary>
        /// Passed as the first argument of every ReadLicenseInstalled call in the two license
        /// helpers.
        /// </summary>
        public static string _LICENSE_PHRASE_GENERATION = "<LICENSE_PHRASE>";
        /// <summary>
        /// The command strings are static fields whose values, not whose names, travel with the
        /// context-menu entries. Changing a value changes the command that every menu built
        /// afterwards carries.
        /// </summary>
        public static string _WelvaZa_SERVER_CMD_DIANGOSTIC_VIEW = "SERVER_CMD_DIANGOSTIC_VIEW";

        public static string _WelvaZa_SERVER_CMD_SECLEVEL_VIEW = "SERVER_CMD_SECLEVEL_VIEW";
        /// <summary>
        /// The value keeps its spelling as written: the inclusion command ends in INCLUSIO.
        /// </summary>
        public static string _WelvaZa_ZONE_CMD_INCLUSION = "ZONE_CMD_INCLUSIO";
        public static string _WelvaZa_ZONE_CMD_DISABLE = "ZONE_CMD_EXCLUSION";
        public static string _WelvaZa_ZONE_CMD_STAND_BY = "ZONE_CMD_STAND_BY";
        public static string _WelvaZa_ZONE_CMD_SEC_LEVEL_HIGH = "ZONE_CMD_SEC_LEVEL_HIGH";
        public static string _WelvaZa_ZONE_CMD_SEC_LEVEL_MEDIUM = "ZONE_CMD_SEC_LEVEL_MEDIUM";
        public static string _WelvaZa_ZONE_CMD_SEC_LEVEL_LOW = "ZONE_CMD_SEC_LEVEL_LOW";

        /// <summary>
        /// Sector commands follow the same pattern as the zone commands, with a SECTOR_ prefix.
        /// </summary>
        public static string _WelvaZa_SECTOR_CMD_INCLUSION = "SECTOR_CMD_INCLUSIO";
        public static string _WelvaZa_SECTOR_CMD_DISABLE = "SECTOR_CMD_EXCLUSION";
        public static string _WelvaZa_SECTOR_CMD_STAND_BY = "SECTOR_CMD_STAND_BY";
        public static string _WelvaZa_SECTOR_CMD_SEC_LEVEL_HIGH = "SECTOR_CMD_SEC_LEVEL_HIGH";
        public static string _WelvaZa_SECTOR_CMD_SEC_LEVEL_MEDIUM = "SECTOR_CMD_SEC_LEVEL_MEDIUM";
        public static string _WelvaZa_SECTOR_CMD_SEC_LEVEL_LOW = "SECTOR_CMD_SEC_LEVEL_LOW";

        /// <summary>
        /// Zone-group commands use a CABINET_ prefix and cover only three actions.
        /// </summary>
        public static string _WelvaZa_CABINET_CMD_INCLUSION = "CABINET_CMD_INCLUSIO";
        public static string _WelvaZa_CABINET_CMD_DISABLE = "CABINET_CMD_EXCLUSION";
        public static string _WelvaZa_CABINET_CMD_STAND_BY = "CABINET_CMD_STAND_BY";


        /// <summary>
        /// 16-pixel bitmaps made from icon resources when the type is initialised. They exist
        /// before Init runs and are used for the tree nodes and the Icon property.
        /// </summary>
        protected internal static Image _img_ViewItemPlugin = new Icon(Properties.Resources.ObbevoSecurity, 16, 16).ToBitmap();
        protected internal static Image _img_Plugin = new Icon(Properties.Resources.ObbevoSecurity, 16, 16).ToBitmap();
        protected internal static Image _img_Server = new Icon(Properties.Resources.GarnoTroController, 16, 16).ToBitmap();
        protected internal static Image _img_ZonaDetector= new Icon(Properties.Resources.Sensor, 16, 16).ToBitmap();
        protected internal static Image _img_Sector = new Icon(Properties.Resources.Sector, 16, 16).ToBitmap();
        protected internal static Image _img_Cabinet = new Icon(Properties.Resources.Cabinet, 16, 16).ToBitmap();

        /// <summary>
        /// Fixed identifiers for the plug-in and its item kinds. The tree links children to their
        /// parent through these kinds: every child node names WelvaZa_ServerKind as its parent.
        /// </summary>
        public static Guid WelvaZa_ViewItemPlugin = new System.Guid("6F87E7BC-62B8-4E21-865C-939F871DE7BD");
        public static Guid WelvaZa_PluginId = new Guid("8C08987B-DBE3-4F11-AD35-377087098CBF");
        public static Guid WelvaZa_GarnoTroObjectId = new Guid("F07A20E3-1966-40C0-8A99-0D00EF88A910");
        public static Guid WelvaZa_GarnoTroServerId = new Guid("021184C2-3A01-47C1-AB1D-F8B511419786");
        public static Guid WelvaZa_GarnoTroKind = new Guid("6842F625-3ADC-4490-8054-0D86019A98D6");
        public static Guid WelvaZa_ServerKind = new Guid("5C8FBB04-86AC-42B7-99FA-376E0830E0CB");
        public static Guid WelvaZa_ZonaDetectorKind = new Guid("5467C432-936D-4AB4-8F46-87FCA1999004");
        public static Guid WelvaZa_SectorKind = new Guid("E5B79360-67E9-4D71-8366-F589BEBB332E");
        public static Guid WelvaZa_CabinetKind = new Guid("69C68403-3E65-4844-9479-2A866AED98AF");

        /// <summary>
        /// Keys of the controller icon dictionary. The label strings below are separate values and
        /// are not referenced in this class.
        /// </summary>
        internal static Guid WelvaZa_Server_Connected = new Guid("35D359F0-71E4-4D01-8D0F-B6D3AD86797C");
        internal static Guid WelvaZa_Server_Disconnected = new Guid("247070F7-A426-4664-90C8-E3B59D7AC605");
        internal static Guid WelvaZa_Server_NotLicensed = new Guid("EE23601C-7446-4BEE-8A45-0DAFD827CF2B");
        public static readonly string Label_Server_Status_Connected = "Connected";
        public static readonly string Label_Server_Status_Disconnected = "Disconnected";
        public static readonly string Label_Server_Status_NotLicensed = "NotLicensed";



        /// <summary>
        /// Zone status keys. Each one maps to a distinct icon in the zone dictionary, except
        /// NotDefined, which shares its icon with the zone kind.
        /// </summary>
        internal static Guid WelvaZa_ZonaDetector_Normal = new Guid("CEBE5637-5EB6-47CD-B863-8FD6A0C52BC1");
        internal static Guid WelvaZa_ZonaDetector_Prealarm = new Guid("2B18BF39-8F1A-4495-9A14-48A239D719EF");
        internal static Guid WelvaZa_ZonaDetector_Alarm = new Guid("35AF103F-F40E-485D-AA10-FC72C17241BF");
        internal static Guid WelvaZa_ZonaDetector_Tamper = new Guid("EF070635-34A5-4E19-B6C8-08E1512EA42F");
        internal static Guid WelvaZa_ZonaDetector_Fault = new Guid("266170CA-6CFF-43C9-B62B-E449D8BAC5EF");
        internal static Guid WelvaZa_ZonaDetector_Standby = new Guid("37232660-F151-4BBD-BC38-6B6746A88F5E");
        internal static Guid WelvaZa_ZonaDetector_Disable = new Guid("1407C8C1-233C-40B2-B5CC-105B907D75A0");
        internal static Guid WelvaZa_ZonaDetector_NotDefined = new Guid("8BC07FDE-110B-49F3-9744-5D3B093EF103");

        /// <summary>
        /// Security-level keys, stored in the same dictionary as the zone status keys.
        /// </summary>
        internal static Guid WelvaZa_ZonaDetector_SecLevel_NotDefined = new Guid("626AB922-E2DD-4D77-8E57-390683DA274E");
        internal static Guid WelvaZa_ZonaDetector_SecLevel_High = new Guid("5C4BFF98-78BB-47EC-9922-0E06C4BB5C61");
        internal static Guid WelvaZa_ZonaDetector_SecLevel_Medium = new Guid("95767091-5F98-4ECF-80FE-925B3DE6A15E");
        internal static Guid WelvaZa_ZonaDetector_SecLevel_Low = new Guid("56B691DC-80CA-4028-858F-D8C347C8EE0A");


        /// <summary>
        /// Zone-group status keys, each mapped to its own icon in the zone-group dictionary.
        /// </summary>
        internal static Guid WelvaZa_Cabinet_Normal = new Guid("EA701817-0548-4FB1-8C5F-16507F6AC345");
        internal static Guid WelvaZa_Cabinet_Prealarm = new Guid("58942924-F88C-46E5-A088-4F491FAA1938");
        internal static Guid WelvaZa_Cabinet_Alarm = new Guid("E8B72B59-8394-49AA-8A8F-C2B8ED8BAD1E");
        internal static Guid WelvaZa_Cabinet_Tamper = new Guid("5061D8C8-3D79-40DC-91AB-D45712E5FE4B");
        internal static Guid WelvaZa_Cabinet_Fault = new Guid("FD5A9AEA-E7D3-421C-91CD-98707DEB92AA");
        internal static Guid WelvaZa_Cabinet_Standby = new Guid("2A4FD8D9-0B12-4C38-93F4-43CEDEC7456E");
        internal static Guid WelvaZa_Cabinet_Disable = new Guid("2BA2A510-F967-41F9-886F-FDEE7783035A");
        internal static Guid WelvaZa_Cabinet_NotDefined = new Guid("1FB62477-71DD-4EF4-BA58-E51B9B96DBCA");
        public static readonly string Label_Zone_Status_NotDefined = "Not Defined";


        internal static string _WelvaZa_Device = "Scheda";
        internal static string _WelvaZa_DeviceList = "Elenco schede";

        internal static string ObbevoNetCtrlName = "OBBEVO NET Controllers";
        internal static string WelvaZa_SmartClientPanel = "WelvaZa Control Panel";

        public override Guid Id
        {
            // Returns the same static GUID that the plug-in is identified by everywhere else in
            // this class.
            get { return WelvaZa_PluginId; }
        }
        public override Guid SharedNodeId
        {
            // A new Guid is parsed on every read, but it always has the same value.
            get { return new Guid("485C39BF-2479-41CF-B48D-15E7656406B3"); }
        }
        public override string Name
        {
            get { return "WelvaZa"; }
        }
        public override string SharedNodeName
        {
            get { return "WelvaZa"; }
        }

        public override string Manufacturer
        {
            get { return "OBBEVO Security"; }
        }

        public override string VersionString
        {
            // Init logs its own copy of this version literal, so the two must be changed together.
            get { return "1.1.0.0"; }
        }


        // Gets the Icon of the Plugin
        public override Image Icon
        {
            // The same 16-pixel bitmap object is returned on every read.
            get { return _img_Plugin; }
        }

        /// <summary>
        /// The background plugin is created with the definition, before Init runs. Init passes this
        /// same list to the controller item manager, so Close clearing it also empties what the
        /// manager was given.
        /// </summary>
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>() {
                new WelvaZa.Background.WelvaZaBackground()
        };

        /// <summary>
        /// Null until Init assigns it, and left null if Init fails earlier.
        /// </summary>
        private List<ItemNode> _itemNodes;
        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        private UserControl _treeNodeInofUserControl;
        /// <summary>
        /// Creates a new settings page on every call and keeps only the most recent one in the field.
        /// </summary>
        public override UserControl GenerateUserControl()
        {
            _treeNodeInofUserControl = new WelvaZa.Admin.GarnoTroUserConotrol();
            return _treeNodeInofUserControl;
        }

        /// <summary>
        /// Filled by Init with one side panel per call and emptied by Close.
        /// </summary>
        private List<SidePanelPlugin> _sidePanelPlugins = new List<SidePanelPlugin>();
        public override List<SidePanelPlugin> SidePanelPlugins
        {
            get { return _sidePanelPlugins; }
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get
            {
                return null;
            }
        }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return null; }
        }

        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get
            {
                // Returns the live list itself, not a copy, so changes made through Close show up
                // here.
                return _backgroundPlugins;
            }
        }


        /// <summary>
        /// These collections are static and null until the first Init, and every Init replaces them
        /// with new ones. Code that holds an older reference keeps the old entries.
        /// </summary>
        internal static Collection<MapAlarmContextMenu> _mapAlarm_Server_CM;
        internal static Collection<MapAlarmContextMenu> _mapAlarm_ZonaDetector_CM;
        internal static Collection<MapAlarmContextMenu> _mapAlarm_Sector_CM;
        internal static Collection<MapAlarmContextMenu> _mapAlarm_Cabinet_CM;
        internal static Collection<MapAlarmContextMenu> MapAlarmContextMenuList
        {
            // Exposes only the controller menu, which Init leaves empty.
            get { return _mapAlarm_Server_CM; }
        }
        // read license


        public static LicenseInfo GetWelvaZaLicenseInstalled()
        {
            // Returns the installed license, or null when the read throws. The read itself may
            // also yield null, which GetWelvaZaLicenseState checks for.
            try
            {
                // The same product ID literal appears in GetWelvaZaLicenseState, so the two must
                // stay equal.
                string productId = "8D463334-1529-4BE9-A5A2-C3CEAF8894E0";
                LicenseManagerLib.Product prodInfo = LicenseManagerLib.ProductList.GetProductInfo(productId);
                LicenseManagerLib.LicenseInfo li = LicenseManagerLib.LicenseManagerLib.ReadLicenseInstalled(_LICENSE_PHRASE_GENERATION, productId);
                return li;
            }

            catch (Exception ex)
            {
                Log(LogType.Error, LogginLevel.Low, string.Format("[License] Get License Installed. Exceptio:{0}", ex.Message));
            }
            return null;
        }



        /// <summary>
        /// Reduces both a missing license and a failed read to NOT_INSTALLED. A caller can tell the
        /// two apart only from the Error line this method logs.
        /// </summary>
        public static LicenseInfo.LicenseState GetWelvaZaLicenseState()
        {

            try
            {
                string productId = "8D463334-1529-4BE9-A5A2-C3CEAF8894E0";
                LicenseManagerLib.Product prodInfo = LicenseManagerLib.ProductList.GetProductInfo(productId);
                LicenseManagerLib.LicenseInfo li = LicenseManagerLib.LicenseManagerLib.ReadLicenseInstalled(_LICENSE_PHRASE_GENERATION, productId);
                // A null license without an exception also counts as NOT_INSTALLED.
                if (li != null)
                {
                    return li.GetLicenseState();
                }
                else
                {
                    return LicenseInfo.LicenseState.NOT_INSTALLED;
                }
            }
            catch (Exception ex)
            {
                Log(LogType.Error, LogginLevel.Low, string.Format("[License] Read License. Exceptio:{0}", ex.Message));
            }
            // Reached only after the catch has logged the exception.
            return LicenseInfo.LicenseState.NOT_INSTALLED;

        }

    }
}
