using VelreRia;
using WelvaZa.Background;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
    #region SectorItemClass
    public class SectorItemClass : ItemClass
    {
        #region Properties Class Costants
        const string _KEY_REG_SECTOR_SERVER_ID = "SERVER_ID";
        const string _KEY_REG_SECTOR_PROPERTY_ID = "SECTOR_ID";
        const string _KEY_REG_SECTOR_PROPERTY_NAME_OBBEVO = "SECTOR_NAME_OBBEVO";
        const string _KEY_REG_SECTOR_ZONES = "SECTOR_ZONES_DETECTORS_AGGRAGATE";

        [System.Obsolete]
        const string _KEY_SECTOR_LIST_ZONE_INDEX = "SECTOR_LIST_ZONEINDEX";
        [System.Obsolete]
        const string _KEY_SECTOR_LIST_ZONE_ID = "SECTOR_LIST_ZONEID";
        [System.Obsolete]
        const string _KEY_SECTOR_LIST_ZONE_DESC = "SECTOR_LIST_ZONEDESC";
        #endregion
        #region Properties Class Internal in the class
        private ServerItemClass _serverItem = null;
        #endregion
        #region Properties Class getter

        internal string Item_Sector_Name
        {
            get => _item.Name;
            set => _item.Name = value;
        }

        internal string Item_Sector_NameOBBEVO
        {
            // Returns null when the key is missing, so comparing it with a name read from the
            // controller always counts as a change.
            get => _item.Properties.ContainsKey(_KEY_REG_SECTOR_PROPERTY_NAME_OBBEVO) ? _item.Properties[_KEY_REG_SECTOR_PROPERTY_NAME_OBBEVO] : null;
            set => _item.Properties[_KEY_REG_SECTOR_PROPERTY_NAME_OBBEVO] = value;
        }

        internal ushort Item_Sector_ServerId
        {
            get {
                if (_item.Properties.ContainsKey(_KEY_REG_SECTOR_SERVER_ID))
                {
                    // A value that is not a number from 0 to 65535 reads as 0, the same as a
                    // missing key.
                    try { return System.Convert.ToUInt16(_item.Properties[_KEY_REG_SECTOR_SERVER_ID]); }
                    catch (System.Exception) { return 0; }
                }
                else return 0;
            }
            set => _item.Properties[_KEY_REG_SECTOR_SERVER_ID] = value.ToString();
        }

        internal ushort Item_Sector_Id
        {
            get
            {
                if (_item.Properties.ContainsKey(_KEY_REG_SECTOR_PROPERTY_ID))
                {
                    // A value that is not a number from 0 to 65535 reads as 0, the same as a
                    // missing key.
                    try { return System.Convert.ToUInt16(_item.Properties[_KEY_REG_SECTOR_PROPERTY_ID]); }
                    catch (System.Exception) { return 0; }
                }
                else return 0;
            }
            set => _item.Properties[_KEY_REG_SECTOR_PROPERTY_ID] = value.ToString();
        }

        internal string Item_Sector_Zones
        {
            get { return VMS_ReadValue(_KEY_REG_SECTOR_ZONES); }
            set { VMS_SetValue(_KEY_REG_SECTOR_ZONES, value); }
        }

        private List<ZoneItemClass> _zoneItems { get; set; }
        public List<ZoneItemClass> ZoneItems
        {
            get
            {
                // The list is rebuilt from the stored links and the configuration on every read,
                // so each call queries the VMS once per linked zone and returns new ZoneItemClass
                // objects.
                _zoneItems = new List<ZoneItemClass>();
                if (!string.IsNullOrEmpty(Item_Sector_Zones))
                {
                    List<string> list_ObjectId = Utility_Convertion.DeserializeListObjectId(Item_Sector_Zones);
                    foreach (string objectId in list_ObjectId)
                    {
                        // A stored entry that is not a valid GUID throws here and aborts the whole
                        // read, with no per-entry logging.
                        System.Guid guid = new System.Guid(objectId);
                        Item zoneItem = Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_ZonaDetectorKind, guid);
                        // A zone missing from the configuration is logged and skipped, so the
                        // result can be shorter than the stored link list.
                        if (zoneItem != null)
                        {
                            ZoneItemClass _vmsZone = new ZoneItemClass(zoneItem);
                            _zoneItems.Add(_vmsZone);
                        }
                        else WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("SERVER[{0}] SECTOR[{1}] Zone with ObjectId[{2}] is not found", ServerItem.Item_Server_Name, Item_Sector_Id, objectId));
                    }
                }
                return _zoneItems;
            }
        }

        public void SetSector_Zones(List<string> listObjectIdLineAggregated)
        {
            Item_Sector_Zones = Utility_Convertion.SerializeListObjectId(listObjectIdLineAggregated);
        }

        public List<string> GetObjectIdLinksFrom_ObbevoArray(ushort serverId, ushort[] arr)
        {
            string _logHeader = "[SetSector_Zones]";
            List<string> listObjectId = new List<string>();
            // Only arrays with two or more entries are read: a null array throws here, and a
            // one-entry array yields an empty list even when that entry is a real zone id.
            if (arr.Length > 1)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    ushort zoneId = arr[i];
                    // ushort.MaxValue ends the list; ids after it are never read, even if the
                    // array is longer.
                    if (zoneId == ushort.MaxValue) break;
                    ZoneItemClass _vmsZone = new ZoneItemClass(ServerItem, serverId, zoneId);
                    // A zone id with no matching item in the VMS is logged and left out, so the
                    // stored links only ever name zones that exist when the sector is created or
                    // updated.
                    if(_vmsZone._item != null)
                        listObjectId.Add(_vmsZone.VMS_ObjectID.ToString());
                    else
                        WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("{0}: ObbevoZone <ServerId[{1}], ZoneId[{2}]> is not saved as link into vms, because is not found as item in the vms", _logHeader, serverId, zoneId));
                }
            }
            return listObjectId;
        }

        [System.Obsolete]
        internal string Sector_ZonesIdList
        {
            get { return _item.Properties.ContainsKey(_KEY_SECTOR_LIST_ZONE_ID) ? _item.Properties[_KEY_SECTOR_LIST_ZONE_ID] : null; }
            set => _item.Properties[_KEY_SECTOR_LIST_ZONE_ID] =  value;
        }

        [System.Obsolete]
        private List<ZoneItemClass> _zonesIdList { get; set; }
        [System.Obsolete]
        public List<ZoneItemClass> ZonesIdList
        {
        get {
                _zonesIdList = new List<ZoneItemClass>();
                if (!string.IsNullOrEmpty(Sector_ZonesIdList))
                {
                    // Each entry is compared as text with the zone id property of the zones under
                    // the parent server; a zone without that property throws here.
                    foreach (var zoneId in Sector_ZonesIdList.Split(';').ToList())
                    {
                        Item zoneItem = Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, ServerItem._item, WelvaZaDefinition.WelvaZa_ZonaDetectorKind)
                                    .Where(x => x.Properties[ZoneItemClass._KEY_REG_ZONE_PROPERTY_ID] == zoneId).FirstOrDefault();
                        if (zoneItem != null)
                        {
                            ZoneItemClass _vmsZone = new ZoneItemClass(zoneItem);
                            _zonesIdList.Add(_vmsZone);
                        }
                        else WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("SERVER[{0}] SECTOR[{1}] Zone with ZoneId[{2}] is not found", ServerItem.Item_Server_Name, Item_Sector_Id, zoneId));
                    }
                }
                return _zonesIdList;
            }
        }

        /// <summary>
        ///  Return the parent item of this item: ServerItem === CABINET
        /// </summary>
        public VideoOS.Platform.Item Parent { get => _item.GetParent() ; }

        /// <summary>
        ///  Return the parent item of this item: ServerItem === CABINET
        ///  Example: auto discovering: MIP discovering item, but not with the list of all SPM in the system
        /// </summary>
        public ServerItemClass ServerItem
        {
            get
            {
                VideoOS.Platform.Item itemServer = _item.GetParent();
                if (itemServer != null)
                {
                    // Only servers already loaded in the background system list are found;
                    // otherwise this returns null without logging.
                    _serverItem = WelvaZaBackground.systemItem.ServerItems.Find(x => x.VMS_ObjectID == itemServer.FQID.ObjectId);
                    return _serverItem;
                }
                else
                    //ERROR: the sector has no parent server in the vms
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Sector[serverId:{0}, sectorId:{1}] vms_ServerItem is null, no parent is saved in VMS", Item_Sector_ServerId, Item_Sector_Id));

                return null;
            }
        }
        #endregion
        #region Init functions
        /// <summary>
        /// Empty constructor
        /// </summary>
        public SectorItemClass() { }
        /// <summary>
        /// Constructor with item param
        ///  Example: discovering, when you click the button and discovery all instance of SPM config, so the SPM GUIDs are get from MIP itself
        /// </summary>
        public SectorItemClass(VideoOS.Platform.Item _item)
        {
            this._item = _item;
        }
        /// <summary>
        /// Constructor with only GUID param in order to get all Item from Configuration,
        /// so you haven't to specify the serverId or other params
        /// Example: auto discovering: at the runtime, I take the sector item from the id
        /// </summary>
        public SectorItemClass(System.Guid sectorObjectId)
        {
            System.String _logHeader = "SectorItemClass";
            try
            {
                // When the sector is not found, _item stays null and only a log line marks it;
                // members that read _item then throw.
                VideoOS.Platform.Item _vmsSector = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_SectorKind, sectorObjectId);
                this._item = _vmsSector;
                if (_vmsSector == null)
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(_logHeader + ": SECTOR loading failed, ObjectId[" + sectorObjectId.ToString() + "] not found into VMS"));
            }
            catch (System.Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(string.Format("{0}: SECTOR loading failed, ObjectId[{1}] Exception ", _logHeader, sectorObjectId) + ex));
            }
        }

        #endregion

        /// <summary>
        /// Controll if exist the complete set of properties
        /// </summary>
        /// 
        public void CheckRegisteredItem()
        {
            bool _flagChange_instanceMembers = false;

            // Each call runs even after an earlier one reported a change, because the flag is on
            // the right of the OR; all four properties are added before a single save.
            _flagChange_instanceMembers = VMS_AddProperty(_KEY_REG_SECTOR_SERVER_ID, "1") || _flagChange_instanceMembers;
            _flagChange_instanceMembers = VMS_AddProperty(_KEY_REG_SECTOR_PROPERTY_ID, "1") || _flagChange_instanceMembers;
            _flagChange_instanceMembers = VMS_AddProperty(_KEY_REG_SECTOR_PROPERTY_NAME_OBBEVO, "") || _flagChange_instanceMembers;
            _flagChange_instanceMembers = VMS_AddProperty(_KEY_REG_SECTOR_ZONES, "") || _flagChange_instanceMembers;

            // The item is saved only when at least one property was missing, so a complete item
            // causes no VMS write.
            if (_flagChange_instanceMembers)
                VMS_SaveItem();
        }

        /// <summary>
        /// Update the sector item: name and zone links, if its server is not disabled
        /// </summary>
        /// <param name="_garnoTroAreaSectInfo"></param>
        public void UpdateSectorWithObbevoValue(TGarnoTroAreaSectInfo _garnoTroAreaSectInfo)
        {
            // ServerItem is null when the sector has no parent or its parent is not in the
            // background server list; in that case this line throws.
            if (!ServerItem.Item_Server_IsDisable)
            {

                // The links are resolved against the stored server id of this sector, not against
                // the parent server item.
                List<string> list_ObjectId = GetObjectIdLinksFrom_ObbevoArray(Item_Sector_ServerId, _garnoTroAreaSectInfo.Links);
                string _strSector_Zones = Utility_Convertion.SerializeListObjectId(list_ObjectId);

                string _tmpSector_NameOBBEVO = _garnoTroAreaSectInfo.Name.GetStrFromCharArray();
                // The item is registered only when the controller name or the serialized zone
                // links differ from the stored ones, so an unchanged sector causes no VMS write.
                if (Item_Sector_NameOBBEVO != _tmpSector_NameOBBEVO || Item_Sector_Zones != _strSector_Zones)
                {
                    Item_Sector_NameOBBEVO = _tmpSector_NameOBBEVO;
                    SetSector_Zones(list_ObjectId);
                    VMS_Register();

                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "SERVER[" + this.ServerItem.Item_Server_Name + "] update SECTOR[" + this.Item_Sector_Name + "]:" + this.VMS_PrintProperties());
                }
            }
        }

        /// <summary>
        /// Create and register a new sector MIP item under the given server
        /// </summary>
        /// <param name="serverItem"></param>
        /// <param name="sectorIndex"></param>
        /// <param name="_garnoTroAreaSectInfo"></param>
        public void Create(ServerItemClass serverItem, ushort sectorIndex, TGarnoTroAreaSectInfo _garnoTroAreaSectInfo)
        {
            // A new object id is made on every call, so calling Create twice for the same
            // controller sector gives two distinct VMS items.
            System.Guid vms_UID = System.Guid.NewGuid();
            // The parent server's object id is set as the parent of the new item, which is what
            // ServerItem later uses to find the server.
            VideoOS.Platform.FQID vms_fqid = new VideoOS.Platform.FQID(serverItem._item.FQID.ServerId, serverItem._item.FQID.ObjectId, vms_UID, VideoOS.Platform.FolderType.No, kind: WelvaZaDefinition.WelvaZa_SectorKind);

            string _tmpOBBEVO_Sector_NameMap = _garnoTroAreaSectInfo.Name.GetStrFromCharArray();

            this._item = new VideoOS.Platform.Item(vms_fqid, _tmpOBBEVO_Sector_NameMap);

            // The server id, sector id and name must be set before the links are resolved and
            // before VMS_Register, so the registered item carries them.
            Item_Sector_ServerId = serverItem.Item_Server_Id;
            Item_Sector_Id = sectorIndex;
            Item_Sector_Name = _tmpOBBEVO_Sector_NameMap;

            List<string> list_ObjectId = GetObjectIdLinksFrom_ObbevoArray(serverItem.Item_Server_Id, _garnoTroAreaSectInfo.Links);
            SetSector_Zones(list_ObjectId);

            VMS_Register();

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, "SERVER[" + this.ServerItem.Item_Server_Name + "] add new SECTOR[" + this.Item_Sector_Name + "]: " + this.VMS_PrintProperties());
        }

        /// <summary>
        /// Controll if the properties are all present
        /// </summary>
        /// <returns></returns>
        public bool IsMissProperties()
        {
            // The controller name is not checked here, so an item without it still counts as
            // complete.
            if (!_item.Properties.ContainsKey(_KEY_REG_SECTOR_SERVER_ID) || !_item.Properties.ContainsKey(_KEY_REG_SECTOR_PROPERTY_ID) || !_item.Properties.ContainsKey(_KEY_REG_SECTOR_ZONES))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Send the inclusion command to all linked zones
        /// </summary>
        /// <param name="_velreRiaLib"></param>
        /// <returns></returns>
        public bool Send_GarnoTro_AllZone_Inclusion_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            // The result is always false and the return of each zone command is not read, so
            // callers cannot tell whether any zone accepted the command.
            bool ret = false;
            // With no linked zones, nothing is sent.
            foreach (var item in this.ZoneItems)
            {
                item.Send_GarnoTro_Inclusion_Cmd(_velreRiaLib);
            }
            return ret;
        }

        /// <summary>
        /// Send the disable command to all linked zones
        /// </summary>
        /// <param name="_velreRiaLib"></param>
        /// <returns></returns>
        public bool Send_GarnoTro_AllZone_Disable_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            // The result is always false whatever the zones return.
            bool ret = false;
            foreach (var item in this.ZoneItems)
            {
                item.Send_GarnoTro_Disable_Cmd(_velreRiaLib);
            }
            return ret;
        }

        /// <summary>
        /// Send the standby command to all linked zones
        /// </summary>
        /// <param name="_velreRiaLib"></param>
        /// <returns></returns>
        public bool Send_GarnoTro_AllZone_Standby_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            // The result is always false whatever the zones return.
            bool ret = false;
            foreach (var item in this.ZoneItems)
            {
                item.Send_GarnoTro_Standby_Cmd(_velreRiaLib);
            }
            return ret;
        }

        /// <summary>
        /// Send the high security level command to all linked zones
        /// </summary>
        /// <param name="_velreRiaLib"></param>
        /// <returns></returns>
        public bool Send_GarnoTro_AllZone_SecLevel_High_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            // The result is always false whatever the zones return.
            bool ret = false;
            foreach (var item in this.ZoneItems)
            {
                item.Send_GarnoTro_SecLevel_High_Cmd(_velreRiaLib);
            }
            return ret;
        }

        /// <summary>
        /// Send the medium security level command to all linked zones
        /// </summary>
        /// <param name="_velreRiaLib"></param>
        /// <returns></returns>
        public bool Send_GarnoTro_AllZone_SecLevel_Medium_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            // The result is always false whatever the zones return.
            bool ret = false;
            foreach (var item in this.ZoneItems)
            {
                item.Send_GarnoTro_SecLevel_Medium_Cmd(_velreRiaLib);
            }
            return ret;
        }

        /// <summary>
        /// Send the low security level command to all linked zones
        /// </summary>
        /// <param name="_velreRiaLib"></param>
        /// <returns></returns>
        public bool Send_GarnoTro_AllZone_SecLevel_Low_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            // The result is always false whatever the zones return.
            bool ret = false;
            foreach (var item in this.ZoneItems)
            {
                item.Send_GarnoTro_SecLevel_Low_Cmd(_velreRiaLib);
            }
            return ret;
        }

        /// <summary>
        /// Copy from the old list into the items read from MIP the zone links and the map icon key,
        /// in order to hold them from MIP to EXT
        /// </summary>
        public static List<SectorItemClass> AllignTempFieldsInItem(List<Item> sectorItemsReadFromMIP, List<SectorItemClass> _sectors)
        {
            //COPIED from a MIP read item list to a internally managed List, restoring the zone links and map icon key held before reading
            List<SectorItemClass> _sectorItemsCopiedFromMIP = new List<SectorItemClass>();
            // Items are matched to the old list by object id; an item with no match keeps the zone
            // links and map icon key it was read with.
            foreach (Item _sectorItem in sectorItemsReadFromMIP)
            {
                SectorItemClass _sectorMIP = new SectorItemClass(_sectorItem);

                if (_sectors != null)
                {
                    // If two old entries share the same object id, only the first one found is
                    // used.
                    SectorItemClass _sectorFound = _sectors.Find(x => x.VMS_ObjectID == _sectorItem.FQID.ObjectId);
                    if (_sectorFound != null)
                    {
                        //RESTORED the old fields into the new sector read from MIP
                        _sectorMIP.Item_Sector_Zones = _sectorFound.Item_Sector_Zones;
                        _sectorMIP._item.MapIconKey = _sectorFound._item.MapIconKey;
                    }
                }
                _sectorItemsCopiedFromMIP.Add(_sectorMIP);
            }
            // The result is sorted by sector name, not in the order read from MIP.
            return _sectorItemsCopiedFromMIP.OrderBy(x => x.Item_Sector_Name).ToList();
        }

        public static List<VideoOS.Platform.Item> AllignTempFieldsInItems(List<Item> sectorItemsReadFromMIP, List<SectorItemClass> _sectors)
        {
            //COPIED from a MIP read item list to a internally managed List, restoring the zone links and map icon key held before reading
            List<VideoOS.Platform.Item> _sectorItemsCopiedFromMIP = new List<VideoOS.Platform.Item>();
            foreach (Item _sectorItem in sectorItemsReadFromMIP)
            {
                // A failure on one item is logged and that item is left out, so the returned list
                // can be shorter than the input.
                try
                {
                    SectorItemClass _sectorMIP = new SectorItemClass(_sectorItem);

                    // A null item still reaches the constructor above and is added with a null
                    // item, unless reading its object id throws first.
                    if (_sectors != null && _sectorItem != null)
                    {
                        SectorItemClass _sectorFound = _sectors.Find(x => x.VMS_ObjectID == _sectorItem.FQID.ObjectId);
                        if (_sectorFound != null)
                        {
                            //RESTORED the old fields into the new sector read from MIP
                            _sectorMIP.Item_Sector_Zones = _sectorFound.Item_Sector_Zones;
                            _sectorMIP._item.MapIconKey = _sectorFound._item.MapIconKey;
                        }
                    }
                    _sectorItemsCopiedFromMIP.Add(_sectorMIP._item);
                }
                catch(System.Exception EX)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "AllignTempFieldsInItems. Exception: " + EX.Message);
                }
            }
            // The result is sorted by item name.
            return _sectorItemsCopiedFromMIP.OrderBy(x => x.Name).ToList();
        }

    }
    #endregion

}
