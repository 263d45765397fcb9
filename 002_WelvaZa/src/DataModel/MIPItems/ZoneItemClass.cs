/*
 * Wraps one VideoOS.Platform (MIP) configuration item that stands for a zone or detector of a
 * panel server, and keeps all of its values as strings in the item's Properties dictionary.
 * Registered keys (server id, zone id, panel name, part number, linked camera) go with the saved
 * item, while temporary keys (mode, state, level, level details, security level, last update) hold
 * runtime status. Controller status enters through SetUpdateStatus or SetUpdateOnlyStateMode,
 * which run SetState and SetSecLevel to map raw values to VMS enums. Those two choose a map icon
 * according to the server's current view and raise an analytics event through GenerateEvent when a
 * value changed. Commands go out through the Send_GarnoTro_* wrappers, and the static Allign
 * methods copy runtime status from earlier instances onto items reloaded from the VMS.
 */
using VelreRia;
using VelreRia.Model.Project;
using VelreRia.DataModel.Project;
using VelreRia.DataModel.Template;
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;

namespace WelvaZa.DataModel.MIPItems
{
    public class ZoneItemClass : ItemClass
    {
       
        /// <summary>
        /// Keys of the registered values. The constructor that takes server and zone ids matches
        /// SERVER_ID and ZONE_ID by plain string equality with ushort.ToString(), so a stored "5"
        /// matches id 5 but "05" would not.
        /// </summary>
        static public string _KEY_REG_ZONE_SERVER_ID = "SERVER_ID";
        /// <summary>
        /// Item_Zone_Id_Str and Item_Zone_Id both read and write this one entry: the first as raw
        /// text, the second parsed as a ushort.
        /// </summary>
        static public string _KEY_REG_ZONE_PROPERTY_ID = "ZONE_ID";
        static public string _KEY_REG_ZONE_PROPERTY_NAME_OBBEVO = "ZONE_NAME_OBBEVO";
        static public string _KEY_REG_ZONE_PROPERTY_PART_NUMBER = "ZONE_PART_NUMBER";
        /// <summary>
        /// Holds the XML text of the linked camera's FQID, or "" when no camera is linked.
        /// </summary>
        static public string _KEY_REG_ZONE_RELATED_FQID = "RelatedFQID";

        /// <summary>
        /// Keys of the runtime status values. AllignTempFieldsInItem(s) copies all of them between
        /// instances, and SetToDisconnected resets mode, state and security level to Unknown.
        /// </summary>
        static public string _KEY_TEMP_ZONE_PROPERTY_MODE = "ZONE_MODE";
        static public string _KEY_TEMP_ZONE_PROPERTY_STATE = "ZONE_STATE";
        static public string _KEY_TEMP_ZONE_PROPERTY_LEVEL = "ZONE_LEVEL";
        static public string _KEY_TEMP_ZONE_PROPERTY_LEVEL_DETAILS = "ZONE_LEVEL_DETAILS";
        static public string _KEY_TEMP_ZONE_PROPERTY_SECURITY_LEVEL = "ZONE_SECURITY_LEVEL";
        /// <summary>
        /// The last update time is stored as text in "dd-MM-yyyy HH:mm:ss", and the getter parses
        /// it with the same pattern, so the two must change together.
        /// </summary>
        static public string _KEY_TEMP_PROPERTY_LAST_UPDATE = "ZONE_LAST_UPDATE";
        
        /// <summary>
        /// Event messages for zone states, chosen in SetState. NotDefined and Unknown have no
        /// message, so GenerateEvent sends nothing for them and returns NoEvent.
        /// </summary>
        static public string _EVENT_ZONE_STATE_NORMAL = "Zona Normal";
        static public string _EVENT_ZONE_STATE_PREALARM = "Zona Prealarm";
        static public string _EVENT_ZONE_STATE_ALARM = "Zona Alarm";
        static public string _EVENT_ZONE_STATE_TAMPER = "Zona Tamper";
        static public string _EVENT_ZONE_STATE_FAULT = "Zona Fault";
        static public string _EVENT_ZONE_STATE_DISABLED = "Zona Disabled";
        static public string _EVENT_ZONE_STATE_STANDBY = "Zona Standby";

        /// <summary>
        /// Event messages for security levels. Unlike the zone states, NotDefined has its own
        /// message, so a change to NotDefined still raises an event.
        /// </summary>
        static public string _EVENT_ZONE_SECLEVEL_NOTDEFINED = "Zona SecLevel NA";
        static public string _EVENT_ZONE_SECLEVEL_HIGH = "Zona SecLevel High";
        static public string _EVENT_ZONE_SECLEVEL_MEDIUM = "Zona SecLevel Medium";
        static public string _EVENT_ZONE_SECLEVEL_LOW = "Zona SecLevel Low";


        // registered property
        internal string Item_Zone_Name
        {
            // Item_Zone_Name is the item's display name; Create sets it to the name reported by
            // the panel.
            get { return _item.Name; }
            set { _item.Name = value; }
        }

        internal ushort Item_Zone_ServerId
        {
            get
            {
                // Both a missing key and a failed parse return 0. For example "abc", or "70000",
                // which is beyond the ushort range 0..65535, is only logged, so callers cannot
                // tell a stored 0 from a failure.
                ushort serverid = 0;
                if (_item.Properties.ContainsKey(_KEY_REG_ZONE_SERVER_ID))
                {
                    try
                    {
                        serverid = System.Convert.ToUInt16(_item.Properties[_KEY_REG_ZONE_SERVER_ID]);
                    }
                    catch (Exception e)
                    {
                        string st = string.Format(e.Message);
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                    }

                }
                return serverid;
            }
            set
            {
                try
                {
                    // The id is stored as decimal text, so 12 becomes "12", which is the form the
                    // lookup constructor compares against.
                    _item.Properties[_KEY_REG_ZONE_SERVER_ID] = value.ToString();
                }
                catch (Exception e)
                {
                    string st = string.Format(e.Message);
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);

                }
            }
        }
        
      
        internal string Item_Zone_Id_Str
        {
            get
            {
                // A missing key gives "" here, whereas Item_Zone_NameOBBEVO gives null for a
                // missing key.
                if (_item.Properties.ContainsKey(_KEY_REG_ZONE_PROPERTY_ID))
                {
                    return _item.Properties[_KEY_REG_ZONE_PROPERTY_ID];
                }

                // A missing ZONE_ID gives "".
                return "";
            }
            set
            {
                try
                {
                    _item.Properties[_KEY_REG_ZONE_PROPERTY_ID] = value;
                }
                catch (Exception e)
                {
                    string st = string.Format(e.Message);
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                }
            }
        }


            /// <summary>
            /// This is the numeric view of ZONE_ID. Text that is not a number, written through
            /// Item_Zone_Id_Str, reads back here as 0 with an error logged.
            /// </summary>
            internal ushort Item_Zone_Id
        {
            get
            {
                ushort zoneId = 0;
                if (_item.Properties.ContainsKey(_KEY_REG_ZONE_PROPERTY_ID))
                {
                    try
                    {
                        zoneId = System.Convert.ToUInt16(_item.Properties[_KEY_REG_ZONE_PROPERTY_ID]);
                    }
                    catch (Exception e)
                    {
                        string st = string.Format(e.Message);
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                    }
                }
                return zoneId;
            }
            set
            {
                try
                {
                    _item.Properties[_KEY_REG_ZONE_PROPERTY_ID] = value.ToString();
                }
                catch (Exception e)
                {
                    string st = string.Format(e.Message);
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                }
            }
        }

        // name from the panel
        internal string Item_Zone_NameOBBEVO
        {
            get
            {
                // The zone name as reported by the controller. It is kept apart from the display
                // name in Item_Zone_Name.
                if (_item.Properties.ContainsKey(_KEY_REG_ZONE_PROPERTY_NAME_OBBEVO))
                {
                    return _item.Properties[_KEY_REG_ZONE_PROPERTY_NAME_OBBEVO];
                }
                else
                {
                    // Null only while the key is missing. After CheckRegisteredItem has added the
                    // key with "", the getter returns "" instead.
                    return null;
                }
                
            }
            set
            {
                
                // Unlike the other registered setters, this assignment is not wrapped in
                // try/catch.
                _item.Properties[_KEY_REG_ZONE_PROPERTY_NAME_OBBEVO] = value;
                
            }
        }

        /// <summary>
        /// The part number is the key for finding the board in GetProject_Board and GetSignal. A
        /// missing or unparsable value gives 0.
        /// </summary>
        internal ushort Item_Zone_PartNumber
        {
            get
            {
                ushort partNumber = 0;
                if (_item.Properties.ContainsKey(_KEY_REG_ZONE_PROPERTY_PART_NUMBER))
                {
                    try
                    {
                        partNumber = System.Convert.ToUInt16(_item.Properties[_KEY_REG_ZONE_PROPERTY_PART_NUMBER]);
                    }
                    catch (Exception e)
                    {
                        string st = string.Format(e.Message);
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                    }
                }
                return partNumber;
            }
            set
            {
                try
                {
                    _item.Properties[_KEY_REG_ZONE_PROPERTY_PART_NUMBER] = value.ToString();
                }
                catch (Exception e)
                {
                    string st = string.Format(e.Message);
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                }
            }
        }


        // temporary property
        internal VMS_ZoneMode ItemTemp_Zone_Mode
        {
            // The mode is stored as an enum name and read back with Enum.Parse. A missing key or
            // text that does not parse gives Unknown. Enum.Parse also accepts numeric text, so "3"
            // turns into the value 3 even if no member has that name.
            get {
                if (_item.Properties.ContainsKey(_KEY_TEMP_ZONE_PROPERTY_MODE))
                {
                        try
                    {
                        String sMode = (_item.Properties[_KEY_TEMP_ZONE_PROPERTY_MODE]);
                        return (VMS_ZoneMode)Enum.Parse(typeof(VMS_ZoneMode), sMode);
                    }
                    catch (Exception e)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Get Zone_Mode " + e.Message));
                    }
                }
                return VMS_ZoneMode.Unknown;
            }
            // value.ToString() writes the member name, which Enum.Parse in the getter turns back
            // into the same value.
            set
            { _item.Properties[_KEY_TEMP_ZONE_PROPERTY_MODE] = value.ToString(); }
        }

        internal VMS_ZoneState ItemTemp_Zone_State
        {
            get
            {
                // Same scheme as the mode: the state's enum name is parsed back, and a missing key
                // or failed parse gives Unknown.
                if (_item.Properties.ContainsKey(_KEY_TEMP_ZONE_PROPERTY_STATE))
                {
                    try
                    {
                        String sState = (_item.Properties[_KEY_TEMP_ZONE_PROPERTY_STATE]);
                        return (VMS_ZoneState)Enum.Parse(typeof(VMS_ZoneState), sState);
                    }
                    catch (Exception e)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Get Zone_State " + e.Message));
                    }
                }
                return VMS_ZoneState.Unknown;
            }
            set { _item.Properties[_KEY_TEMP_ZONE_PROPERTY_STATE] = value.ToString(); }
        }

        internal VMS_ZoneSecurityLevel ItemTemp_Zone_SecurityLevel
        {
            get
            {
                // Same scheme for the security level, which falls back to Unknown.
                if (_item.Properties.ContainsKey(_KEY_TEMP_ZONE_PROPERTY_SECURITY_LEVEL))
                {
                    try
                    {
                        string sSecLevel = (_item.Properties[_KEY_TEMP_ZONE_PROPERTY_SECURITY_LEVEL]);
                        return (VMS_ZoneSecurityLevel)Enum.Parse(typeof(VMS_ZoneSecurityLevel), sSecLevel);
                    }
                    catch (Exception e)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Get Zone_SecurityLevel " + e.Message));
                    }
                }
                return VMS_ZoneSecurityLevel.Unknown;
            }
            set { _item.Properties[_KEY_TEMP_ZONE_PROPERTY_SECURITY_LEVEL] = value.ToString(); }
        }

        /// <summary>
        /// The level as written by SetState, which is the signal level plus one. A missing key or
        /// failed parse gives 0.
        /// </summary>
        internal ushort ItemTemp_Zone_Level
        {
            get {
                // 0 is what the getter returns when the key is missing or the value fails to
                // parse.
                ushort levelValue = 0;
                if (_item.Properties.ContainsKey(_KEY_TEMP_ZONE_PROPERTY_LEVEL))
                {
                    try
                    {
                        levelValue = System.Convert.ToUInt16(_item.Properties[_KEY_TEMP_ZONE_PROPERTY_LEVEL]);
                    }
                    catch (Exception e)
                    {
                        string st = string.Format(e.Message);
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                    }
                }
                return levelValue;

            }
            set {
                try
                {
                    _item.Properties[_KEY_TEMP_ZONE_PROPERTY_LEVEL] = value.ToString();
                }
                catch (Exception e)
                {
                    string st = string.Format(e.Message);
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);

                }
            }

        }

        /// <summary>
        /// The signal name that GetSignal resolved for the current level, or "" when the key is
        /// missing.
        /// </summary>
        internal string ItemTemp_Zone_Level_Details
        {
            get
            {
                if (_item.Properties.ContainsKey(_KEY_TEMP_ZONE_PROPERTY_LEVEL_DETAILS))
                {
                    return _item.Properties[_KEY_TEMP_ZONE_PROPERTY_LEVEL_DETAILS];
                }

                return "";
            }
            set
            {
                _item.Properties[_KEY_TEMP_ZONE_PROPERTY_LEVEL_DETAILS] = value;
            }
        }

        /// <summary>
        /// Null stands for "never updated". The setter stores null as "", and the getter turns ""
        /// back into null.
        /// </summary>
        internal DateTime? ItemTemp_Zone_LastUpdate
        {
            get {
                if (_item.Properties.ContainsKey(_KEY_TEMP_PROPERTY_LAST_UPDATE))
                {
                    try
                    {
                        string sDateTime = (_item.Properties[_KEY_TEMP_PROPERTY_LAST_UPDATE]);

                        // An empty string is how the setter encodes a missing value, so it reads
                        // back as null instead of failing in ParseExact.
                        if (string.IsNullOrEmpty(sDateTime) == true)
                        {
                            return null;
                        }

                        // With a null provider, ParseExact uses the current culture, but the fixed
                        // numeric pattern needs only digits and the separators written in the
                        // pattern.
                        return DateTime.ParseExact(sDateTime, "dd-MM-yyyy HH:mm:ss", null);
                    }
                    catch (Exception e)
                    {
                        // A parse failure is logged at Info level and treated as "no value".
                        // Building the log line also reads Server_Name, which looks up the parent
                        // item.
                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, "SERVER[" + Server_Name + "] Zone_LastUpdate failed " + e?.ToString());
                        return null;
                    }
                }
                return null;
            }
            set {
                // A null value is stored as "". Otherwise the time is formatted to whole seconds,
                // so any sub-second part is lost on the way back through the getter.
                string sDateTimme = "";
                if(!value.HasValue)
                {
                    sDateTimme = "";
                }
                else
                {
                    sDateTimme = Convert.ToDateTime(value).ToString("dd-MM-yyyy HH:mm:ss");
                }
                _item.Properties[_KEY_TEMP_PROPERTY_LAST_UPDATE] = sDateTimme;

            }
        }

        // ZONE related method
        internal VideoOS.Platform.Item Item_Zone_Related_CameraItem
        {
            get
            {
                // Only when VMS_IsNullOrEmpty returns false for the RelatedFQID key does the code
                // rebuild an FQID from the stored XML and resolve it through
                // Configuration.Instance.GetItem; otherwise it returns null. Each read repeats
                // this lookup.
                if (VMS_IsNullOrEmpty(_KEY_REG_ZONE_RELATED_FQID) == false)
                {
                    FQID rwFQID = new FQID(_item.Properties[_KEY_REG_ZONE_RELATED_FQID]);
                    return VideoOS.Platform.Configuration.Instance.GetItem(rwFQID);
                }
                return null;
            }
            set
            {
                try
                {
                    if (value == null)
                    {
                        // Setting null unlinks the camera by storing "", the same value
                        // CheckRegisteredItem uses as the default.
                        _item.Properties[_KEY_REG_ZONE_RELATED_FQID] = "";
                    }
                    else
                    {
                        // The FQID is stored as its XML text, which the getter turns back into an
                        // FQID with new FQID(string).
                        _item.Properties[_KEY_REG_ZONE_RELATED_FQID] = value.FQID.ToXmlNode().OuterXml;
                    }

                }
                catch (Exception e)
                {
                    string st = string.Format(e.Message);
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, st);
                }
            }
        }

        /// <summary>
        /// Returns the last update time in the stored "dd-MM-yyyy HH:mm:ss" form, or "" when there
        /// is none. It reads ItemTemp_Zone_LastUpdate twice, so the stored text is parsed twice.
        /// </summary>
        internal string GetZone_LastUpdate()
        {
            string data = "";
            if (!ItemTemp_Zone_LastUpdate.HasValue)
            {
                data = "" ;
            }
            else
            {
                data = Convert.ToDateTime(ItemTemp_Zone_LastUpdate).ToString("dd-MM-yyyy HH:mm:ss");
            }
            return data;
        }

        /// <summary>
        /// The owning server's name is taken from the parent item. With no parent it logs an error
        /// and returns null, and log lines that use it then show an empty name.
        /// </summary>
        public string Server_Name
        {
            get 
            {
                // GetParent walks from this zone item up to the server item.
                VideoOS.Platform.Item parent = _item.GetParent();
                if (parent != null)
                    return parent.Name;
                else{
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, $"Zone[serverId:{Item_Zone_ServerId}, zoneName:{Item_Zone_Name}] vms_ServerItem is null, no parent is saved in VMS");
                    return null;
                }
            }
        }

        /// <summary>
        /// This constructor assigns no _item. Create is the method in this class that fills it in
        /// later.
        /// </summary>
        public ZoneItemClass() { }

        /// <summary>
        /// Wraps the given item directly, so every property write through this wrapper changes that
        /// same Item object. AllignTempFieldsInItem(s) relies on this.
        /// </summary>
        public ZoneItemClass(VideoOS.Platform.Item _item)
        {
            this._item = _item;
        }

        /// <summary>
        /// Looks the item up by plugin id, zone/detector kind and object id. The constructor never
        /// throws: a lookup that finds nothing leaves _item null, and an exception leaves _item as
        /// it was; both cases are only logged, so callers must check before use.
        /// </summary>
        public ZoneItemClass(System.Guid zoneObjectId)
        {
            string sMethod = "ZoneItemClass";
            try
            {
                // GetItemConfiguration returns null when no item with this object id exists, which
                // the next check logs.
                _item = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_ZonaDetectorKind, zoneObjectId);
                if (_item == null)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(sMethod + ": ZONE/DETECTOR creation failed, ObjectId[" + zoneObjectId.ToString() + "] not found into VMS"));
                }
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format($"{sMethod}: ZONE/DETECTOR creation failed, ObjectId[{zoneObjectId}] Exception " + e?.ToString()));
            }
        }

        /// <summary>
        /// Finds an existing zone under a given server by the panel's server id and zone id instead
        /// of the VMS object id.
        /// </summary>
        public ZoneItemClass(ServerItemClass serverItem, ushort obbevoServerId, ushort obbevoZoneId)
        {
            string sMethod = "ZoneItemClass";
            try
            {
                string obbevoServerIdStr = obbevoServerId.ToString();
                string obbevoZoneIdStr = obbevoZoneId.ToString();
                // Searches only the zone/detector children of serverItem._item and keeps the first
                // item whose SERVER_ID and ZONE_ID text equal the ids in decimal. With duplicates,
                // later matches are ignored; with no match _item is null.
                _item = VideoOS.Platform.Configuration.Instance
                                                .GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, serverItem._item, WelvaZaDefinition.WelvaZa_ZonaDetectorKind)
                                                .Where(x => x.Properties[_KEY_REG_ZONE_SERVER_ID] == obbevoServerIdStr && x.Properties[_KEY_REG_ZONE_PROPERTY_ID] == obbevoZoneIdStr)
                                                .FirstOrDefault();
                if (_item == null)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(sMethod + $": ZONE/DETECTOR creation failed, ObbevoServerId[{obbevoServerId}] ObbevoZoneId[{obbevoZoneId}] not found into VMS"));
                }
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format($"{sMethod}: ZONE/DETECTOR creation failed, ObbevoServerId[{obbevoServerId}] ObbevoZoneId[{obbevoZoneId}] Exception " + e?.ToString()));
            }
        }

        /// <summary>
        /// Verifica che siano presenti tutte le property registrate (init a valori di default)
        /// </summary>
        public void CheckRegisteredItem()
        {
            // added for upgrade version
            bool changed_item = false;
            // The non-short-circuit | makes every VMS_AddProperty call run even after an earlier
            // one reported a change, so all missing keys get their defaults in a single pass.
            changed_item = changed_item | VMS_AddProperty(_KEY_REG_ZONE_SERVER_ID, "1");
            changed_item = changed_item | VMS_AddProperty(_KEY_REG_ZONE_PROPERTY_ID, "1");
            changed_item = changed_item | VMS_AddProperty(_KEY_REG_ZONE_PROPERTY_NAME_OBBEVO, "");
            changed_item = changed_item | VMS_AddProperty(_KEY_REG_ZONE_PROPERTY_PART_NUMBER, "0");
            // After this call, the getters for these five keys find them present, so for example
            // Item_Zone_NameOBBEVO returns "" instead of null.
            changed_item = changed_item | VMS_AddProperty(_KEY_REG_ZONE_RELATED_FQID, "");

            // The item is saved only when at least one property was added, so calling this on a
            // complete item writes nothing.
            if (changed_item)
                VMS_SaveItem();
        }

        /// <summary>
        /// Invio comando operazione zona
        /// </summary>
        private bool Send_GarnoTro_Cmd(VelreRia.VelreRia _velreRiaLib, TGarnoTroOperations op, uint part1, uint part2)
        {
            // True when the controller accepted the command.
            bool accepted = false;
            // send command
            try
            {
                // The stored server id and zone id address the command, and each read parses the
                // property again. The command counts as accepted only when the result equals
                // GARNOTRO_OPOK; any other result code, or an exception, makes the method return
                // false.
                uint result = _velreRiaLib._GarnoTroOperation(Item_Zone_ServerId, Item_Zone_Id, op, part1, part2);
                accepted = result == TObbevoConstants.GARNOTRO_OPOK;
                // Every call is logged with its parameters and raw result code, also when the
                // controller rejected the command.
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"<GARNOTRO> _GarnoTroOperation - ServerId=[{Item_Zone_ServerId}] ZoneId=[{Item_Zone_Id}] Op=[{op}] Par1=[{part1}] Par2=[{part2}]. Command completed, result=[{result}]"));
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format($"<GARNOTRO> _GarnoTroOperation - ServerId=[{Item_Zone_ServerId}] ZoneId=[{Item_Zone_Id}] Op=[{op}] Par1=[{part1}] Par2=[{part2}]. Command error, exception " + e?.ToString()));
            }
            // False when the call threw, because accepted keeps its initial value.
            return accepted;
        }

        /// <summary>
        /// Inclusion uses dmoInsert, and both parameters are 0.
        /// </summary>
        public bool Send_GarnoTro_Inclusion_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            TGarnoTroOperations op = TGarnoTroOperations.dmoInsert;
            uint part1 = 0;
            uint part2 = 0;
            return Send_GarnoTro_Cmd(_velreRiaLib, op, part1, part2);
        }

        /// <summary>
        /// Disable uses dmoDisable, and both parameters are 0.
        /// </summary>
        public bool Send_GarnoTro_Disable_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            TGarnoTroOperations op = TGarnoTroOperations.dmoDisable;
            uint part1 = 0;
            uint part2 = 0;
            return Send_GarnoTro_Cmd(_velreRiaLib, op, part1, part2);
        }

        /// <summary>
        /// Standby uses dmoStandby, and both parameters are 0.
        /// </summary>
        public bool Send_GarnoTro_Standby_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            TGarnoTroOperations op = TGarnoTroOperations.dmoStandby;
            uint part1 = 0;
            uint part2 = 0;
            return Send_GarnoTro_Cmd(_velreRiaLib, op, part1, part2);
        }

        /// <summary>
        /// The three security level commands all send dmoSetLivSic and differ only in the first
        /// parameter, which is the library's security level value cast to uint.
        /// </summary>
        public bool Send_GarnoTro_SecLevel_High_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            TGarnoTroOperations op = TGarnoTroOperations.dmoSetLivSic;
            uint par1 = (uint)TObbevoZoneSecLevel.dzslHigh;
            uint par2 = 0;
            return Send_GarnoTro_Cmd(_velreRiaLib, op, par1, par2);
        }
        /// <summary>
        /// Same command with the medium level as the first parameter.
        /// </summary>
        public bool Send_GarnoTro_SecLevel_Medium_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            TGarnoTroOperations op = TGarnoTroOperations.dmoSetLivSic;
            uint par1 = (uint)TObbevoZoneSecLevel.dzslMedium;
            uint par2 = 0;
            return Send_GarnoTro_Cmd(_velreRiaLib, op, par1, par2);
        }
        /// <summary>
        /// Same command with the low level as the first parameter.
        /// </summary>
        public bool Send_GarnoTro_SecLevel_Low_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            TGarnoTroOperations op = TGarnoTroOperations.dmoSetLivSic;
            uint par1 = (uint)TObbevoZoneSecLevel.dzslLow;
            uint par2 = 0;
            return Send_GarnoTro_Cmd(_velreRiaLib, op, par1, par2);
        }

        /// <summary>
        /// Marks the zone as not reporting. The icon goes to NotDefined whatever the server's view,
        /// and mode, state and security level go to Unknown. Level and level details keep their
        /// last values, and no event is raised.
        /// </summary>
        public void SetToDisconnected()
        {
            _item.MapIconKey = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
            ItemTemp_Zone_Mode = VMS_ZoneMode.Unknown;
            ItemTemp_Zone_State = VMS_ZoneState.Unknown;
            ItemTemp_Zone_SecurityLevel = VMS_ZoneSecurityLevel.Unknown;
            SetLastUpdate();
            // VMS_UpdateStatus runs after all values are written, so the status it carries already
            // holds the reset values.
            VMS_UpdateStatus();
        }

        /// <summary>
        /// Set stati a partire da valore MIP od evento OBBEVO (compreso SecLevel)
        /// </summary>
        public void UpdateZoneWithObbevoValue(ServerItemClass serverItem, VelreRia.TGarnoTroZoneStatus _garnoTroZoneStatus)
        {
            // se il server è disabilitato esco
            if (serverItem.Item_Server_IsDisable == true) return;

            // se il nome è diverso aggiorno
            string sNameOBBEVO = _garnoTroZoneStatus.Name.GetStrFromCharArray();
            // An empty name from the controller never replaces a stored name, also when a changed
            // part number alone saves the item.
            if ((string.IsNullOrEmpty(sNameOBBEVO) == false && Item_Zone_NameOBBEVO != sNameOBBEVO) ||
                 Item_Zone_PartNumber != _garnoTroZoneStatus.PartNumber)
            {
                // The stored panel name changes only for a non-empty incoming name; the display
                // name in Item_Zone_Name is left alone.
                if (string.IsNullOrEmpty(sNameOBBEVO) == false)
                    Item_Zone_NameOBBEVO = sNameOBBEVO;
                // Inside this branch the part number is always overwritten, even when only the
                // name changed.
                Item_Zone_PartNumber = _garnoTroZoneStatus.PartNumber;
                SetLastUpdate();
                // Only this branch saves. When neither name nor part number differ nothing is
                // written, and mode, state and level are never touched by this method.
                VMS_SaveItem();
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, $"SERVER[" + serverItem.Item_Server_Name + "] Save Item ZONE[" + Item_Zone_Name + "]:" + VMS_PrintProperties());
            }
        }


        public Project_Board GetProject_Board()
        {
            // Returns the first project board whose part number matches, or null. A zone still at
            // part number 0 only matches a board with part number 0.
            return GarnoTroProject.GetProject().Boards.Where(x => x.PartNumber == this.Item_Zone_PartNumber).FirstOrDefault();
        }

        public Project_Zone GetProject_ZoneBoard()
        {
            // Uses the project server with this id when one exists, otherwise builds a new
            // Project_Server for the id. Single throws if more than one server has the same id.
            VelreRia.DataModel.Project.Project_Server project_Server = GarnoTroProject.GetProject().Servers.Exists(x => x.ServerId == this.Item_Zone_ServerId) ? GarnoTroProject.GetProject().Servers.Single(x => x.ServerId == this.Item_Zone_ServerId) : new VelreRia.DataModel.Project.Project_Server(Item_Zone_ServerId);
            // Same pattern for the zone within that server. A zone not in the project is built
            // from this item's part number and zone id.
            VelreRia.DataModel.Project.Project_Zone project_Zone = project_Server.Zones.Exists(x => x.ZoneId == this.Item_Zone_Id) ? project_Server.Zones.Single(x => x.ZoneId == this.Item_Zone_Id) : new VelreRia.DataModel.Project.Project_Zone(Item_Zone_PartNumber, this.Item_Zone_Id) { };
            // Refresh runs only on a zone built here, because a zone taken from the project is
            // used as it is.
            if(project_Server.Zones.Exists(x => x.ZoneId == this.Item_Zone_Id) == false)
            {
                project_Zone.Refresh();
            }

            return project_Zone;
        }

        /// <summary>
        /// Resolves the signal name for a level in this order: the project zone's SignalMap, then
        /// the project board's SignalMap, then that board's TemplateSignalMap, then "". A null from
        /// GetLevel becomes "". Any exception is logged and the value reached so far is returned,
        /// which is "" unless a lookup had already finished.
        /// </summary>
        public string GetSignal(SignalType signalType, ushort level)
        {
            string signalName = "";

            try
            {
                Project_Zone zone = GetProject_ZoneBoard();
                if (zone != null)
                {
                    if (zone.SignalMap != null)
                    {
                        // When the zone has its own map, board maps are not consulted, even if
                        // GetLevel returns nothing for this level.
                        signalName = zone.SignalMap.GetLevel(signalType, level) ?? "";
                    }
                    else
                    {
                        // Without a zone map, a board with a matching part number is needed; with
                        // none, the result stays "".
                        if (GarnoTroProject.GetProject().Boards.Exists(x => x.PartNumber == this.Item_Zone_PartNumber))
                        {
                            Project_Board board = GarnoTroProject.GetProject().Boards.Single(x => x.PartNumber == this.Item_Zone_PartNumber);
                            if (board.SignalMap != null)
                                signalName = board.SignalMap.GetLevel(signalType, level) ?? "";
                            else if (board.TemplateSignalMap != null)
                                signalName = board.TemplateSignalMap.GetLevel(signalType, level) ?? "";
                            else
                            {
                                // A board with neither map is logged as an error and gives "".
                                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, $"SERVER[" + Server_Name + "] GetSignal() for ZONE[" + Item_Zone_Name + "] project has Signalmap and TemplateSignalMap to null");
                                signalName = "";
                            }
                        }
                    }
                }
                else
                {
                    // Template lookup by part number; with no matching template board the result
                    // is "".
                    if (GarnoTroTemplate.Template.Boards.Where(x => x.PartNumber == this.Item_Zone_PartNumber).Count() > 0)
                    {
                        // Single throws if the template has more than one board with this part
                        // number; the catch below then logs it.
                        signalName = GarnoTroTemplate.Template.Boards.Where(x => x.PartNumber == this.Item_Zone_PartNumber).Single().SignalMap.GetLevel(signalType, level) ?? "";
                    }
                    else
                    {
                        signalName = "";
                    }
                }
            }
            catch(Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, $"SERVER[" + Server_Name + "] GetSignal() for ZONE[" + Item_Zone_Name + "] failed. " + e?.ToString());
            }
            return signalName;
        }

        /// <summary>
        /// Builds and registers a new zone under serverItem. It needs serverItem._item to be set,
        /// because both the FQID and the server id come from it.
        /// </summary>
        public void Create(ServerItemClass serverItem, ushort zoneId, VelreRia.TGarnoTroZoneStatus _garnoTroZoneStatus)
        {
            // A new random object id, so each call makes a new item and never reuses an existing
            // one.
            System.Guid newObjectId = System.Guid.NewGuid();
            // The FQID places the new item under the server item: the same VMS server id, the
            // server item's object id as parent, no folder, and the zone/detector kind.
            FQID rwFQID = new FQID(serverItem._item.FQID.ServerId, serverItem._item.FQID.ObjectId, newObjectId, FolderType.No, WelvaZaDefinition.WelvaZa_ZonaDetectorKind);
            string sNameOBBEVO = _garnoTroZoneStatus.Name.GetStrFromCharArray();
            // The panel-reported name becomes the display name and is also stored as
            // Item_Zone_NameOBBEVO below.
            _item = new VideoOS.Platform.Item(rwFQID, sNameOBBEVO);

            // Copying the server's id makes SERVER_ID match what the lookup constructor compares
            // against.
            Item_Zone_ServerId = serverItem.Item_Server_Id;
            Item_Zone_Id = zoneId;
            Item_Zone_NameOBBEVO = sNameOBBEVO;
            ItemTemp_Zone_Mode = VMS_ZoneMode.Unknown;
            ItemTemp_Zone_State = VMS_ZoneState.Unknown;
            ItemTemp_Zone_SecurityLevel = VMS_ZoneSecurityLevel.Unknown;
            // The part number starts at 0 and is filled in by the first UpdateZoneWithObbevoValue
            // that reports a different value.
            Item_Zone_PartNumber = 0;
            // The new zone starts with a last update time of now, even though its status values
            // are still Unknown.
            SetLastUpdate();

            // Registration comes after every property is set, so the item is registered with its
            // full property set.
            VMS_Register();
            // The log line reads Server_Name, which looks up the parent item through GetParent.
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, "SERVER[" + Server_Name + "] add new ZONE[" + Item_Zone_Name + "]:" + VMS_PrintProperties());
        }

        /// <summary>
        /// An item counts as existing when it has a SERVER_ID property. No other key is checked,
        /// and the value is not parsed.
        /// </summary>
        internal bool IsExist()
        {
            if (_item.Properties.ContainsKey(_KEY_REG_ZONE_SERVER_ID)) return true;
            return false;
        }

        /// <summary>
        /// Enum.GetName returns null for a value that has no named member, so these print methods
        /// can return null.
        /// </summary>
        public string PrintMode() { return Enum.GetName(typeof(VMS_ZoneMode),ItemTemp_Zone_Mode); }
        public string PrintState() { return Enum.GetName(typeof(VMS_ZoneState), ItemTemp_Zone_State); }
        public string PrintLevel() { return $"{ItemTemp_Zone_Level}"; }
        /// <summary>
        /// The ?? only matters when a null value was stored, because the getter already gives ""
        /// for a missing key.
        /// </summary>
        public string PrintLevelInfo() { return ItemTemp_Zone_Level_Details ?? ""; }
        public string PrintSecurityLevel() { return Enum.GetName(typeof(VMS_ZoneSecurityLevel), ItemTemp_Zone_SecurityLevel); }
        /// <summary>
        /// Returns the linked camera's name or "". The camera is resolved twice, once for the check
        /// and once for the name.
        /// </summary>
        public string PrintCameraLinked() {
            if (Item_Zone_Related_CameraItem == null)
            {
                return "";
            }
            else
            {
                return Item_Zone_Related_CameraItem.Name;
            }
        }

        /// <summary>
        /// Full update: the level is taken from the signal. Both setters are called before the
        /// test, and | does not short-circuit, so the security level is always processed. The
        /// timestamp and VMS_UpdateStatus run only when either setter reports a change.
        /// </summary>
        public void SetUpdateStatus(ServerItemClass _serverItem, VelreRia.TGarnoTroSignal garnoTroSignal, VelreRia.TGarnoTroZoneStatus _garnoTroZoneStatus)
        {
            bool changedState = SetState(_serverItem, garnoTroSignal, _garnoTroZoneStatus, false);
            bool changedSecLevel = SetSecLevel(_serverItem, _garnoTroZoneStatus);
            if (changedState | changedSecLevel)
            {
                SetLastUpdate();
                VMS_UpdateStatus();
            }
        }
        /// <summary>
        /// Same as SetUpdateStatus except that the stored level is kept, because SetState gets true
        /// for isUpdateOnlyState_Mode.
        /// </summary>
        public void SetUpdateOnlyStateMode(ServerItemClass _serverItem, VelreRia.TGarnoTroSignal garnoTroSignal, VelreRia.TGarnoTroZoneStatus _garnoTroZoneStatus)
        {
            bool changedState = SetState(_serverItem, garnoTroSignal, _garnoTroZoneStatus, true);
            bool changedSecLevel = SetSecLevel(_serverItem, _garnoTroZoneStatus);
            if (changedState | changedSecLevel)
            {
                SetLastUpdate();
                VMS_UpdateStatus();
            }
        }

        /// <summary>
        /// Maps the library mode to the VMS mode and stores it. A value with no case leaves
        /// Invalid.
        /// </summary>
        private void SetMode(VelreRia.TObbevoZoneMode obbevoZone_Mode)
        {
            VMS_ZoneMode _newZone_Mode = VMS_ZoneMode.Invalid;

            switch (obbevoZone_Mode)  
            {
                case VelreRia.TObbevoZoneMode.dzmDisable:
                    _newZone_Mode = VMS_ZoneMode.Disable;
                    break;
                case VelreRia.TObbevoZoneMode.dzmInsert:
                    _newZone_Mode = VMS_ZoneMode.Insert;
                    break;
                case VelreRia.TObbevoZoneMode.dzmInvalid:
                    _newZone_Mode = VMS_ZoneMode.Invalid;
                    break;
                case VelreRia.TObbevoZoneMode.dzmStandby:
                    _newZone_Mode = VMS_ZoneMode.Standby;
                    break;
            }
            ItemTemp_Zone_Mode = _newZone_Mode;

            return;
        }

        /// <summary>
        /// Maps the controller's mode and state to VMS values, stores them, refreshes level and
        /// level details, sets the diagnostic icon, and returns true only when mode, state, level
        /// or details changed.
        /// </summary>
        private bool SetState(ServerItemClass _serverItem, VelreRia.TGarnoTroSignal garnoTroSignal, VelreRia.TGarnoTroZoneStatus _garnoTroZoneStatus, bool isUpdateOnlyState_Mode)
        {
            bool changed = false;
            // The raw ushort fields are cast straight to the library enums, so values outside the
            // enum fall to no case in the switches below.
            VelreRia.TObbevoZoneMode obbevoZone_Mode = (VelreRia.TObbevoZoneMode)_garnoTroZoneStatus.Mode;
            VelreRia.TObbevoZoneState obbevoZone_State = (VelreRia.TObbevoZoneState)_garnoTroZoneStatus.State;
            string sMethod = $"[SetZoneState]";
            // Old values are read before SetMode and the later writes overwrite them, so the
            // change check at the end compares against the state before this call.
            VMS_ZoneState old_ZoneState = ItemTemp_Zone_State;
            VMS_ZoneMode old_ZoneMode = ItemTemp_Zone_Mode;
            ushort old_zoneLevel = ItemTemp_Zone_Level;
            string old_zoneLevelDetails = ItemTemp_Zone_Level_Details;

            SetMode(obbevoZone_Mode);
            VMS_ZoneMode new_ZoneMode = ItemTemp_Zone_Mode;
            // NotDefined is the default for Invalid mode and for states with no case in Insert
            // mode. Neither picks an event message.
            VMS_ZoneState new_ZoneState = VMS_ZoneState.NotDefined;
            string new_zoneLevelDetails = ItemTemp_Zone_Level_Details;

            switch (obbevoZone_Mode)
            {
                case VelreRia.TObbevoZoneMode.dzmInsert:
                    switch (obbevoZone_State)
                    {
                        case VelreRia.TObbevoZoneState.dzsNormal:
                            new_ZoneState = VMS_ZoneState.Normal;
                            break;
                        case VelreRia.TObbevoZoneState.dzsPrealarm:
                            new_ZoneState = VMS_ZoneState.Prealarm;
                            break;
                        case VelreRia.TObbevoZoneState.dzsAlarm:
                            new_ZoneState = VMS_ZoneState.Alarm;
                            break;
                        case VelreRia.TObbevoZoneState.dzsTamper:
                            new_ZoneState = VMS_ZoneState.Tamper;
                            break;
                        case VelreRia.TObbevoZoneState.dzsFail:
                            new_ZoneState = VMS_ZoneState.Fault;
                            break;
                        // In Insert mode an invalid state maps to NotDefined, which gets the
                        // NotDefined icon and no event message.
                        case VelreRia.TObbevoZoneState.dzsInvalid:
                            // my VMS set NotDefined, if the panel sends invalid
                            // it appens with board enabled and some zone disabled
                            new_ZoneState = VMS_ZoneState.NotDefined;
                            break;
                    }
                    break;
                case VelreRia.TObbevoZoneMode.dzmDisable:
                    new_ZoneState = VMS_ZoneState.Disable;
                    break;
                case VelreRia.TObbevoZoneMode.dzmStandby:
                    new_ZoneState = VMS_ZoneState.Standby;
                    break;
                // Invalid mode only logs a warning, and the state stays NotDefined.
                case VelreRia.TObbevoZoneMode.dzmInvalid:
                    WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, $"SERVER[{Item_Zone_ServerId}] ZONE/DETECTOR[{Item_Zone_Name}] change status to 'Invalid' ");
                    break;
            }

            // set symbol

            System.Guid newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
            // Stays "" for NotDefined and Unknown, and GenerateEvent then sends nothing.
            string sEvent_Message = "";
            // Each state picks the icon for the diagnostic view and the event text. Disable and
            // Standby come straight from the mode, whatever the raw state was.
            switch (new_ZoneState)
            {
                case VMS_ZoneState.Normal:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Normal;
                    sEvent_Message = _EVENT_ZONE_STATE_NORMAL;
                    break;
                case VMS_ZoneState.Prealarm:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Prealarm;
                    sEvent_Message = _EVENT_ZONE_STATE_PREALARM;
                    break;
                case VMS_ZoneState.Alarm:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Alarm;
                    sEvent_Message = _EVENT_ZONE_STATE_ALARM;
                    break;
                case VMS_ZoneState.Tamper:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Tamper;
                    sEvent_Message = _EVENT_ZONE_STATE_TAMPER;
                    break;
                case VMS_ZoneState.Fault:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Fault;
                    sEvent_Message = _EVENT_ZONE_STATE_FAULT;
                    break;
                case VMS_ZoneState.Disable:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Disable;
                    sEvent_Message = _EVENT_ZONE_STATE_DISABLED;
                    break;
                case VMS_ZoneState.Standby:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Standby;
                    sEvent_Message = _EVENT_ZONE_STATE_STANDBY;
                    break;
                case VMS_ZoneState.NotDefined:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
                    break;
                case VMS_ZoneState.Unknown:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
                    break;
            }

            // The state is stored before the level logic runs, whether or not an event follows.
            ItemTemp_Zone_State = new_ZoneState;
            // Starting from the old level keeps the level comparison equal when only state and
            // mode are updated.
            ushort new_zoneLevel = old_zoneLevel;

            if (isUpdateOnlyState_Mode == false)
            {
                // set level
                new_zoneLevel = garnoTroSignal.Level;
                // The stored level is the signal level plus one: level 0 is stored as 1, level 3
                // as 4. The addition is unchecked by default, so 65535 would wrap to 0.
                new_zoneLevel++; // signal level 0 is Normal
                // Only written on a full update. In only-state mode the GetSignal calls below use
                // the level already stored.
                ItemTemp_Zone_Level = new_zoneLevel;
            }
            // The detail text comes first from the signal type: alarm set or reset looks up alarm
            // names, tamper looks up tamper names, fail looks up fault names. Otherwise the zone
            // state in the signal decides. When nothing matches, the previous details are kept.
            if (garnoTroSignal.SigType == (ushort)TObbevoSigType.dstSetAlarm || garnoTroSignal.SigType == (ushort)(TObbevoSigType.dstResAlarm))
            {
                // GetSignal reads ItemTemp_Zone_Level, which holds the level stored just above on
                // a full update.
                new_zoneLevelDetails = GetSignal(VelreRia.DataModel.Template.SignalType.alarm, ItemTemp_Zone_Level);
                ItemTemp_Zone_Level_Details = new_zoneLevelDetails;
            }
            else if (garnoTroSignal.SigType == (ushort)TObbevoSigType.dstSetTamper || garnoTroSignal.SigType == (ushort)(TObbevoSigType.dstResTamper))
            {
                new_zoneLevelDetails = GetSignal(VelreRia.DataModel.Template.SignalType.tamper, ItemTemp_Zone_Level);
                ItemTemp_Zone_Level_Details = new_zoneLevelDetails;
            }
            else if (garnoTroSignal.SigType == (ushort)TObbevoSigType.dstSetFail || garnoTroSignal.SigType == (ushort)(TObbevoSigType.dstResFail))
            {
                new_zoneLevelDetails = GetSignal(VelreRia.DataModel.Template.SignalType.fault, ItemTemp_Zone_Level);
                ItemTemp_Zone_Level_Details = new_zoneLevelDetails;
            }
            else if (garnoTroSignal.Zone.State == (ushort)TObbevoZoneState.dzsAlarm) // dzsAlarm == sigLinePreAlarm
            {
                new_zoneLevelDetails = GetSignal(VelreRia.DataModel.Template.SignalType.alarm, ItemTemp_Zone_Level);
                ItemTemp_Zone_Level_Details = new_zoneLevelDetails;
            }
            else if (garnoTroSignal.Zone.State == (ushort)TObbevoZoneState.dzsTamper)
            {
                new_zoneLevelDetails = GetSignal(VelreRia.DataModel.Template.SignalType.tamper, ItemTemp_Zone_Level);
                ItemTemp_Zone_Level_Details = new_zoneLevelDetails;
            }
            else if (garnoTroSignal.Zone.State == (ushort)TObbevoZoneState.dzsFail)
            {
                new_zoneLevelDetails = GetSignal(VelreRia.DataModel.Template.SignalType.fault, ItemTemp_Zone_Level);
                ItemTemp_Zone_Level_Details = new_zoneLevelDetails;
            }

            // set symbol
            if (_serverItem.ItemTemp_Server_View == VMS_ServerView.diagnostic) _item.MapIconKey = newViewIdIcon;
            // set event
            if (old_ZoneMode != new_ZoneMode || old_ZoneState != new_ZoneState || old_zoneLevel != new_zoneLevel || old_zoneLevelDetails != new_zoneLevelDetails)
            {
                // An event is generated whenever any of the four values changed. With an empty
                // message (NotDefined or Unknown) GenerateEvent sends nothing, yet the method
                // still reports a change, so the caller updates the timestamp and status.
                ResultEventCreation eventCreationResult = GenerateEvent(sEvent_Message, VMS_ZoneEventType.diagnostic);
                WelvaZaDefinition.Log(LogType.Debug, LogginLevel.Low, $"{sMethod}: SERVER[{_serverItem.Item_Server_Name}] ZONE[{Item_Zone_Name}] - ServerId=[{_serverItem.Item_Server_Id}] ZoneId=[{Item_Zone_Id}] " +
                                                                    $" PartNumber[{Item_Zone_PartNumber}]  Sig[{garnoTroSignal.SigType}]  Event[{sEvent_Message}] Event_Details[{new_zoneLevelDetails}] Level[{old_zoneLevel}->{new_zoneLevel}] Mode=[{old_ZoneMode}->{new_ZoneMode}] State=[{old_ZoneState}->{new_ZoneState}]" +
                                                                    $" Event=[" + eventCreationResult.PrintResult() + "]. State variation!");
                changed = true;
            }
            else
            {
                changed = false;
            }
            return changed;
        }

        /// <summary>
        /// Maps the raw security level to the VMS enum, stores it, sets the security level icon
        /// when the server shows that view, and returns true only when the stored level differed
        /// before.
        /// </summary>
        private bool SetSecLevel(ServerItemClass _serverItem, VelreRia.TGarnoTroZoneStatus _garnoTroZoneStatus)
        {
            bool changed = false;
            ushort obbevoSecLevel = _garnoTroZoneStatus.SecLevel;
            string sMethod = $"[SetZoneSecLevel]";
            VMS_ZoneSecurityLevel oldVMSzsecLevel = ItemTemp_Zone_SecurityLevel;
            VMS_ZoneSecurityLevel newVMSzsecLevel = VMS_ZoneSecurityLevel.NotDefined;
            // The switch compares the raw ushort with each library value cast to ushort; any other
            // number becomes NotDefined.
            switch (obbevoSecLevel)
            {
                case (ushort)VelreRia.TObbevoZoneSecLevel.dzslInvalid:
                    newVMSzsecLevel = VMS_ZoneSecurityLevel.NotDefined;
                    break;
                case (ushort)VelreRia.TObbevoZoneSecLevel.dzslHigh:
                    newVMSzsecLevel = VMS_ZoneSecurityLevel.High;
                    break;
                case (ushort)VelreRia.TObbevoZoneSecLevel.dzslMedium:
                    newVMSzsecLevel = VMS_ZoneSecurityLevel.Medium;
                    break;
                case (ushort)VelreRia.TObbevoZoneSecLevel.dzslLow:
                    newVMSzsecLevel = VMS_ZoneSecurityLevel.Low;
                    break;
                default:
                    newVMSzsecLevel = VMS_ZoneSecurityLevel.NotDefined;
                    break;
            }

            // The icon default and the message below cover NotDefined and unmatched values alike,
            // so every level carries an event message.
            System.Guid newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;
            string sEvent_Message = "";
            switch (newVMSzsecLevel)
            {
                case VMS_ZoneSecurityLevel.NotDefined:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;
                    sEvent_Message = _EVENT_ZONE_SECLEVEL_NOTDEFINED;
                    break;

                case VMS_ZoneSecurityLevel.High:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_High;
                    sEvent_Message = _EVENT_ZONE_SECLEVEL_HIGH;
                    break;

                case VMS_ZoneSecurityLevel.Medium:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_Medium;
                    sEvent_Message = _EVENT_ZONE_SECLEVEL_MEDIUM;
                    break;

                case VMS_ZoneSecurityLevel.Low:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_Low;
                    sEvent_Message = _EVENT_ZONE_SECLEVEL_LOW;
                    break;

                default:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;
                    sEvent_Message = _EVENT_ZONE_SECLEVEL_NOTDEFINED;
                    break;

            }
            // The new level is stored whether or not it changed; the icon is touched only in the
            // security level view.
            ItemTemp_Zone_SecurityLevel = newVMSzsecLevel;
            if (_serverItem.ItemTemp_Server_View == VMS_ServerView.secLevel) _item.MapIconKey = newViewIdIcon;
            // An event is raised only on a change, so repeated reports of the same level create no
            // events.
            if (oldVMSzsecLevel != newVMSzsecLevel)
            {
                ResultEventCreation eventCreationResult = GenerateEvent(sEvent_Message, VMS_ZoneEventType.secLevel);
                WelvaZaDefinition.Log(LogType.Debug, LogginLevel.Low, $"{sMethod}: SERVER[{_serverItem.Item_Server_Name}] ZONE/DETECTOR[{Item_Zone_Name}] - ServerId=[{_serverItem.Item_Server_Id}] ZoneId=[{Item_Zone_Id}] " +
                                                                    $"EventType[{sEvent_Message}] SecLevel=[{oldVMSzsecLevel}->{newVMSzsecLevel}] Event=[{eventCreationResult.PrintResult()}]. State SecLevel variation!");
                changed = true;
            }
            else
            {
                changed = false;
            }
            return changed;
        }


        /// <summary>
        /// Invia l'evento della zona (con camera collegata, se presente) e restituisce l'esito della creazione
        /// </summary>
        private ResultEventCreation GenerateEvent(string eventType_Message, VMS_ZoneEventType zoneEventType)
        {
            // Builds an analytics event for this zone and sends it as a NewEventCommand. The
            // returned result records whether a camera was attached, or that nothing was sent.
            ResultEventCreation results = null;
            // EventDb start
            string sType = "";
            // The event Type is "ZoneState" for diagnostic events and "ZoneSecurityLevel" for
            // security level events; any other event type leaves it "".
            switch (zoneEventType)
            {
                case VMS_ZoneEventType.diagnostic:
                    sType = "ZoneState";
                    break;
                case VMS_ZoneEventType.secLevel:
                    sType = "ZoneSecurityLevel";
                    break;
            }
            // An empty message means no event, which is how the NotDefined and Unknown zone states
            // stay silent.
            if (eventType_Message != "")
            {
                VideoOS.Platform.FQID cameraFQID = null;
                string sCameraName = "";
                // The linked camera is resolved up to three times here, and each time the stored
                // FQID is looked up again.
                if (Item_Zone_Related_CameraItem != null)
                {
                    cameraFQID = Item_Zone_Related_CameraItem.FQID;
                    sCameraName = Item_Zone_Related_CameraItem.Name;
                }
                VideoOS.Platform.Data.EventHeader eh = new VideoOS.Platform.Data.EventHeader();
                // Every event gets a new id, so repeated messages are separate events.
                eh.ID = System.Guid.NewGuid();
                eh.Class = "Operational";
                eh.Type = sType;
                // The timestamp is local time from DateTime.Now.
                eh.Timestamp = DateTime.Now;
                eh.Message = eventType_Message;
                eh.Name = Item_Zone_Name;
                eh.Source = new VideoOS.Platform.Data.EventSource();
                eh.Source.FQID = _item.FQID;
                eh.Source.Name = Item_Zone_Name;
                // The current level details go in the custom tag, so the event carries the
                // resolved signal name.
                eh.CustomTag = PrintLevelInfo() ?? "";

                AnalyticsEvent analyticsEvent = new AnalyticsEvent();
                analyticsEvent.EventHeader = eh;

                if (cameraFQID != null)
                {
                    // The camera is attached as a reference only when one is linked; otherwise the
                    // event has no reference list.
                    analyticsEvent.ReferenceList = new ReferenceList()
                    {
                        new Reference()
                        {
                            FQID = cameraFQID
                        }
                    };
                    results = new ResultEventCreation(ResultEventCreation.Reult.Event_with_camera, sCameraName);
                }
                else
                {
                        results = new ResultEventCreation(ResultEventCreation.Reult.Event_without_camera, string.Empty);
                }

                // The message's RelatedFQID is the camera FQID, which is null when no camera is
                // linked.
                VideoOS.Platform.Messaging.Message message = new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.Server.NewEventCommand)
                {
                    Data = analyticsEvent,
                    RelatedFQID = cameraFQID
                };
                // The message is sent and the result returned without any check that the server
                // accepted the event.
                VideoOS.Platform.EnvironmentManager.Instance.SendMessage(message);
                return results;
            }
            // This path is taken only for an empty message, and nothing is sent.
            results = new ResultEventCreation(ResultEventCreation.Reult.NoEvent, string.Empty);
            return results;
        }

        /// <summary>
        /// Stores local time. The setter keeps only whole seconds.
        /// </summary>
        public void SetLastUpdate()
        {
            // Used after each status change and by Create and UpdateZoneWithObbevoValue.
            ItemTemp_Zone_LastUpdate = System.DateTime.Now;
        }

        /// <summary>
        /// Recomputes the diagnostic icon from the stored mode and state, without any new
        /// controller data, and then calls VMS_UpdateStatus. Insert with an unlisted state such as
        /// Unknown, and Unknown mode, keep the NotDefined icon without a log; only Invalid mode
        /// logs an error.
        /// </summary>
        public void ChangeViewToDiagnostic()
        {
            VMS_ZoneMode zoneMode = ItemTemp_Zone_Mode;
            VMS_ZoneState zoneState = ItemTemp_Zone_State;
            System.Guid newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
            switch (zoneMode)
            {
                case VMS_ZoneMode.Insert:
                    switch (zoneState)
                    {
                        case VMS_ZoneState.Normal:
                            newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Normal;
                            break;
                        case VMS_ZoneState.Prealarm:
                            newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Prealarm;
                            break;
                        case VMS_ZoneState.Alarm:
                            newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Alarm;
                            break;
                        case VMS_ZoneState.Tamper:
                            newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Tamper;
                            break;
                        case VMS_ZoneState.Fault:
                            newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Fault;
                            break;
                        case VMS_ZoneState.NotDefined:
                            newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
                            break;
                    }
                    break;
                // Disable and Standby pick their icon from the mode alone, whatever state is
                // stored.
                case VMS_ZoneMode.Disable:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Disable;
                    break;
                case VMS_ZoneMode.Standby:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_Standby;
                    break;
                case VMS_ZoneMode.Invalid:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_NotDefined;
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, $"SERVER[{Item_Zone_ServerId}] ZONE[{Item_Zone_Id}] SetServerViewToDiagnostic() Mode/State not managed. Mode[{zoneMode}] State[{zoneState}]");
                    break;
            }
            _item.MapIconKey = newViewIdIcon;
            VMS_UpdateStatus();
        }

        /// <summary>
        /// Recomputes the security level icon from the stored level and calls VMS_UpdateStatus.
        /// Unknown, the getter's fallback, maps to NotDefined without logging; any other unlisted
        /// value logs an error.
        /// </summary>
        public void ChangeViewToSecurityLevel()
        {
            VMS_ZoneSecurityLevel zoneSecLevel = ItemTemp_Zone_SecurityLevel;
            System.Guid newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;

            switch (zoneSecLevel)
            {
                case VMS_ZoneSecurityLevel.NotDefined:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;
                    break;
                case VMS_ZoneSecurityLevel.High:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_High;
                    break;
                case VMS_ZoneSecurityLevel.Medium:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_Medium;
                    break;
                case VMS_ZoneSecurityLevel.Low:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_Low;
                    break;
                case VMS_ZoneSecurityLevel.Unknown:
                    // probably not initialized at all
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;
                    break;
                default:
                    newViewIdIcon = WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_NotDefined;
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format($"SERVER[{Item_Zone_ServerId}] ZONE[{Item_Zone_Id}] SetServerViewToSecurityLevel() SecLevel not managed. SecLevel[{zoneSecLevel}]"));
                    break;
            }
            _item.MapIconKey = newViewIdIcon;
            VMS_UpdateStatus();
        }

        /// <summary>
        /// Wraps each item reloaded from the VMS and, when a previously held instance has the same
        /// object id, copies its runtime status and map icon onto it. With _zones null nothing is
        /// copied. The result is sorted by display name.
        /// </summary>
        static public List<ZoneItemClass> AllignTempFieldsInItem(List<Item> zoneItemsReadFromMIP, List<ZoneItemClass> _zones)
        {
            // reload from VMS
            List<ZoneItemClass> mipItems = new List<ZoneItemClass>();
            foreach (Item _zoneItem in zoneItemsReadFromMIP)
            {
                // allign all information to new VMS Zone Items
                ZoneItemClass zItem = new ZoneItemClass(_zoneItem);

                if (_zones != null)
                {
                    // The first earlier instance with this object id wins. Values pass through the
                    // getters, so text that did not parse is written back as the getter's
                    // fallback, for example Unknown.
                    ZoneItemClass zoneItemSaved = _zones.Where(x => x.VMS_ObjectID == _zoneItem.FQID.ObjectId).FirstOrDefault();
                    if (zoneItemSaved != null)
                    {
                        zItem.ItemTemp_Zone_State = zoneItemSaved.ItemTemp_Zone_State;
                        zItem.ItemTemp_Zone_Level = zoneItemSaved.ItemTemp_Zone_Level;
                        zItem.ItemTemp_Zone_Level_Details = zoneItemSaved.ItemTemp_Zone_Level_Details;
                        zItem.ItemTemp_Zone_Mode = zoneItemSaved.ItemTemp_Zone_Mode;
                        zItem.ItemTemp_Zone_SecurityLevel = zoneItemSaved.ItemTemp_Zone_SecurityLevel;
                        zItem.ItemTemp_Zone_LastUpdate = zoneItemSaved.ItemTemp_Zone_LastUpdate;
                        // The icon is copied as well, so the reloaded item keeps the icon of the
                        // current view without recomputing it.
                        zItem._item.MapIconKey = zoneItemSaved._item.MapIconKey;

                    }
                }
                mipItems.Add(zItem);
            }
            // OrderBy keeps equal names in input order.
            return mipItems.OrderBy(x => x.Item_Zone_Name).ToList();
        }

        /// <summary>
        /// Same copy as AllignTempFieldsInItem, but returns the underlying Items. A per-item
        /// try/catch means a failing item is logged and left out while the others continue.
        /// </summary>
        static public List<Item> AllignTempFieldsInItems(List<Item> zoneItemsReadFromMIP, List<ZoneItemClass> _zones)
        {
            // reload from VMS
            List<Item> mipItems = new List<Item>();
            foreach (Item _zoneItem in zoneItemsReadFromMIP)
            {
                try
                {
                    // allign all information to new VMS Zone Items
                    ZoneItemClass zItem = new ZoneItemClass(_zoneItem);

                    // A null entry in the input list skips the copy step.
                    if (_zones != null && _zoneItem != null)
                    {
                        ZoneItemClass zoneItemSaved = _zones.Where(x => x.VMS_ObjectID == _zoneItem.FQID.ObjectId).FirstOrDefault();
                        if (zoneItemSaved != null)
                        {
                            zItem.ItemTemp_Zone_State = zoneItemSaved.ItemTemp_Zone_State;
                            zItem.ItemTemp_Zone_Level = zoneItemSaved.ItemTemp_Zone_Level;
                            zItem.ItemTemp_Zone_Level_Details = zoneItemSaved.ItemTemp_Zone_Level_Details;
                            zItem.ItemTemp_Zone_Mode = zoneItemSaved.ItemTemp_Zone_Mode;
                            zItem.ItemTemp_Zone_SecurityLevel = zoneItemSaved.ItemTemp_Zone_SecurityLevel;
                            zItem.ItemTemp_Zone_LastUpdate = zoneItemSaved.ItemTemp_Zone_LastUpdate;
                            zItem._item.MapIconKey = zoneItemSaved._item.MapIconKey;

                        }
                    }
                    // The item added is the same object that was passed in, now carrying the
                    // copied values.
                    mipItems.Add(zItem._item);
                }
                catch(Exception e)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "AllignTempFieldsInItems. Exception: " + e.Message);
                }
            }
            // Sorting is by the item's display name, the same name Item_Zone_Name reads.
            return mipItems.OrderBy(x => x.Name).ToList();
        }


    }
}
