/*
 * Keeps the plugin's in-memory view of its VMS configuration: one GarnoTro item and a list of
 * server items, each holding zones, sectors and cabinets. Both are read lazily from
 * VideoOS.Platform.Configuration through their properties and cached in private fields. The
 * ForceAllign and Refresh methods re-read configuration into those caches after a change, and
 * ReloadtServerList clears them so the next read starts over. Initialization runs first: it resets
 * the status flags, registers the GarnoTro item when configuration has none, checks registrations
 * and server IDs, and leaves everything disconnected. Later calls push licence, view mode and
 * connection state down to every server.
 */
using VelreRia;
using WelvaZa.Background;
using WelvaZa.DataModel.MIPItems;
using LicenseManagerLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems {
    /// <summary>
    /// Instance members work on the two caches below, while the GetAll methods read the servers of
    /// the instance held in WelvaZaBackground.systemItem.
    /// </summary>
    public class SystemItemClass {
        #region enum
        /// <summary>
        /// SystemView starts as diagnostic; SetViewMode_To_Diagnostic and SetViewMode_To_SecLevel
        /// switch between the first two values.
        /// </summary>
        public enum SystemViewEnum { diagnostic, secLevel, unknown };

        public enum SystemStatusEnum {
            Init,
            GarnoTroNotInitialized,
            NoServerConfigured
        }
        #endregion

        #region variables
        /// <summary>
        /// When true, CheckServersID returns at once and leaves every server ID as it is in
        /// configuration.
        /// </summary>
        public bool STRESS_TEST_ENABLED = false;
        #endregion

        #region properties

        /// <summary>
        /// Memory set, using VMS FQID. This variable is FQID safe
        /// </summary>
        private GarnoTroItemClass _garnoTroItem { get; set; } = null;
        /// <summary>
        /// A null result is not cached, so while nothing is registered every read repeats the
        /// configuration lookup.
        /// </summary>
        public GarnoTroItemClass GarnoTroItem {
            get {
                if (_garnoTroItem != null)
                    return _garnoTroItem;

                // Lazy load: the first access reads the GarnoTro item from VMS configuration; it can
                // still be null afterwards if nothing is registered.
                ForceAllignGarnoTro();

                return _garnoTroItem;
            }
        }

        /// <summary>
        /// Method used to force memory reload according VMS FQID.
        /// </summary>
        public void ForceAllignGarnoTro() {
            // Looks up the single GarnoTro item by plugin ID, kind and a fixed object ID; a null
            // result also clears the cache, so the previous instance is dropped.
            Item item = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(
                WelvaZaDefinition.WelvaZa_PluginId,
                WelvaZaDefinition.WelvaZa_GarnoTroKind,
                WelvaZaDefinition.WelvaZa_GarnoTroObjectId);

            // The previous in-memory instance is passed in so its temporary runtime fields can be
            // carried over onto the item freshly read from configuration. With no item there is no
            // instance, so GarnoTroItem_Register still registers one.
            _garnoTroItem = item == null ? null : GarnoTroItemClass.AllignTempFieldsInItem(item, _garnoTroItem);
        }
        /// <summary>
        /// Memory set, using VMS FQID. This variable is FQID safe
        /// </summary>
        private List<ServerItemClass> _servers { get; set; } = null;
        /// <summary>
        /// Returns the cache when it is set; otherwise it builds the cache from configuration.
        /// </summary>
        public List<ServerItemClass> ServerItems {
            get {
                if (_servers != null)
                    return _servers;

                // The cache is created empty before ForceAllignServers, so on first load
                // AllignMemory receives an empty list as the previous memory rather than null.
                _servers = new List<ServerItemClass>();
                ForceAllignServers();

                // Only this first load returns a new list sorted by server name. Later reads
                // return the cached list itself, in the order AllignMemory produced, so a caller
                // that adds or removes entries changes the cache.
                return _servers.OrderBy(x => x.Item_Server_Name).ToList();
            }
        }

        /// <summary>
        /// Method used to force memory reload according VMS FQID.
        /// </summary>
        public void ForceAllignServers() {
            // Reads every item of the server kind under the plugin ID with a null parent, then
            // lets AllignMemory combine them with the current cache. The cache can be null here
            // when this runs before the first ServerItems read or after ReloadtServerList.
            List<VideoOS.Platform.Item> items = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(
                WelvaZaDefinition.WelvaZa_PluginId, null, WelvaZaDefinition.WelvaZa_ServerKind);

            _servers = ServerItemClass.AllignMemory(items, _servers);
        }

        /// <summary>
        /// SystemStatus: Some operations depend of status
        /// </summary>
        public bool IsStatus_GarnoTroNotInitialized { get; set; } = false;

        public bool IsStatus_NoServerConfigured { get; set; } = false;

        /// <summary>
        /// Three-state licence flag: null means not yet evaluated, so the first UpdateOBBEVOLicense
        /// call after Initialization always counts as a change and logs.
        /// </summary>
        public bool? IsStatus_IsLicensed { get; set; } = null;

        public SystemViewEnum SystemView { get; set; } = SystemViewEnum.diagnostic;

        public int STRESS_TEST_SIMULATION_SERVER_NUMBER = 500;
        /// <summary>
        /// Holds the last raw state passed to UpdateOBBEVOLicense, whatever its value.
        /// </summary>
        public LicenseInfo.LicenseState LicenseState { get; set; } = LicenseInfo.LicenseState.NoLicenseFound;

        #endregion

        #region constructor
        public SystemItemClass() {
        }
        #endregion

        #region public method
        /// <summary>
        ///   Initialization all fields on configuration to cover first time configuration
        /// </summary>
        public void Initialization() {
            // The order of steps matters: GarnoTroItem_Register runs before CheckRegisteredItem
            // and before the status change at the end, both of which dereference GarnoTroItem, and
            // CheckServersID runs before printing so the dump shows the final IDs.
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "Initialization: in progress ...");

            //Init Status
            IsStatus_IsLicensed = null;
            IsStatus_GarnoTroNotInitialized = false;
            IsStatus_NoServerConfigured = false;
            SystemView = SystemViewEnum.diagnostic;

            //Initial check if GarnoTroItem is already registered
            GarnoTroItem_Register();

            //Check if some item is missing
            CheckRegisteredItem();

            //Check servers unique ID
            CheckServersID();

            //Print all item registered
            PrintAllItemsRegistered();

            // Ends with the GarnoTro item and every server disconnected; the servers are switched
            // without sending events, with Initialization as the detail.
            GarnoTroItem.GarnoTro_StatusChanged(eGarnoTroStatus.Disconnected);
            SetAllServersToDisconnect_NoSendingEvent(eServerStatusDetail.Initialization);

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "Initialization: completed");

        }

        /// <summary>
        /// Return all zone full list
        /// </summary>
        public List<ZoneItemClass> GetAllZones() {
            // Flattens the zones in server order, then in each server's own order; the result is a
            // new list, empty when there are no servers, holding the same zone objects.
            List<ZoneItemClass> TempZoneObbevoMaps = new List<ZoneItemClass>();

            foreach (ServerItemClass serverItem in WelvaZaBackground.systemItem.ServerItems) {
                foreach (ZoneItemClass zoneItem in serverItem.ZoneItems) {
                    TempZoneObbevoMaps.Add(zoneItem);
                }
            }

            return TempZoneObbevoMaps;
        }

        /// <summary>
        /// Return all safe zone full list
        /// </summary>
        public List<SectorItemClass> GetAllSectors() {
            // Same flattening as GetAllZones, applied to each server's SectorItems.
            List<SectorItemClass> TempSectorObbevoMaps = new List<SectorItemClass>();

            foreach (ServerItemClass serverItem in WelvaZaBackground.systemItem.ServerItems) {
                foreach (SectorItemClass sectorItem in serverItem.SectorItems) {
                    TempSectorObbevoMaps.Add(sectorItem);
                }
            }

            return TempSectorObbevoMaps;
        }

        /// <summary>
        /// Return all group list
        /// </summary>
        public List<CabinetItemClass> GetAllCabinets() {
            // Same flattening as GetAllZones, applied to each server's CabinetItems.
            List<CabinetItemClass> TempCabinetObbevoMaps = new List<CabinetItemClass>();

            foreach (ServerItemClass serverItem in WelvaZaBackground.systemItem.ServerItems) {
                foreach (CabinetItemClass cabinetItem in serverItem.CabinetItems) {
                    TempCabinetObbevoMaps.Add(cabinetItem);
                }
            }

            return TempCabinetObbevoMaps;
        }

        public void AlignConfiguration() {
        }

        /// <summary>
        /// Update Obbevo License Status and take decision about system functionality
        /// </summary>
        public void UpdateOBBEVOLicense(LicenseInfo.LicenseState _DEAlicense) {

            #region OBBEVO-474 Cancellazione opzione licenza WELVAZA

            // Missing and LicenseMissingPlug count as unlicensed; every other state counts as
            // licensed.
            if (_DEAlicense == LicenseInfo.LicenseState.Missing || _DEAlicense == LicenseInfo.LicenseState.LicenseMissingPlug)
            {
                // Acts only on a change. Starting from null, Missing sets the flag to false, logs
                // once and marks every server unlicensed; a second Missing call finds false and
                // does nothing more.
                if (IsStatus_IsLicensed != false)
                {
                    IsStatus_IsLicensed = false;
                    WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low,
                        string.Format(string.Format("WelvaZa Is Not Licensed [{0}]", _DEAlicense)));

                    //All servers are NOT licensed
                    SetAllServersToNoLicensed();

                    
                }
            }
            else if (IsStatus_IsLicensed != true)
            {
                // Any state other than the two above is treated as licensed; as with the
                // unlicensed branch, only a change from null or false sets the flag and logs.
                IsStatus_IsLicensed = true;
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,
                    string.Format(string.Format("WelvaZa Is Licensed")));
            }
            #endregion

            // Stored after the flag logic, so while SetAllServersToNoLicensed runs, LicenseState
            // still holds the previous value.
            LicenseState = _DEAlicense;

        }
        
        /// <summary>
        /// Set flag in all OBBEVO servers to request to read objects
        /// </summary>
        public void RequestObjectsFromObbevo() {

            //Force memory servers
            foreach (ServerItemClass server in this.ServerItems) {
                // Reading ServerItems loads the servers first when nothing is cached, so the flag
                // reaches every configured server.
                server.ItemTemp_Server_IsRequestReadObjectsOBBEVO = true;
            }
        }

        /// <summary>
        /// Set All servers to NOT-LICENSED MODE
        /// </summary>
        public void SetAllServersToNoLicensed() {
            // GarnoTroItem is dereferenced directly, so this relies on the item existing in
            // configuration or having been registered by Initialization.
            GarnoTroItem.GarnoTro_StatusChanged(eGarnoTroStatus.NotLicensed);

            foreach (ServerItemClass serverItem in ServerItems) {
                serverItem.Server_NotLicensed();
            }
        }
        
        /// <summary>
        /// Public entry that disconnects the GarnoTro item and then every server without sending
        /// events, passing the caller's detail.
        /// </summary>
        public void SetToDisconnected(eServerStatusDetail statusDetail) {
            GarnoTroItem.GarnoTro_StatusChanged(eGarnoTroStatus.Disconnected);
            SetAllServersToDisconnect_NoSendingEvent(statusDetail);
        }
        /// <summary>
        /// The two helpers differ only in the first argument to Server_Disconnected: false here and
        /// true in the sending variant.
        /// </summary>
        private void SetAllServersToDisconnect_NoSendingEvent(eServerStatusDetail statusDetail) {
            foreach (ServerItemClass serverItem in ServerItems) {
                serverItem.Server_Disconnected(false, statusDetail);
            }
        }

        private void SetAllServersToDisconnect_SendingEvent(eServerStatusDetail statusDetail) {
            foreach (ServerItemClass serverItem in ServerItems) {
                serverItem.Server_Disconnected(true, statusDetail);
            }
        }

        /// <summary>
        /// Method to refresh all WelvaZa memories
        /// </summary>
        public void RefreshAllItem() {
            // The servers are realigned once (the first read of ServerItems does it when there is
            // no memory yet), then the zones, sectors and cabinets of each realigned server.
            ForceAllignGarnoTro();
            if (_servers != null)
                ForceAllignServers();
            foreach (ServerItemClass server in ServerItems) {
                server.ForceAllignZones();
                server.ForceAllignSectors();
                server.ForceAllignCabinets();
            }
        }


        /// <summary>
        /// Method to refresh only GarnoTro
        /// </summary>
        public void RefreshGarnoTroAfterChangeConfig() {
            ForceAllignGarnoTro();
        }

        /// <summary>
        /// Method to refresh Servers memories
        /// </summary>
        public void RefreshServersAfterChangeConfig() {
            // The count in the log is read from ServerItems after realignment, so it reports the
            // refreshed cache.
            ForceAllignServers();
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, 
                string.Format("Refresh memory for ({0} Servers) completed, after change config event", ServerItems.Count));
        }

        /// <summary>
        /// Method to refresh Zones memories
        /// </summary>
        public void RefreshZonesAfterChangeConfig() {
            // The count is summed after each server realigns its zones; for example, two servers
            // with 3 and 4 zones log 7.
            int zoneCount = 0;
            foreach (ServerItemClass server in ServerItems) {
                server.ForceAllignZones();
                zoneCount += server.ZoneItems.Count;
            }
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium,
                string.Format("Refresh memory for ({0} Zones configured on all servers) completed, after change config event", zoneCount));
        }

        /// <summary>
        /// Method to refresh Sector memories
        /// </summary>
        public void RefreshSectorsAfterChangeConfig() {
            // Sectors are realigned and counted per server in the same way as zones.
            int sectorCount = 0;
            foreach (ServerItemClass server in ServerItems) {
                server.ForceAllignSectors();
                sectorCount += server.SectorItems.Count;
            }
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium,
                string.Format("Refresh memory for ({0} Sectors configured on all servers) completed, after change config event", sectorCount));
        }

        /// <summary>
        /// Method to refresh groups memories
        /// </summary>
        public void RefreshCabinetsAfterChangeConfig() {
            // Cabinets are realigned and counted per server in the same way as zones.
            int cabinetCount = 0;
            foreach (ServerItemClass server in ServerItems) {
                server.ForceAllignCabinets();
                cabinetCount += server.CabinetItems.Count;
            }
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium,
                string.Format("Refresh memory for ({0} Cabinets configured on all servers) completed, after change config event", cabinetCount));
        }

        public void ReloadtServerList() {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "Reload Server List: in progress ...");

            //clear memory
            _garnoTroItem = null;
            // With both caches null, the next GarnoTroItem and ServerItems reads query
            // configuration again, and the ServerItems getter passes an empty list to AllignMemory
            // instead of the old server objects.
            _servers = null;

            //Reload memory
            UpdateConfigurationData();

            // CheckServersID is the first ServerItems read after the reset, so it triggers the
            // reload and may renumber and save IDs before each server's InitVariables runs.
            CheckServersID();
            foreach (ServerItemClass server in ServerItems) {
                server.InitVariables();
            }

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "Reload Server List: completed");
        }
        /// <summary>
        /// Unregister all items related with this plugin
        /// </summary>
        public void UnregisterAllItems() {
            string method_name = "[UnregisterAllItems]";
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("[" + method_name + "] In progress.."));

            // Each server removes its child items before the server itself is unregistered; the
            // GarnoTro item is removed last.
            foreach (ServerItemClass serverItem in ServerItems) {
                serverItem.UnregisterAllItems();
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, method_name + ": SERVER: [" + serverItem.Item_Server_Name + "] Unregistered ");
                serverItem.VMS_Unregister();
            }          
            
            // Reading GarnoTroItem here reloads it from configuration if the cache is empty.
            WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, method_name + ": GARNOTRO: [" + GarnoTroItem.Item_GarnoTroName + "] Unregistered ");
            GarnoTroItem.VMS_Unregister();

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("[" + method_name + "] Completed"));
        }

        public void SetViewMode_To_Diagnostic() {
            // SystemView is set before the loop, so it shows the requested mode even when some
            // servers fail to switch.
            SystemView = SystemViewEnum.diagnostic;
            //Now close all sector and zone windows
            foreach (ServerItemClass serverItem in ServerItems) {
                // Each server switches inside its own try, so a failure is logged with that
                // server's name and the remaining servers still change view.
                try {
                    serverItem.ChangeView(VMS_ServerView.diagnostic);
                }
                catch (Exception ex) {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,
                        "SetViewMode_To_Diagnostic " +
                        " Failed for Server [" + serverItem.Item_Server_Name + "]. " + ex);
                }
            }
        }

        public void SetViewMode_To_SecLevel() {
            // Same pattern as SetViewMode_To_Diagnostic, switching every server to secLevel.
            SystemView = SystemViewEnum.secLevel;
            foreach (ServerItemClass serverItem in ServerItems) {
                try {
                    serverItem.ChangeView(VMS_ServerView.secLevel);
                }
                catch (Exception ex) {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,
                        "SetViewMode_To_SecLevel " +
                        " Failed for Server [" + serverItem.Item_Server_Name + "]. " + ex);
                }
            }
        }

        /// <summary>
        /// This methods check if there is any double configuration
        /// </summary>
        public void CheckServersID() {
            if (STRESS_TEST_ENABLED)
                return;

            // With no servers nothing is checked or saved.
            if (ServerItems.Count > 0) {
                var serverItems = ServerItems.OrderBy(x => x.Item_Server_Id);

                // The expected IDs are 1, 2, 3 and so on in sorted order, and the first gap or
                // repeat ends the scan. For example, IDs 1, 2 and 4 pass 1 and 2, then 4 differs
                // from the expected 3.
                ushort ServerId = 1;
                bool doubleCheck = true;
                foreach (ServerItemClass serverItem in serverItems) {
                    if (serverItem.Item_Server_Id != ServerId) {
                        doubleCheck = false;
                        break;
                    }
                    ServerId++;
                }

                // On any mismatch every server is renumbered from 1 in its current ID order and
                // saved: 1, 2, 4 becomes 1, 2, 3, and duplicates 1, 1, 2 become 1, 2, 3. Equal IDs
                // keep their ServerItems order because OrderBy is stable.
                if (!doubleCheck) {
                    ServerId = 1;
                    // ToList takes the sorted order as a snapshot before any ID is overwritten.
                    foreach (ServerItemClass serverItem in serverItems.ToList()) {
                        serverItem.Item_Server_Id = ServerId;
                        ServerId++;
                        serverItem.VMS_SaveItem();
                    }
                }
            }
        }

        
        public void UpdateConfigurationData() {
        }
        #endregion

        #region Private Method
        private void PrintAllItemsRegistered() {
            string MethodName = "[ItemRegistered]";
            // The dump runs only when the log level is neither Low nor Medium; at those two levels
            // a single notice is logged and the method returns.
            if (AppSettings.LOG_LEVEL == LogginLevel.Low || AppSettings.LOG_LEVEL == LogginLevel.Medium) {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(MethodName + " PrintAllItemsRegistered: is disabled when log is Low or Medium"));
                return;
            }

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format("###############################################################################"));
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(MethodName + " List object registered into VMS:"));

            //print GarnoTro ITEM
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + " GARNOTRO: " + GarnoTroItem.VMS_PrintProperties());
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(""));

            //print OBBEVO server
            foreach (ServerItemClass serverItem in ServerItems) {
                // For each server the dump shows its properties, then its sectors, zones and
                // cabinets, each group preceded by a line with its count.
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + " SERVER[" + serverItem.Item_Server_Name + "]: " + serverItem.VMS_PrintProperties());
                
                //print OBBEVO sectors
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + $" SERVER[{serverItem.Item_Server_Name}] SECTORS({serverItem.SectorItems.Count})");
                foreach (SectorItemClass sectorItem in serverItem.SectorItems) {
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + " SERVER[" + serverItem.Item_Server_Name + "] -SECTOR: " + sectorItem.VMS_PrintProperties());
                }
                
                //print OBBEVO zones
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + $" SERVER[{serverItem.Item_Server_Name}] ZONES({serverItem.ZoneItems.Count})");
                foreach (ZoneItemClass zoneItem in serverItem.ZoneItems) {
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + " SERVER[" + serverItem.Item_Server_Name + "] -ZONE: " + zoneItem.VMS_PrintProperties());
                }
                
                //print OBBEVO group zones
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + $" SERVER[{serverItem.Item_Server_Name}] GROUPS ZONES({serverItem.CabinetItems.Count})");
                foreach (CabinetItemClass cabinetItem in serverItem.CabinetItems) {
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, MethodName + " SERVER[" + serverItem.Item_Server_Name + "] -GROUP ZONES: " + cabinetItem.VMS_PrintProperties());
                }

                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(""));
            }

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format("###############################################################################"));
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(""));
        }

        private void CheckRegisteredItem() {
            // The GarnoTro item is checked first, then each server's zones, sectors and cabinets
            // before the server itself.
            GarnoTroItem.CheckRegisteredItem();
            foreach (ServerItemClass serverItem in ServerItems) {
                foreach (ZoneItemClass zoneItem in serverItem.ZoneItems) {
                    zoneItem.CheckRegisteredItem();
                }

                foreach (SectorItemClass SectorItem in serverItem.SectorItems) {
                    SectorItem.CheckRegisteredItem();
                }

                foreach (CabinetItemClass cabinetItem in serverItem.CabinetItems) {
                    cabinetItem.CheckRegisteredItem();
                }

                serverItem.CheckRegisteredItem();

            }
        }
        private void GarnoTroItem_Register() {
            string MethodName = "[GarnoTroItem_Register]";
            // Returns early when the cache already holds an item, so a repeated Initialization
            // does not repeat registration.
            if (_garnoTroItem != null) {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(MethodName + " It is already registered"));
                return;
            }

            Item root_GarnoTroItem = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(
                WelvaZaDefinition.WelvaZa_PluginId,
                WelvaZaDefinition.WelvaZa_GarnoTroKind,
                WelvaZaDefinition.WelvaZa_GarnoTroObjectId);

            // When no configuration item exists, a new GarnoTro item is built from null, created and
            // registered in the VMS; otherwise the existing configuration item is wrapped
            // unchanged.
            if (root_GarnoTroItem == null) {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(MethodName + " GarnoTroItem is not registered. Registration in progress ..."));
                // The null configuration item is passed on deliberately; Create and VMS_Register
                // then run in that order on the new instance.
                _garnoTroItem = new GarnoTroItemClass(root_GarnoTroItem);
                _garnoTroItem.Create();
                _garnoTroItem.VMS_Register();
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(MethodName + " GarnoTroItem is registered"));
            }
            else {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format(MethodName + " GarnoTroItem is already registered"));
                // The existing configuration item is wrapped as it is, without the temporary-field
                // carry-over that ForceAllignGarnoTro performs.
                _garnoTroItem = new GarnoTroItemClass(root_GarnoTroItem);
            }
        }
        #endregion
    }
}
