/*
 * Wraps a VideoOS.Platform Item and keeps three settings (name, password, port) plus a temporary
 * connection state as strings in the item's Properties dictionary. Getters return static defaults
 * when a key is absent, and setters and parse failures log errors instead of throwing. Create
 * builds a fresh item with a fixed FQID and the defaults. CheckRegisteredItem adds any missing
 * keys to a loaded item and saves it only if one was added. AllignTempFieldsInItem moves the state
 * from an older wrapper onto a newly read item. GarnoTro_StatusChanged updates that state and
 * notifies the event server only when the state actually changes.
 */
using VelreRia;
using WelvaZa.Background;
using WelvaZa.Client;
using WelvaZa.DataModel.Communication;
using log4net.Filter;
using System;
using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
    public class GarnoTroItemClass : ItemClass
    {
        public static string _KEY_REG_GARNOTRO_NAME = "GARNOTRO_NAME";
        public static string _KEY_REG_GARNOTRO_PASSWORD = "GARNOTRO_PASSWORD";
        public static string _KEY_REG_GARNOTRO_PORT = "GARNOTRO_PORT";
        /// <summary>
        /// Stored in the same Properties dictionary as the settings, but CheckRegisteredItem never
        /// adds it. The key exists only after the state setter has run.
        /// </summary>
        public static string _KEY_TEMP_GARNOTRO_STATE = "GARNOTRO_STATE";

        public static string _DEFAULT_GarnoTro_Name = "GarnoTroName";
        public static string _DEFAULT_GarnoTro_Password = "GarnoTroPw";
        public static ushort _DEFAULT_GarnoTro_Port = 9000;

        #region GarnoTro Properties
        internal Guid Item_ObjectID
        {
            get
            {
                return _item.FQID.ObjectId;
            }
        }

        internal string Item_Name
        {
            get
            {
                return _item.Name;
            }
            set
            {
                _item.Name = value;
            }
        }

        /// <summary>
        /// Setting
        /// </summary>
        internal string Item_GarnoTroName
        {
            get
            {
                // The default applies only when the key is absent. A stored empty string is
                // returned as is.
                if (_item.Properties.ContainsKey(_KEY_REG_GARNOTRO_NAME))
                {
                    return _item.Properties[_KEY_REG_GARNOTRO_NAME];
                }
                return _DEFAULT_GarnoTro_Name;
            }
            set
            {
                try
                {
                    // The indexer adds the key or overwrites it. If _item is null, as after the
                    // parameterless constructor without Create, the resulting exception is only
                    // logged and the value is dropped.
                    _item.Properties[_KEY_REG_GARNOTRO_NAME] = value;
                }
                catch (Exception ex)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, ex.Message);
                }
            }
        }
        /// <summary>
        /// Setting
        /// </summary>
        internal string Item_GarnoTroPassword
        {
            get
            {
                if (_item.Properties.ContainsKey(_KEY_REG_GARNOTRO_PASSWORD))
                {
                    return _item.Properties[_KEY_REG_GARNOTRO_PASSWORD];
                }
                return _DEFAULT_GarnoTro_Password;
            }
            set
            {
                try
                {
                    _item.Properties[_KEY_REG_GARNOTRO_PASSWORD] = value;
                }
                catch (Exception ex)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, ex.Message);
                }
            }
        }
        /// <summary>
        /// Setting
        /// </summary>
        internal ushort Item_GarnoTroPort
        {
            get
            {
                if (_item.Properties.ContainsKey(_KEY_REG_GARNOTRO_PORT))
                {
                    try
                    {
                        // Text such as "70000" (OverflowException) or "abc" (FormatException) is
                        // logged, and execution falls through to the default 9000.
                        return Convert.ToUInt16(_item.Properties[_KEY_REG_GARNOTRO_PORT]);
                    }
                    catch (Exception ex)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(ex.Message));
                    }
                }
                return _DEFAULT_GarnoTro_Port;
            }
            set
            {
                try
                {
                    // Stored as decimal text, for example 9000 as "9000", which the getter's
                    // Convert.ToUInt16 reads back.
                    _item.Properties[_KEY_REG_GARNOTRO_PORT] = value.ToString();
                }
                catch (Exception ex)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(ex.Message));
                }
            }
        }

        /// <summary>
        /// Temp value
        /// </summary>
        internal eGarnoTroStatus ItemTemp_GarnoTroState
        {
            get
            {
                // Disconnected is returned when the key is missing, empty, or does not parse as an
                // eGarnoTroStatus name.
                eGarnoTroStatus resultStatus = eGarnoTroStatus.Disconnected;
                if (_item.Properties.ContainsKey(_KEY_TEMP_GARNOTRO_STATE))
                {
                    try
                    {
                        string status = _item.Properties[_KEY_TEMP_GARNOTRO_STATE];
                        if (!string.IsNullOrEmpty(status))
                        {
                            // Enum.Parse is case-sensitive on names and also accepts numeric
                            // strings.
                            resultStatus = (eGarnoTroStatus)Enum.Parse(typeof(eGarnoTroStatus), status);
                        }
                    }
                    catch (Exception ex)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(ex.Message));
                    }
                }
                return resultStatus;
            }
            set
            {
                try
                {
                    // Stored as the enum name so that the getter's Enum.Parse round-trips it.
                    _item.Properties[_KEY_TEMP_GARNOTRO_STATE] = value.ToString();
                }
                catch (Exception ex)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(ex.Message));
                }
            }
        }
        #endregion

        #region Constructor
        public GarnoTroItemClass()
        {

        }
        public GarnoTroItemClass(VideoOS.Platform.Item item)
        {
            _item = item;
        }
        /// <summary>
        /// The settings come from the newly read item, and only the state is copied from the
        /// previous wrapper. The copy goes through the setter, so it writes into the new item's
        /// Properties. With a null _garnoTro, the state is whatever the new item holds, which is
        /// Disconnected if the key is absent.
        /// </summary>
        public static GarnoTroItemClass AllignTempFieldsInItem(VideoOS.Platform.Item garnoTroItemReadFromMIP, GarnoTroItemClass _garnoTro)
        {
            GarnoTroItemClass tmpGarnoTroItemReadFromMIP = new GarnoTroItemClass(garnoTroItemReadFromMIP);
            if (_garnoTro != null)
            {
                tmpGarnoTroItemReadFromMIP.ItemTemp_GarnoTroState = _garnoTro.ItemTemp_GarnoTroState;
            }
            return tmpGarnoTroItemReadFromMIP;
        }
        /// <summary>
        /// Check the defined parameters
        /// Each time this item is loaded from the VMS, it checks if the properties defined have values or not
        ///     in case of non-existing or null, set a default value, publish the change to the VMS 
        /// </summary>
        public void CheckRegisteredItem()
        {
            bool itemChanged = false;
            // The call is placed before "|| itemChanged" so it always runs. With the operands
            // reversed, short-circuiting would skip the later additions once one had returned
            // true.
            itemChanged = VMS_AddProperty(_KEY_REG_GARNOTRO_NAME, _DEFAULT_GarnoTro_Name) || itemChanged;
            itemChanged = VMS_AddProperty(_KEY_REG_GARNOTRO_PASSWORD, _DEFAULT_GarnoTro_Password) || itemChanged;
            itemChanged = VMS_AddProperty(_KEY_REG_GARNOTRO_PORT, _DEFAULT_GarnoTro_Port.ToString()) || itemChanged;

            // Saves only when at least one key was added. Existing values, including empty ones,
            // are left untouched. A failed save is logged by VMS_SaveItem and not thrown.
            if (itemChanged)
            {
                VMS_SaveItem();
            }
        }

        public void Create()
        {
            // The server id, plugin id, object id and kind all come from fixed WelvaZaDefinition
            // values, so every call to Create produces an item with the same identity.
            FQID fqid = new FQID(
                new ServerId("GarnoTroItem", "localhost", 80, WelvaZaDefinition.WelvaZa_GarnoTroServerId),
                    WelvaZaDefinition.WelvaZa_PluginId,
                    WelvaZaDefinition.WelvaZa_GarnoTroObjectId,
                    FolderType.No,
                    WelvaZaDefinition.WelvaZa_GarnoTroKind
            );

            // The item must exist before the setters below run; otherwise they would hit a null
            // _item and only log.
            _item = new VideoOS.Platform.Item(fqid, "GarnoTro");

            //Default
            Item_GarnoTroName = _DEFAULT_GarnoTro_Name;
            Item_GarnoTroPassword = _DEFAULT_GarnoTro_Password;
            Item_GarnoTroPort = _DEFAULT_GarnoTro_Port;
        }
        #endregion

        /// <summary>
        /// MIP Thread
        /// This event is performed when GarnoTroConnection status Changed 
        /// </summary>
        /// <param name="garnoTroStatus"></param>
        public void GarnoTro_StatusChanged(eGarnoTroStatus garnoTroStatus)
        {
            string methodName = "[GarnoTroLib change status]";
            try
            {
                if (ItemTemp_GarnoTroState != garnoTroStatus)
                {
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, methodName + ": Username[" + Item_GarnoTroName + "] status:[" + ItemTemp_GarnoTroState + "]->[" + garnoTroStatus + "]");
                    ItemTemp_GarnoTroState = garnoTroStatus;
                    // Called after the new state is written into Properties, so the item passed to
                    // the event server already carries it.
                    VMS_UpdateStatus();
                }
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, methodName + ": ServerName[" + Item_GarnoTroName + "] status:[" + garnoTroStatus + "] failed. Exception " + ex.Message);
            }
        }

        public void GarnoTro_TrasmitStatusToManagementClient(Admin_Settings_Request_GetGarnoTroStatus request)
        {
            try
            {
                WelvaZaBackground.SendToAdminSettings_Response_GetGarnoTroStatus(request, this);
            }
            catch (Exception ex)
            {
                // Only a fixed message is logged, not the exception text, and the failure is not
                // passed back to the caller.
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "Response for Admin_Settings_Request_GetGarnoTroStatus() to ManagementClient Failed");
            }
        }

        public string ToString_ConfigParameters()
        {
            try
            {
                // The port goes through Item_GarnoTroPort, so a stored port that cannot be parsed
                // is shown as the default 9000.
                return "Port[" + Item_GarnoTroPort + "] Username[" + Item_GarnoTroName + "] Password[" + Item_GarnoTroPassword + "]";
            }
            catch (Exception ex)
            {
                return "Error, parameters not found";
            }
        }
    }
}
