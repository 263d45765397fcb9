/*
 * Wraps a VMS configuration item that stands for a cabinet grouping several zone detectors,
 * keeping its settings and in-memory state in the item's Properties dictionary. The zone list is
 * rebuilt from a semicolon-joined list of zone ObjectIds on every ZoneItems read, carrying over
 * temporary zone state from the parent server wrapper's zone list. SetUpdateStatus folds all zone
 * states into one cabinet state, sets the matching map icon and, when the state changed, sends an
 * analytics event that references the linked camera if one is set. The static alignment helpers
 * rebuild wrappers from freshly read items while copying state and icon from the previous wrappers
 * with the same ObjectId. Parent server lookups go through the background's shared system item
 * lists.
 */
using VelreRia;
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

namespace WelvaZa.DataModel
{
    public class CabinetItemClass : MIPItems.ItemClass
    {
        #region ItemCabinetRegistered and its validation associtated
        /// <summary>
        /// Event message texts; SetState picks one per new cabinet state and GenerateEvent sends it
        /// as the event header Message. They are public static and writable, so a change affects
        /// every cabinet.
        /// </summary>
        public static string _EVENT_CABINET_STATE_NORMAL = "Group zones Normal";
        public static string _EVENT_CABINET_STATE_PREALARM = "Group zones Prealarm";
        public static string _EVENT_CABINET_STATE_ALARM = "Group zones Alarm";
        public static string _EVENT_CABINET_STATE_TAMPER = "Group zones Tamper";
        public static string _EVENT_CABINET_STATE_FAULT = "Group zones Fault";
        public static string _EVENT_CABINET_STATE_DISABLED = "Group zones Disabled";
        public static string _EVENT_CABINET_STATE_STANDBY = "Group zones Standby";

        /// <summary>
        /// CheckRegisteredItem registers both keys with empty defaults; the lines key holds zone
        /// ObjectIds joined with ';', and the camera key holds the camera FQID serialized as XML.
        /// </summary>
        private const string _KEY_REG_CABINET_LINES_AGGRAGATE = "CABINET_LINES_AGGRAGATE";
        private const string _KEY_REG_CABINET_CAMERA_RELATED_CAMERA_FQID = "CABINET_CAMERA_RELATED_CAMERA_FQID";
        internal string Item_Cabinet_Name { get { return _item.Name; } set { _item.Name = value; } }
        /// <summary>
        /// Returns null when the key is absent, which differs from the empty string
        /// CheckRegisteredItem writes; ForceAllignZones treats both as no zones.
        /// </summary>
        internal string Item_Cabinet_Lines_Aggragate
        {
            get
            {
                if (_item.Properties.ContainsKey(_KEY_REG_CABINET_LINES_AGGRAGATE))
                    return _item.Properties[_KEY_REG_CABINET_LINES_AGGRAGATE];
                else
                    return null;
            }
            set
            {
                _item.Properties[_KEY_REG_CABINET_LINES_AGGRAGATE] = value;
            }
        }

        private List<MIPItems.ZoneItemClass> _zones { get; set; }
        /// <summary>
        /// Every read calls ForceAllignZones, so the list is rebuilt from configuration each time
        /// and code that reads ZoneItems repeatedly repeats the lookups each time.
        /// </summary>
        public List<MIPItems.ZoneItemClass> ZoneItems { get { ForceAllignZones(); return _zones; } }

        /// <summary>
        /// For each stored id (for example "a;b" gives two lookups) the zone detector item is
        /// fetched by plugin id and kind; ids not found are logged and skipped, so the result can
        /// be shorter than the id list.
        /// </summary>
        public void ForceAllignZones()
        {
            //SAVED ON MIP

            if (!string.IsNullOrEmpty(Item_Cabinet_Lines_Aggragate))
            {
                List<VideoOS.Platform.Item> listZoneItem = new List<VideoOS.Platform.Item>();
                //split the serialized list id and get all items
                List<String> _listZoneId = Item_Cabinet_Lines_Aggragate.Split(';').ToList();
                foreach (var zoneId in _listZoneId)
                {
                    // Every entry must parse as a Guid: an empty entry from a trailing or doubled
                    // ';', or any malformed text, makes the Guid constructor throw, and nothing in
                    // this method catches it.
                    Guid guid = new Guid(zoneId);
                    Item zoneItem = Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_ZonaDetectorKind, guid);
                    if (zoneItem != null)
                    {
                        listZoneItem.Add(zoneItem);
                    }
                    else
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "Cabinet[" + Item_Cabinet_Name + "] Zone with ObjectId[" + zoneId + "] is not found");
                    }
                }
                //force creation to align value from _zones calclulated on old value
                _zones = MIPItems.ZoneItemClass.AllignTempFieldsInItem(listZoneItem, ServerItem?.ZoneItems);
            }
            else
            {
                // An empty or missing aggregate gives an empty list, and UpdateCabinetStatus then
                // leaves the cabinet state at Unknown.
                _zones = new List<MIPItems.ZoneItemClass>();
            }
        }

        /// <summary>
        /// Update and Save configuration of ZoneDetector attached to the cabinet
        /// </summary>
        /// <param name="listObjectIdLineAggregated"></param>
        public void SetLinesAggregate(List<String> listObjectIdLineAggregated)
        {
            // Joins with ';', the separator ForceAllignZones splits on; a null list throws from
            // the List constructor. Only the property is set; this method makes no save call.
            Item_Cabinet_Lines_Aggragate = String.Join(";", new List<String>(listObjectIdLineAggregated).ToArray());
        }

        /// <summary>
        /// Temporary key; the state is stored as the enum name text, for example "Alarm".
        /// </summary>
        private const string _KEY_TEMP_CABINET_STATE = "CABINET_STATE";
        /// <summary>
        /// State of the cabinet in the WelvaZa context
        /// </summary>
        internal VMS_CabinetState ItemTemp_Cabinet_State
        {
            // A missing key and a value that Enum.Parse rejects both yield Unknown; only the parse
            // failure is logged.
            get
            {
                if (_item.Properties.ContainsKey(_KEY_TEMP_CABINET_STATE))
                {
                    try
                    {
                        string valueSaved = _item.Properties[_KEY_TEMP_CABINET_STATE];
                        return (VMS_CabinetState)Enum.Parse(typeof(VMS_CabinetState), valueSaved);
                    }
                    catch(Exception e)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("Get Cabinet_State " + e.Message));
                    }
                }
                return VMS_CabinetState.Unknown;
            }
            set
            {
                _item.Properties[_KEY_TEMP_CABINET_STATE] = value.ToString();
            }
        }


        internal Item Item_Cabinet_Related_CameraItem
        {
            get
            {
                // The stored value is the camera FQID as XML; an absent key or an empty string
                // (written when set to null) yields null, otherwise the FQID is rebuilt and
                // resolved through Configuration, so every read does a fresh lookup.
                if (!VMS_IsNullOrEmpty(_KEY_REG_CABINET_CAMERA_RELATED_CAMERA_FQID))
                {
                    String xmlFQIDSTring = _item.Properties[_KEY_REG_CABINET_CAMERA_RELATED_CAMERA_FQID];

                    if (!string.IsNullOrEmpty(xmlFQIDSTring))
                    {
                        FQID fQIDCamera = new FQID(xmlFQIDSTring);
                        return Configuration.Instance.GetItem(fQIDCamera);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                //camera interested from native zone detector
                try
                {
                    // A null camera stores "" rather than removing the key, so the key remains
                    // registered; any exception while serializing is logged and the property is
                    // left as it was.
                    if (value != null)
                    {
                        _item.Properties[_KEY_REG_CABINET_CAMERA_RELATED_CAMERA_FQID] = value.FQID.ToXmlNode().OuterXml;
                    }
                    else
                    {
                        _item.Properties[_KEY_REG_CABINET_CAMERA_RELATED_CAMERA_FQID] = "";
                    }
                }
                catch (Exception e)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format(e.Message));
                }
            }
        }
        #endregion

        #region Tricks to determmine parents

        /// <summary>
        /// Return the ServerId of the ServerItem. Is it presuming that Server is created if not exist
        /// </summary>
        public ushort ServerId
        {
            // Takes the parent item's ObjectId, searches the background's server wrappers for it
            // and returns that wrapper's Item_Server_Id, or 0 with an error log when none matches.
            get
            {
                //identify parent
                Item itemServer = _item.GetParent();
                //look into Internal list
                MIPItems.ServerItemClass serverClassFounded = Background.WelvaZaBackground.systemItem.ServerItems.Find(x => x.VMS_ObjectID == itemServer.FQID.ObjectId);
                if (serverClassFounded != null)
                {
                    //look if the "mapped" item is already present
                    return serverClassFounded.Item_Server_Id;
                }
                else
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "Cabinet[cabinetName:" + Item_Cabinet_Name + ", vms_ServerItem is null, no parent is saved in VMS");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Return the ServerClass of the Cabinet
        /// </summary>
        public MIPItems.ServerItemClass ServerItem
        {
            get
            {
                // Calls ServerId and then searches the same shared list again by that id;
                // ForceAllignZones reads ZoneItems from the result through ?., so a null result
                // means no zone state is carried over.
                return Background.WelvaZaBackground.systemItem.ServerItems.Find(x => x.Item_Server_Id == ServerId);
            }
        }
        #endregion

        #region Single Item ctor/management

        /// <summary>
        /// ctor of the Item MIP Cabinet
        /// </summary>
        /// <param name="_item">Item MIP cabine</param>
        public CabinetItemClass(Item _item)
        {
            // The item is stored as given; ReloadZoneDetectorListConfigured only clears _zones,
            // which ZoneItems rebuilds on its next read.
            this._item = _item;
            //update zoneDetector classes
            ReloadZoneDetectorListConfigured();
        }

        public CabinetItemClass(Guid cabinetObjectId)
        {
            string functionName = "CabinetItemClass";
            try
            {
                // When the lookup returns null or throws, the instance is kept with a null _item
                // and only a log entry records the failure.
                Item cabinetItem = Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_CabinetKind, cabinetObjectId);
                _item = cabinetItem;
                if (cabinetItem == null)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format(functionName + ": CABINET creation failed, ObjectId[" + cabinetObjectId.ToString() + "] not found into VMS"));
                }
                else
                {
                    ReloadZoneDetectorListConfigured();
                }
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format(functionName + ": CABINET creation failed, ObjectId[" + cabinetObjectId + "] Exception " + e));
            }
        }


        /// <summary>
        /// Adds each missing registered key with an empty value; the ternary keeps _itemModified
        /// true once any add reports true, so the item is saved at most once and only when an add
        /// reports a change.
        /// </summary>
        public void CheckRegisteredItem()
        {
            // New properties are read checking if exist, if not added
            bool _itemModified = false;
            _itemModified = VMS_AddProperty(_KEY_REG_CABINET_LINES_AGGRAGATE, "") ? true : _itemModified;
            _itemModified = VMS_AddProperty(_KEY_REG_CABINET_CAMERA_RELATED_CAMERA_FQID, "") ? true : _itemModified;
            if (_itemModified)
            {
                VMS_SaveItem();
            }
        }


        #endregion


        #region State management

        /// <summary>
        /// Sets the NotDefined icon and the Unknown state before pushing status; the next SetState
        /// compares against Unknown, so a Normal or worse cabinet state afterwards counts as a
        /// variation and sends an event.
        /// </summary>
        public void SetToDisconnected()
        {
            _item.MapIconKey = WelvaZaDefinition.WelvaZa_Cabinet_NotDefined;
            ItemTemp_Cabinet_State = VMS_CabinetState.Unknown;

            VMS_UpdateStatus();
        }

        /// <summary>
        /// Forze Read Zone Detector taken from server and push to Zone object list
        /// </summary>
        public void ReloadZoneDetectorListConfigured()
        {
            //read and update ZoneDetector, will be called by Event ConfigurationChange when Zone is added/Removed from Server Configuratin
            _zones = null;
        }

        
        public bool IsConfiguredZoneDetector(Guid ZoneObjectId)
        {
            // Matches against a freshly rebuilt ZoneItems, so a zone whose id is stored but no
            // longer resolves in configuration is not reported as configured.
            return ZoneItems.Exists(x => x.VMS_ObjectID == ZoneObjectId);
        }

        public string PrintState()
        {
            // Gives the enum name, or "Unknown" when the stored value is missing or cannot be
            // parsed.
            return Enum.GetName(typeof(VMS_CabinetState), ItemTemp_Cabinet_State);
        }

        public string PrintCameraLinked()
        {
            // An empty string stands for no linked camera; the getter is read twice, so two
            // configuration lookups run when a camera is set.
            if (Item_Cabinet_Related_CameraItem == null)
                return "";
            else
                return Item_Cabinet_Related_CameraItem.Name;
        }
        

        /// <summary>
        /// Evalutate if there is a state variation and update the cabinet
        /// </summary>
        public void SetUpdateStatus()
        {
            // VMS_UpdateStatus runs only when SetState reports a change, although
            // UpdateCabinetStatus has already written the state and icon into _item either way.
            if (SetState())
            {
                VMS_UpdateStatus();
            }
        }

        /// <summary>
        /// Evalutate if there is a state variation
        /// </summary>
        /// <returns> A state variation is detected</returns>
        private bool SetState()
        {
            bool retValue = false;
            String functionName = "[SetCabinetState]";

            //Identify state
            VMS_CabinetState _previousState = ItemTemp_Cabinet_State;
            Guid _previousIcon = _item.MapIconKey;
            // The previous state must be read before this call, because UpdateCabinetStatus
            // overwrites the stored state and icon in place.
            UpdateCabinetStatus();
            VMS_CabinetState _currentState = ItemTemp_Cabinet_State;
            Guid currentIcon = _item.MapIconKey;

            if (_previousState != _currentState)
            {
                string eventType_Message = "";
                // NotDefined and Unknown have no case, so the message stays "" and GenerateEvent
                // returns NoEvent; the change still sets retValue to true and the status update
                // still runs.
                switch (_currentState)
                {
                    case VMS_CabinetState.Normal:
                        eventType_Message = _EVENT_CABINET_STATE_NORMAL;
                        break;
                    case VMS_CabinetState.Prealarm:
                        eventType_Message = _EVENT_CABINET_STATE_PREALARM;
                        break;
                    case VMS_CabinetState.Alarm:
                        eventType_Message = _EVENT_CABINET_STATE_ALARM;
                        break;
                    case VMS_CabinetState.Tamper:
                        eventType_Message = _EVENT_CABINET_STATE_TAMPER;
                        break;
                    case VMS_CabinetState.Fault:
                        eventType_Message = _EVENT_CABINET_STATE_FAULT;
                        break;
                    case VMS_CabinetState.Disable:
                        eventType_Message = _EVENT_CABINET_STATE_DISABLED;
                        break;
                    case VMS_CabinetState.Standby:
                        eventType_Message = _EVENT_CABINET_STATE_STANDBY;
                        break;
                }
                ResultEventCreation EventCreationResult = GenerateEvent(eventType_Message);
                // The log shows the transition and the event outcome, for example "Normal->Alarm"
                // with the camera name when a camera is linked.
                String ConsoleMsg = functionName + ": CABINET[" + Item_Cabinet_Name + "] - EventType[" + eventType_Message + "] State=[" + _previousState + "->" + _currentState + "] Event=[" + EventCreationResult.PrintResult() + "]. State variation!";
                WelvaZaDefinition.Log(LogType.Debug, LogginLevel.Low, ConsoleMsg);
                retValue = true;
            }
            else
            {
                retValue = false;
            }
            return retValue;
        }
        /// <summary>
        /// Calculate the state of the cabinet and update the Map Icon
        /// </summary>
        private void UpdateCabinetStatus()
        {
            // Starts at Unknown and folds each zone in list order; for example zones [Normal,
            // Prealarm, Alarm] go Unknown, Normal, Prealarm, Alarm, and a further Prealarm zone
            // leaves Alarm. With no zones the state stays Unknown.
            VMS_CabinetState cabinetState = VMS_CabinetState.Unknown;
            foreach (var Zone in ZoneItems)
            {
                // Two escalation chains apply: Normal, Prealarm, Alarm, Tamper, Fault and Normal,
                // Disable, Standby. A zone raises the state only along its own chain or from
                // Normal, NotDefined or Unknown, so the chains never override each other:
                // [Disable, Alarm] gives Disable while [Alarm, Disable] gives Alarm.
                switch (Zone.ItemTemp_Zone_State)
                {
                    case MIPItems.VMS_ZoneState.Normal:
                        // A Normal zone only replaces NotDefined or Unknown; every other state
                        // already reached is kept.
                        switch (cabinetState)
                        {
                            case VMS_CabinetState.Normal:
                                break;
                            case VMS_CabinetState.NotDefined:
                            case VMS_CabinetState.Unknown:
                                cabinetState = VMS_CabinetState.Normal;
                                break;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Prealarm:
                        if (cabinetState == VMS_CabinetState.Prealarm || cabinetState == VMS_CabinetState.Normal || cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Prealarm;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Alarm:
                        if (cabinetState == VMS_CabinetState.Alarm || cabinetState == VMS_CabinetState.Prealarm || cabinetState == VMS_CabinetState.Normal || cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Alarm;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Tamper:
                        if (cabinetState == VMS_CabinetState.Tamper || cabinetState == VMS_CabinetState.Alarm || cabinetState == VMS_CabinetState.Prealarm || cabinetState == VMS_CabinetState.Normal || cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Tamper;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Fault:
                        if (cabinetState == VMS_CabinetState.Fault || cabinetState == VMS_CabinetState.Tamper || cabinetState == VMS_CabinetState.Alarm || cabinetState == VMS_CabinetState.Prealarm || cabinetState == VMS_CabinetState.Normal || cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Fault;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Disable:
                        if (cabinetState == VMS_CabinetState.Disable || cabinetState == VMS_CabinetState.Normal || cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Disable;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Standby:
                        if (cabinetState == VMS_CabinetState.Standby || cabinetState == VMS_CabinetState.Disable || cabinetState == VMS_CabinetState.Normal || cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Standby;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.NotDefined:
                        // NotDefined only replaces Unknown, and a later Normal zone replaces
                        // NotDefined, so [NotDefined, Normal] and [Normal, NotDefined] both end as
                        // Normal.
                        if (cabinetState == VMS_CabinetState.NotDefined || cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.NotDefined;
                        }
                        break;
                    case MIPItems.VMS_ZoneState.Unknown:
                        // An Unknown zone never changes the state already reached.
                        if (cabinetState == VMS_CabinetState.Unknown)
                        {
                            cabinetState = VMS_CabinetState.Unknown;
                        }
                        break;

                }
            }
            Guid imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_NotDefined;
            // Each state maps to its own icon, except that NotDefined and Unknown share the
            // NotDefined icon.
            switch (cabinetState)
            {
                case VMS_CabinetState.Normal:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Normal;
                    String StateCode = _EVENT_CABINET_STATE_NORMAL;
                    break;
                case VMS_CabinetState.Prealarm:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Prealarm;
                    StateCode = _EVENT_CABINET_STATE_PREALARM;
                    break;
                case VMS_CabinetState.Alarm:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Alarm;
                    StateCode = _EVENT_CABINET_STATE_ALARM;
                    break;
                case VMS_CabinetState.Tamper:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Tamper;
                    StateCode = _EVENT_CABINET_STATE_TAMPER;
                    break;
                case VMS_CabinetState.Fault:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Fault;
                    StateCode = _EVENT_CABINET_STATE_FAULT;
                    break;
                case VMS_CabinetState.Disable:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Disable;
                    StateCode = _EVENT_CABINET_STATE_DISABLED;
                    break;
                case VMS_CabinetState.Standby:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_Standby;
                    StateCode = _EVENT_CABINET_STATE_STANDBY;
                    break;
                case VMS_CabinetState.NotDefined:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_NotDefined;
                    break;
                case VMS_CabinetState.Unknown:
                    imageGuid = WelvaZaDefinition.WelvaZa_Cabinet_NotDefined;
                    break;
            }
            // Both values are written unconditionally; SetState reads them back to detect the
            // change.
            ItemTemp_Cabinet_State = cabinetState;
            _item.MapIconKey = imageGuid;
        }

        #endregion

        #region Events

        /// <summary>
        /// If a camera is attached to the cabinet, the camera is generating
        /// </summary>
        /// <param name="eventType_Message">Desctiption of the event shown on the MSClient</param>
        private ResultEventCreation GenerateEvent(string eventType_Message)
        {
            ResultEventCreation _result = null;
            // An empty message, which SetState produces for NotDefined or Unknown, sends nothing
            // and yields NoEvent.
            if (eventType_Message != "")
            {
                FQID _cameraEventSource = null;
                string _cameraName = "";
                // Each read of Item_Cabinet_Related_CameraItem parses the stored XML and queries
                // configuration again, so this block does up to three lookups.
                if (Item_Cabinet_Related_CameraItem != null)
                {
                    _cameraEventSource = Item_Cabinet_Related_CameraItem.FQID;
                    _cameraName = Item_Cabinet_Related_CameraItem.Name;
                }

                // The event source is the cabinet item itself, with a new Guid per event and the
                // local time as timestamp; the camera, when present, is attached only as a
                // reference.
                EventHeader header = new EventHeader
                {
                    ID = Guid.NewGuid(),
                    Class = "Operational",
                    Type = "CabinetState",
                    Timestamp = DateTime.Now,
                    Message = eventType_Message,
                    Name = Item_Cabinet_Name,
                    Source = new EventSource()
                    {
                        FQID = _item.FQID,
                        Name = Item_Cabinet_Name,
                    },
                    CustomTag = "",
                };

                AnalyticsEvent baseEvent = new AnalyticsEvent
                {
                    EventHeader = header
                };
                // With a camera, its FQID goes both into the reference list and into the message's
                // RelatedFQID; without one, the reference list is left unset and RelatedFQID is
                // null.
                if (_cameraEventSource != null)
                {
                    baseEvent.ReferenceList = new ReferenceList()
                    {
                        new Reference()
                        {
                            FQID = _cameraEventSource
                        }
                    };
                    _result = new ResultEventCreation(ResultEventCreation.Reult.Event_with_camera, _cameraName);
                }
                else
                {
                    _result = new ResultEventCreation(ResultEventCreation.Reult.Event_without_camera, String.Empty);
                }
                // The result object describes what was built here; it carries nothing about how
                // the server handles the sent message.
                EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.Server.NewEventCommand)
                {
                    Data = baseEvent,
                    RelatedFQID = _cameraEventSource
                });
                return _result;
            }
            _result = new ResultEventCreation(ResultEventCreation.Reult.NoEvent, String.Empty);
            return _result;
        }
        #endregion

        #region GarnoTro GPIO management
        /// <summary>
        /// Forwards the command to every zone of a freshly rebuilt ZoneItems in list order, with
        /// the same library instance for all zones.
        /// </summary>
        public bool Send_GarnoTro_AllZone_Inclusion_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            bool result = false;
            foreach (var _zone in ZoneItems)
            {
                _zone.Send_GarnoTro_Inclusion_Cmd(_velreRiaLib);
            }
            return result;
        }

        /// <summary>
        /// Same pattern as the inclusion command, forwarding the disable command to each zone.
        /// </summary>
        public bool Send_GarnoTro_AllZone_Disable_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            bool result = false;
            foreach (var _zone in ZoneItems)
            {
                _zone.Send_GarnoTro_Disable_Cmd(_velreRiaLib);
            }
            return result;
        }

        /// <summary>
        /// Same pattern again, forwarding the standby command to each zone.
        /// </summary>
        public bool Send_GarnoTro_AllZone_Standby_Cmd(VelreRia.VelreRia _velreRiaLib)
        {
            bool result = false;
            foreach (var _zone in ZoneItems)
            {
                _zone.Send_GarnoTro_Standby_Cmd(_velreRiaLib);
            }
            return result;
        }
        #endregion



        #region OverrideFromBaseClass
        /// <summary>
        /// Builds a new wrapper for every item read from MIP; when the previous list holds a
        /// wrapper with the same ObjectId, its in-memory state and map icon are copied onto the new
        /// item and its zones are rebuilt. Items without a match keep what the fresh item holds,
        /// and the result is sorted by cabinet name.
        /// </summary>
        public static List<CabinetItemClass> AllignTempFieldsInItem(List<Item> cabinetItemsReadFromMIP, List<CabinetItemClass> _cabinets)
        {
            List<CabinetItemClass> listCabinetItemClass = new List<CabinetItemClass>();
            foreach (var _cabinetItem in cabinetItemsReadFromMIP)
            {
                CabinetItemClass cabinetItemRead = new CabinetItemClass(_cabinetItem);
                if (_cabinets != null)
                {
                    //found cabinet saved
                    CabinetItemClass cabinetItemSaved = _cabinets.Find(x => x.VMS_ObjectID == _cabinetItem.FQID.ObjectId);
                    if (cabinetItemSaved != null)
                    {
                        //align values WRITING info saved in memory on the taken from VMS server
                        cabinetItemRead.ItemTemp_Cabinet_State = cabinetItemSaved.ItemTemp_Cabinet_State;
                        cabinetItemRead._item.MapIconKey = cabinetItemSaved._item.MapIconKey;
                        // Rebuilds _zones right away; ZoneItems would rebuild them again on its
                        // next read anyway.
                        cabinetItemRead.ForceAllignZones();
                    }
                }
                listCabinetItemClass.Add(cabinetItemRead);
            }
            //list is regenerated within the MIP objects, force update saoatetd list
            _cabinets = new List<CabinetItemClass>(listCabinetItemClass);
            //sort all saved

            return _cabinets.OrderBy(x => x.Item_Cabinet_Name).ToList();
        }


        /// <summary>
        /// Same alignment as AllignTempFieldsInItem, but it returns the underlying Items sorted by
        /// Name; an item whose wrapping or alignment throws is logged and left out of the result.
        /// </summary>
        public static List<Item> AllignTempFieldsInItems(List<Item> cabinetItemsReadFromMIP, List<CabinetItemClass> _cabinets)
        {
            List<Item> listCabinetItem = new List<Item>();
            foreach (var _cabinetItem in cabinetItemsReadFromMIP)
            {
                try
                {
                    CabinetItemClass cabinetItemRead = new CabinetItemClass(_cabinetItem);

                    if (_cabinets != null && _cabinetItem != null)
                    {
                        //found cabinet saved
                        CabinetItemClass cabinetItemSaved = _cabinets.Find(x => x.VMS_ObjectID == _cabinetItem.FQID.ObjectId);
                        if (cabinetItemSaved != null)
                        {
                            //align values WRITING info saved in memory on the taken from VMS server
                            cabinetItemRead.ItemTemp_Cabinet_State = cabinetItemSaved.ItemTemp_Cabinet_State;
                            cabinetItemRead._item.MapIconKey = cabinetItemSaved._item.MapIconKey;
                            cabinetItemRead.ForceAllignZones();
                        }
                    }
                    listCabinetItem.Add(cabinetItemRead._item);
                }
                catch (Exception e)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,"AllignTempFieldsInItems. Exception: " + e.Message);
                }

            }
            //sort all saved
            return listCabinetItem.OrderBy(x => x.Name).ToList();
        }
        #endregion
    }
}
