using System;
using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
    /// <summary>
    /// This is the base for plugin items. Most members dereference _item without a null check, so
    /// _item must be set before they are used.
    /// </summary>
    public class ItemClass
    {
        /// <summary>
        /// original item read from MIP VMS
        /// </summary>
        public VideoOS.Platform.Item _item { get; set; }

        #region Properties EXPOSED by MIP item
        internal Guid VMS_ObjectID
        {
            get
            {
                return _item.FQID.ObjectId;
            }
        }

        #endregion

        public string VMS_PrintProperties()
        {
            string properties = "";
            foreach (var item in this._item.Properties)
            {
                // GisPoint and __Encrypt are left out of the printed list.
                if (item.Key != "GisPoint" && item.Key != "__Encrypt")
                {
                    properties = properties + " (" + item.Key + ":" + item.Value + ")";
                }
            }
            return properties;
        }

        public string VMS_ReadValue(string key)
        {

            if (!VMS_ExistProperty(key))
            {
                // Returns null for a missing key, so VMS_IsNullOrEmpty treats "missing" and
                // "empty" alike.
                return null;
            }
            return _item.Properties[key];
        }

        public void VMS_SetValue(string key, string value)
        {
            if (_item != null)
            {
                _item.Properties[key] = value;
            }
        }
        public bool VMS_ExistProperty(string key)
        {
            if (_item.Properties.ContainsKey(key))
            {
                return true;
            }
            return false;
        }
        public bool VMS_IsNullOrEmpty(string key)
        {
            string value = VMS_ReadValue(key);
            return String.IsNullOrEmpty(value);
        }
        /// <summary>
        /// Returns true only when the key was newly added. An existing value is left unchanged.
        /// </summary>
        public bool VMS_AddProperty(string key, string value)
        {
            if (!VMS_ExistProperty(key))
            {
                _item.Properties.Add(key, value);
                return true;
            }
            return false;
        }
        public bool VMS_DeleteProperty(string key)
        {
            if (VMS_ExistProperty(key))
            {
                _item.Properties.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Notify the event server that the status of this item has changed
        /// </summary>
        public void VMS_UpdateStatus()
        {
            VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(_item);
        }

        /// <summary>
        /// A failure to save is logged as an error: the item was not persisted.
        /// </summary>
        public void VMS_SaveItem()
        {
            try
            {
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, _item);
            }
            catch (Exception ex)
            {
                //This method should be called in the MainThread
                //When the method is invoked from a thread BACKGROUND
                //It raises a System.InvalidOperationException exception
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "[VMS_SaveItem] Item[" + _item?.Name + "] not saved. Exception " + ex);
            }
        }

        public void VMS_Register()
        {
            try
            {
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, _item);
            }
            catch (Exception ex)
            {
                //This method should be called in the MainThread
                //When the method is invoked from a thread BACKGROUND
                //It raises a System.InvalidOperationException exception
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "[VMS_Register] Item[" + _item?.Name + "] not registered. Exception " + ex);
            }
        }
        public void VMS_Unregister()
        {
            if (_item != null)
            {
                try
                {
                    VideoOS.Platform.Configuration.Instance.DeleteItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, _item);
                }
                catch (Exception ex)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "[VMS_Unregister] Item[" + _item.Name + "] not deleted. Exception " + ex);
                }
            }
        }
    }
}
