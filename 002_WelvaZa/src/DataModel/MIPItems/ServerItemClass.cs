/*
 * Wraps one server entry of the VideoOS.Platform configuration and keeps its settings as strings
 * in the item's Properties dictionary. Typed properties convert those strings and fall back to
 * fixed defaults when a key is missing or will not parse. Runtime state, such as the connection
 * status, view and request flags, lives in the same dictionary under separate keys. Child zone,
 * sector and cabinet wrappers load lazily from the server's configuration children. State
 * transitions update the map icon, raise VMS events and push status to the management client.
 * Static helpers rebuild the server list after a configuration change and carry runtime values
 * over by object id.
 */
using VelreRia;
using WelvaZa.Admin;
using WelvaZa.Background;
using WelvaZa.DataModel.Communication;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

using System;
using System.Collections.Generic;
using System.Linq;


namespace WelvaZa.DataModel.MIPItems
{
	/// <summary>
	/// Holds no fields of its own beyond the lazy child lists and a few in-memory flags; every
	/// other value is read from and written to the inherited _item on each access.
	/// </summary>
	public class ServerItemClass : ItemClass
	{

		#region KEYs
		//Configurati
		static private string _KEY_REG_DEAMAPSERVER_ID = "DEAMAPSERVER_ID";
		/// <summary>
		/// Registered keys hold the connection settings that the configuration stores for each
		/// server.
		/// </summary>
		static private string _KEY_REG_DEAMAPSERVER_ADDRESS = "DEAMAPSERVER_ADDRESS";
		static private string _KEY_REG_DEAMAPSERVER_USERNAME = "DEAMAPSERVER_USERNAME";
		static private string _KEY_REG_DEAMAPSERVER_PASSWORD = "DEAMAPSERVER_PASSWORD";
		static private string _KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION = "DEAMAPSERVER_IS_TCP_CONNECTION";
		static private string _KEY_REG_DEAMAPSERVER_PORT = "DEAMAPSERVER_PORT";
		static private string _KEY_REG_DEAMAPSERVER_RELATED_FQID = "RelatedFQID";
		static private string _KEY_REG_DISABLED = "DISABLED";

		//Temporanei
		static private string _KEY_TEMP_LAST_SYNC = "LAST_SYNC";
		/// <summary>
		/// Temporary keys hold runtime state in the same Properties dictionary as the registered
		/// keys, so copying or resetting them means writing through the matching ItemTemp_
		/// property.
		/// </summary>
		static private string _KEY_TEMP_IS_REQUEST_CLEAN = "IS_REQUEST_CLEAN";
		static private string _KEY_TEMP_IS_REQUEST_REFRESH_OBBEVO = "IS_REQUEST_REFRESH_OBBEVO";
		static private string _KEY_TEMP_IS_REQUEST_READ_OBJECTS_OBBEVO = "IS_REQUEST_READ_OBJECTS_OBBEVO";
		static private string _KEY_TEMP_DEAMAPSERVER_ADDED = "DEAMAPSERVER_ADDED";
		static private string _KEY_TEMP_DEAMAPSERVER_STATE = "DEAMAPSERVER_STATE";
		static private string _KEY_TEMP_DEAMAPSERVER_STATE_DETAIL = "DEAMAPSERVER_STATE_DETAIL";
		static private string _KEY_TEMP_DEAMAPSERVER_VIEW = "DEAMAPSERVER_VIEW";
		#endregion KEYs

		#region Property
		/// <summary>
		/// Kept only in memory, not in Properties; AllignTempFieldsInItem and
		/// AllignTempFieldsInItems copy it to the rebuilt wrapper so it survives a configuration
		/// reload.
		/// </summary>
		public DateTime LastSigReceived { get; set; } //Aggiunta da me
		#endregion

		#region Registered
		/// <summary>
		/// Defaults to true when the key is missing, so a server whose configuration lacks the flag
		/// counts as disabled and AddZone and AddSector do nothing for it.
		/// </summary>
		internal bool Item_Server_IsDisable
		{
			get
			{
				bool retValue = true;
				if (_item.Properties.ContainsKey(_KEY_REG_DISABLED))
				{
					try
					{
						// Convert.ToBoolean accepts "True"/"False" in any case; other text throws
						// and drops into the fallback below.
						retValue = Convert.ToBoolean(_item.Properties[_KEY_REG_DISABLED]);
					}
					catch (Exception e)
					{
						try
						{
							// Fallback for text that Convert.ToBoolean rejects: only "true" after
							// lowercasing gives true, so any unparseable value ends up as false
							// rather than the true default.
							if (_item.Properties[_KEY_REG_DISABLED].ToLower() == "true")
								return true;
							else
								return false;
						}
						catch
						{
							// Reached only if reading the property itself fails, in which case the
							// true default is returned.
							WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
						}
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DISABLED] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		internal string Item_Server_Name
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
		/// Reading this property can assign an ID: when the key is absent, the getter writes the
		/// next free number into this item's Properties before returning it.
		/// </summary>
		internal string Item_Server_IdStr
		{
			get
			{
				if (!_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_ID))
				{
					// Scans every server item of this plugin and keeps the highest ID that parses
					// as a ushort; IDs that fail to parse are logged and ignored.
					ushort tMaxDeviceId = 0;

					// Prelevo l'item di tutti gli Server VMS
					foreach (VideoOS.Platform.Item i in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, null, WelvaZaDefinition.WelvaZa_ServerKind))
					{
						//Cerco quello con il numero di id maggiore
						if (i.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_ID))
						{
							try
							{
								ushort tId = Convert.ToUInt16(i.Properties[_KEY_REG_DEAMAPSERVER_ID]);
								if (tId > tMaxDeviceId)
									tMaxDeviceId = tId;
							}
							catch (Exception e)
							{
								WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
							}
						}
					}

					// Next ID is the maximum plus one, for example existing IDs 1 and 3 give 4,
					// and no parseable IDs give 1; the value is stored in memory only, and nothing
					// here saves the configuration.
					tMaxDeviceId++;
					_item.Properties[_KEY_REG_DEAMAPSERVER_ID] = tMaxDeviceId.ToString();
				}
				return _item.Properties[_KEY_REG_DEAMAPSERVER_ID];
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DEAMAPSERVER_ID] = value;
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Numeric view of Item_Server_IdStr, so reading it can also assign a new ID; text that is
		/// not a valid ushort is logged and read as 0.
		/// </summary>
		internal ushort Item_Server_Id
		{
			get
			{
				ushort retValue = 0;
				try
				{
					retValue = Convert.ToUInt16(Item_Server_IdStr);
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
				return retValue;
			}
			set
			{
				try
				{
					Item_Server_IdStr = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Missing key reads as an empty string rather than null; Item_Server_Username and
		/// Item_Server_Password follow the same rule.
		/// </summary>
		internal string Item_Server_Address
		{
			get
			{
				if (_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_ADDRESS))
					return _item.Properties[_KEY_REG_DEAMAPSERVER_ADDRESS];
				return "";
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DEAMAPSERVER_ADDRESS] = value;
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Missing or unparseable port reads as 0; the setter stores the decimal string form.
		/// </summary>
		internal ushort Item_Server_Port
		{
			get
			{
				ushort retValue = 0;
				if (_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_PORT))
				{
					try
					{
						retValue = Convert.ToUInt16(_item.Properties[_KEY_REG_DEAMAPSERVER_PORT]);
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DEAMAPSERVER_PORT] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Stores the related item as the OuterXml of its FQID; reading parses that XML back into
		/// an FQID and resolves the current Item through Configuration.Instance.GetItem on every
		/// access.
		/// </summary>
		internal Item Item_Server_RelatedFQID
		{
			get
			{
				// VMS_IsNullOrEmpty decides from the key name alone whether a stored FQID is
				// present before the XML is parsed.
				if (!VMS_IsNullOrEmpty(_KEY_REG_DEAMAPSERVER_RELATED_FQID))
				{
					FQID relatedFqid = new FQID(_item.Properties[_KEY_REG_DEAMAPSERVER_RELATED_FQID]);
					return Configuration.Instance.GetItem(relatedFqid);
				}
				return null;
			}
			set
			{
				try
				{
					// Null clears the link by storing an empty string instead of removing the key.
					if (value != null)
						_item.Properties[_KEY_REG_DEAMAPSERVER_RELATED_FQID] = value.FQID.ToXmlNode().OuterXml;
					else
						_item.Properties[_KEY_REG_DEAMAPSERVER_RELATED_FQID] = "";
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		internal string Item_Server_Username
		{
			get
			{
				if (_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_USERNAME))
					return _item.Properties[_KEY_REG_DEAMAPSERVER_USERNAME];
				return "";
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DEAMAPSERVER_USERNAME] = value;
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		internal string Item_Server_Password
		{
			get
			{
				if (_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_PASSWORD))
					return _item.Properties[_KEY_REG_DEAMAPSERVER_PASSWORD];
				return "";
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DEAMAPSERVER_PASSWORD] = value;
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Missing key means TCP; the constructor also writes this default into the item when the
		/// key is absent.
		/// </summary>
		internal bool Item_Server_IsTcpConnection
		{
			get
			{
				bool retValue = true;
				if (_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION))
				{
					try
					{
						retValue = Convert.ToBoolean(_item.Properties[_KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION]);
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Inverse of Item_Server_IsTcpConnection and stored under the same key, so setting either
		/// one changes both.
		/// </summary>
		internal bool Server_IsUDPConnection
		{
			get
			{
				return !Item_Server_IsTcpConnection;
			}
			set
			{
				try
				{
					Item_Server_IsTcpConnection = !value;
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}
		#endregion

		#region Temporary
		/// <summary>
		/// Empty string when no sync has been recorded; InitVariables resets it to empty.
		/// </summary>
		internal string ItemTemp_Server_LastSync
		{
			get
			{
				if (_item.Properties.ContainsKey(_KEY_TEMP_LAST_SYNC))
					return _item.Properties[_KEY_TEMP_LAST_SYNC];
				return "";
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_LAST_SYNC] = value;
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Defaults to true when the key is missing, unlike ItemTemp_Server_IsAdded; InitVariables
		/// sets all three request flags to false explicitly.
		/// </summary>
		internal bool ItemTemp_Server_IsRequestClean
		{
			get
			{
				bool retValue = true;
				if (_item.Properties.ContainsKey(_KEY_TEMP_IS_REQUEST_CLEAN))
				{
					try
					{
						retValue = Convert.ToBoolean(_item.Properties[_KEY_TEMP_IS_REQUEST_CLEAN]);
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_IS_REQUEST_CLEAN] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Written together with ItemTemp_Server_IsRequestReadObjectsOBBEVO by
		/// UpdateRequestToAlign.
		/// </summary>
		internal bool ItemTemp_Server_IsRequestRefreshOBBEVO
		{
			get
			{
				bool retValue = true;
				if (_item.Properties.ContainsKey(_KEY_TEMP_IS_REQUEST_REFRESH_OBBEVO))
				{
					try
					{
						retValue = Convert.ToBoolean(_item.Properties[_KEY_TEMP_IS_REQUEST_REFRESH_OBBEVO]);
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_IS_REQUEST_REFRESH_OBBEVO] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		internal bool ItemTemp_Server_IsRequestReadObjectsOBBEVO
		{
			get
			{
				bool retValue = true;
				if (_item.Properties.ContainsKey(_KEY_TEMP_IS_REQUEST_READ_OBJECTS_OBBEVO))
				{
					try
					{
						retValue = Convert.ToBoolean(_item.Properties[_KEY_TEMP_IS_REQUEST_READ_OBJECTS_OBBEVO]);
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_IS_REQUEST_READ_OBJECTS_OBBEVO] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Defaults to false; AllignMemory relies on this flag to decide whether a server removed
		/// from the configuration is only logged or is forced to disabled.
		/// </summary>
		internal bool ItemTemp_Server_IsAdded
		{
			get
			{
				bool retValue = false;
				if (_item.Properties.ContainsKey(_KEY_TEMP_DEAMAPSERVER_ADDED))
				{
					try
					{
						retValue = Convert.ToBoolean(_item.Properties[_KEY_TEMP_DEAMAPSERVER_ADDED]);
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_DEAMAPSERVER_ADDED] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Stored as the enum name; missing, empty or unparseable text reads as Disconnected, and
		/// the transition methods below compare against this value to detect a change.
		/// </summary>
		internal eServerStatus ItemTemp_Server_State
		{
			get
			{
				eServerStatus retValue = eServerStatus.Disconnected;
				if (_item.Properties.ContainsKey(_KEY_TEMP_DEAMAPSERVER_STATE))
				{
					try
					{
						string retStr = _item.Properties[_KEY_TEMP_DEAMAPSERVER_STATE];
						if (!string.IsNullOrEmpty(retStr))
						{
							retValue = (eServerStatus)Enum.Parse(typeof(eServerStatus), retStr);
						}
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_DEAMAPSERVER_STATE] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Same storage and fallback as ItemTemp_Server_State, defaulting to the Disconnected
		/// detail.
		/// </summary>
		internal eServerStatusDetail ItemTemp_Server_StateDetail
		{
			get
			{
				eServerStatusDetail retValue = eServerStatusDetail.Disconnected;
				if (_item.Properties.ContainsKey(_KEY_TEMP_DEAMAPSERVER_STATE_DETAIL))
				{
					try
					{
						string retStr = _item.Properties[_KEY_TEMP_DEAMAPSERVER_STATE_DETAIL];
						if (!string.IsNullOrEmpty(retStr))
						{
							retValue = (eServerStatusDetail)Enum.Parse(typeof(eServerStatusDetail), retStr);
						}
					}
					catch (Exception e)
					{
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_DEAMAPSERVER_STATE_DETAIL] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}

		/// <summary>
		/// Missing or empty text reads as diagnostic; non-empty text goes straight to Enum.Parse
		/// without a catch here.
		/// </summary>
		internal VMS_ServerView ItemTemp_Server_View
		{
			get
			{
				VMS_ServerView retValue = VMS_ServerView.diagnostic;
				if (_item.Properties.ContainsKey(_KEY_TEMP_DEAMAPSERVER_VIEW))
				{
					string retStr = _item.Properties[_KEY_TEMP_DEAMAPSERVER_VIEW];
					if (!string.IsNullOrEmpty(retStr))
					{
						retValue = (VMS_ServerView)Enum.Parse(typeof(VMS_ServerView), retStr);
					}
				}
				return retValue;
			}
			set
			{
				try
				{
					_item.Properties[_KEY_TEMP_DEAMAPSERVER_VIEW] = value.ToString();
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format(e.Message));
				}
			}
		}
		#endregion

		#region zones

		/// <summary>
		/// Null until first read; ZoneItems loads it through ForceAllignZones, and later reads
		/// return the cached list until ForceAllignZones runs again.
		/// </summary>
		private List<ZoneItemClass> _zones { get; set; }
		public List<ZoneItemClass> ZoneItems
		{
			get
			{
				if (_zones != null)
					return _zones;
				ForceAllignZones();
				return _zones;
			}
		}
		/// <summary>
		/// Reads the zone-kind configuration children of this server item and replaces _zones with
		/// the result of ZoneItemClass.AllignTempFieldsInItem, passing the current list, or null on
		/// first load.
		/// </summary>
		public void ForceAllignZones()
		{
			List<Item> zoneItemsReadFromMIP = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, _item, WelvaZaDefinition.WelvaZa_ZonaDetectorKind);
			_zones = ZoneItemClass.AllignTempFieldsInItem(zoneItemsReadFromMIP, _zones);
		}

		/// <summary>
		/// Aggiunge una nuova zona sia in Memoria che nella configurazione
		/// </summary>
		/// <param name="zoneId"></param>
		/// <param name="_garnoTroZoneStatus"></param>
		public void AddZone(ushort zoneId, TGarnoTroZoneStatus _garnoTroZoneStatus)
		{
			try
			{
				// Disabled servers, including those whose disabled key is missing, silently skip
				// the add.
				if (!Item_Server_IsDisable)
				{
					ZoneItemClass zoneClass = new ZoneItemClass();
					// Create runs before UpdateZoneWithObbevoValue so the zone exists before its
					// values are written.
					zoneClass.Create(this, zoneId, _garnoTroZoneStatus);
					zoneClass.UpdateZoneWithObbevoValue(this, _garnoTroZoneStatus);
				}
			}
			catch (Exception e)
			{
				// Any failure in creation or update is logged with the server name and zone ID and
				// is not rethrown.
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("SERVER[{0}]: add new ZONE <ZoneId[{1}])> Failed. ", Item_Server_Name, zoneId) + e);
			}
		}
		#endregion zones


		#region sectors

		/// <summary>
		/// Lazy like _zones: the first read of SectorItems fills it through ForceAllignSectors.
		/// </summary>
		private List<SectorItemClass> _sectors { get; set; }
		public List<SectorItemClass> SectorItems
		{
			get
			{
				if (_sectors != null)
					return _sectors;
				ForceAllignSectors();
				return _sectors;
			}
		}
		/// <summary>
		/// Same pattern as ForceAllignZones, for sector-kind children.
		/// </summary>
		public void ForceAllignSectors()
		{
			List<Item> sectorItemsReadFromMIP = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, _item, WelvaZaDefinition.WelvaZa_SectorKind);
			_sectors = SectorItemClass.AllignTempFieldsInItem(sectorItemsReadFromMIP, _sectors);
		}

		/// <summary>
		/// Aggiunge un nuovo Sector sia in Memoria che nella configurazione
		/// </summary>
		public void AddSector(ushort sectorIndex, string sectorName, TGarnoTroAreaSectInfo _garnoTroAreaSectInfo)
		{
			try
			{
				// Disabled servers skip the add, as in AddZone.
				if (!Item_Server_IsDisable)
				{
					SectorItemClass sectorClass = new SectorItemClass();
					sectorClass.Create(this, sectorIndex, _garnoTroAreaSectInfo);
					sectorClass.UpdateSectorWithObbevoValue(_garnoTroAreaSectInfo);
				}
			}
			catch (Exception e)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("SERVER[{0}]: add new SECTOR <Index[{1}]) Name[{2}]> Failed. ", Item_Server_Name, sectorIndex, sectorName) + e);
			}
		}
		#endregion sectors

		#region cabinets

		/// <summary>
		/// Lazy like _zones: the first read of CabinetItems fills it through ForceAllignCabinets.
		/// </summary>
		private List<CabinetItemClass> _cabinets { get; set; }
		public List<CabinetItemClass> CabinetItems
		{
			get
			{
				if (_cabinets != null)
					return _cabinets;
				ForceAllignCabinets();
				return _cabinets;
			}
		}
		/// <summary>
		/// Same pattern as ForceAllignZones, for cabinet-kind children.
		/// </summary>
		public void ForceAllignCabinets()
		{
			List<Item> cabinetItemsReadFromMIP = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, _item, WelvaZaDefinition.WelvaZa_CabinetKind);
			_cabinets = CabinetItemClass.AllignTempFieldsInItem(cabinetItemsReadFromMIP, _cabinets);
		}
		#endregion cabinets


		#region New

		/// <summary>
		/// In-memory status flags, not stored in Properties; InitVariables resets both to false.
		/// </summary>
		public bool IsStatus_MissingConfigurationParameters { get; set; } = false;
		public bool IsStatus_AddServerFailed { get; set; } = false; //E' stato tentato ma il server ha ricusato la richiesta di fare l'add. (Probabilmente GARNOTRO con quell'indirizzo ip non esiste.)

		#endregion New


		#region Constructor
		/// <summary>
		/// Leaves the inherited _item unassigned, so the item-backed properties are usable only
		/// after _item is set elsewhere.
		/// </summary>
		public ServerItemClass()
		{
		}
		/// <summary>
		/// Wraps the given configuration item; constructing a wrapper can therefore write to and
		/// save the configuration when the TCP key is missing.
		/// </summary>
		public ServerItemClass(Item _item)
		{
			this._item = _item;

			bool defaultIsTcpConnection = true;
			bool isToSaveItem = false;


			#region ADD MISSING VALUES

			if (!_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION))
			{
				// Only the TCP flag is filled in here; other missing registered keys are handled
				// by CheckRegisteredItem.
				_item.Properties.Add(_KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION, defaultIsTcpConnection.ToString());
				isToSaveItem = true;
				WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("Server[{0}] _WelvaZa_CONFIG_DEAMAPSERVER_IS_TCP_CONNECTION is missing, added with value [{1}]", Item_Server_Name, defaultIsTcpConnection));
			}

			if (isToSaveItem)
			{
				// Saves immediately, which can cause a configuration-changed notification;
				// AllignMemory and the AllignTempFields helpers construct wrappers and can trigger
				// this save as well.
				VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, _item);
				WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("Server[{0}] added a missing property. SaveItemConfiguration completed. Waiting event to change configuration ...  ", Item_Server_Name));
				WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format(""));
			}
			#endregion ADD MISSING VALUES

		}
		#endregion

		/// <summary>
		/// Resets the in-memory flags and the runtime Properties keys to the disconnected, idle,
		/// diagnostic starting state; registered connection settings are left untouched.
		/// </summary>
		public void InitVariables()
		{
			IsStatus_MissingConfigurationParameters = false;
			IsStatus_AddServerFailed = false;
			ItemTemp_Server_IsAdded = false;
			ItemTemp_Server_IsRequestClean = false;
			ItemTemp_Server_IsRequestReadObjectsOBBEVO = false;
			ItemTemp_Server_IsRequestRefreshOBBEVO = false;
			ItemTemp_Server_LastSync = string.Empty;
			ItemTemp_Server_State = eServerStatus.Disconnected;
			ItemTemp_Server_StateDetail = eServerStatusDetail.Disconnected;
			ItemTemp_Server_View = VMS_ServerView.diagnostic;
		}
		/// <summary>
		/// Adds each missing registered key with a default and saves the item once if anything was
		/// added.
		/// </summary>
		public void CheckRegisteredItem()
		{
			bool doSave = false;
			// The call comes before "|| doSave" so every VMS_AddProperty still runs after an
			// earlier one returned true; reversing the operands would short-circuit the later
			// adds.
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_ID, "1") || doSave;
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_ADDRESS, "127.0.0.1") || doSave;
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_USERNAME, "GarnoTroSrv") || doSave;
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_PASSWORD, "12345678") || doSave;
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_IS_TCP_CONNECTION, "true") || doSave;
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_PORT, "8889") || doSave;
			doSave = VMS_AddProperty(_KEY_REG_DEAMAPSERVER_RELATED_FQID, "") || doSave;
			// New servers start disabled by default, which matches the true fallback of
			// Item_Server_IsDisable.
			doSave = VMS_AddProperty(_KEY_REG_DISABLED, "true") || doSave;

			if (doSave)
				VMS_SaveItem();
		}
		public void Initialization()
		{
			// Marks the server disconnected with the Initialization detail and passes false so no
			// OFF event is raised at startup.
			Server_Disconnected(false, eServerStatusDetail.Initialization);
		}
		/// <summary>
		/// Reading ZoneItems, SectorItems and CabinetItems here loads each list first if it has not
		/// been loaded yet; each child is logged and then unregistered.
		/// </summary>
		public void UnregisterAllItems()
		{
			string str = "[UnregisterAllItems]";
			foreach (ZoneItemClass zone in ZoneItems)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, str + ": SERVER[" + Item_Server_Name + "] ZONE: [" + zone.Item_Zone_Name + "] Unregistered ");
				zone.VMS_Unregister();
			}
			foreach (SectorItemClass sector in SectorItems)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, str + ": SERVER[" + Item_Server_Name + "] SECTOR: [" + sector.Item_Sector_Name + "] Unregistered ");
				sector.VMS_Unregister();
			}
			foreach (CabinetItemClass cabinet in CabinetItems)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, str + ": SERVER[" + Item_Server_Name + "] CABINET: [" + cabinet.Item_Cabinet_Name + "] Unregistered ");
				cabinet.VMS_Unregister();
			}
		}

		/// <summary>
		/// Forwards an incoming status request and this server to the background sender; failures
		/// are logged at Medium level and not rethrown.
		/// </summary>
		public void Server_TrasmitStatusToManagementClient(Admin_Server_Request_GetServerStatus request)
		{
			try
			{
				WelvaZaBackground.SendToAdminServer_Response_GetServerStatus(request, this);
			}
			catch (Exception)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "Response for Admin_Server_Request_GetServerStatus() for Server[" + Item_Server_Name + "] to ManagementClient Failed");
			}
		}
		/// <summary>
		/// Used when no request arrived, for example after a status change; it builds a request
		/// attributed to a background user so the same sender can be reused.
		/// </summary>
		public void Server_TrasmitStatusToManagementClient()
		{
			try
			{
				WelvaZaBackground.SendToAdminServer_Response_GetServerStatus(new Admin_Server_Request_GetServerStatus(new UserLoggedClass(eUserType.Background, "Thread"), this), this);
			}
			catch (Exception)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "Response for Admin_Server_Request_GetServerStatus() for Server[" + Item_Server_Name + "] to ManagementClient Failed");
			}
		}

		/// <summary>
		/// La configurazione è corretta?
		/// </summary>
		public bool Server_IsValidConnectionConfig()
		{
			if (_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_ID) && !string.IsNullOrWhiteSpace(_item.Properties[_KEY_REG_DEAMAPSERVER_ID]) &&
				_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_ADDRESS) && !string.IsNullOrWhiteSpace(_item.Properties[_KEY_REG_DEAMAPSERVER_ADDRESS]) &&
				_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_USERNAME) && !string.IsNullOrWhiteSpace(_item.Properties[_KEY_REG_DEAMAPSERVER_USERNAME]) &&
				_item.Properties.ContainsKey(_KEY_REG_DEAMAPSERVER_PORT) && !string.IsNullOrWhiteSpace(_item.Properties[_KEY_REG_DEAMAPSERVER_PORT]))
				return true;
			return false;
		}
		/// <summary>
		/// Maps the event type to a message key, sends it as an analytics event attributed to this
		/// server item and attaches the related item when one is configured.
		/// </summary>
		public void Server_SendEvent(ServerEvents _eventType)
		{
			string retKeySource = "";

			try
			{
				switch (_eventType)
				{
					case ServerEvents.Server_ON: retKeySource = ObbevoServerItemManager._EVENT_CONTROLLER_ON; break;
					case ServerEvents.Server_OFF: retKeySource = ObbevoServerItemManager._EVENT_CONTROLLER_OFF; break;
					case ServerEvents.Server_NotLicensed: retKeySource = ObbevoServerItemManager._EVENT_CONTROLLER_NOT_LICENSED; break;
					// Any other event type is sent as OFF and logged as an error rather than
					// dropped.
					default:
						retKeySource = ObbevoServerItemManager._EVENT_CONTROLLER_OFF;
						WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Server[{0}] event type not found", Item_Server_Name)); break;
				}

				bool isRelatedItemAdded = false;
				FQID fqidRelatedCamera = null;
				// Item_Server_RelatedFQID resolves through the configuration on each read, so the
				// related item is looked up twice here.
				if (Item_Server_RelatedFQID != null)
					fqidRelatedCamera = Item_Server_RelatedFQID.FQID;

				EventHeader eventHeader = new EventHeader
				{
					ID = Guid.NewGuid(),
					Class = "Operational",
					Type = "Power",
					Timestamp = DateTime.Now,
					Message = retKeySource,
					Name = Item_Server_Name,
					Source = new EventSource
					{
						FQID = _item.FQID,
						Name = Item_Server_Name
					},
					CustomTag = ""
				};

				AnalyticsEvent analyticsEvent = new AnalyticsEvent
				{
					EventHeader = eventHeader,
				};
				// A reference is added only when a related item resolved; otherwise ReferenceList
				// stays unset and RelatedFQID below is null.
				if (fqidRelatedCamera != null)
				{
					isRelatedItemAdded = true;
					analyticsEvent.ReferenceList = new ReferenceList
					{
						new Reference
						{
							FQID = fqidRelatedCamera
						}
					};
				}

				EnvironmentManager.Instance.SendMessage(
					new Message(MessageId.Server.NewEventCommand)
					{
						Data = analyticsEvent,

						//if this event is not related to a specific item, just do not specify it (set it to null)
						RelatedFQID = fqidRelatedCamera
					}
					);

				// isRelatedItemAdded only records in the log whether a related item was attached.
				WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("Server[{0}] EventType[{1}] Camera[{2}]", Item_Server_Name, retKeySource, isRelatedItemAdded));
			}
			catch (Exception e)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Server[{0}] event creation failed. {1} ", Item_Server_Name, e));
			}
		}
		/// <summary>
		/// Does nothing when both state and detail already match; otherwise it writes both,
		/// refreshes the VMS status and pushes the new status to the management client, in that
		/// order, so the pushed status reads the new values.
		/// </summary>
		public void Server_StatusChanged(eServerStatus serverStatus, eServerStatusDetail serverStatusDetail)
		{
			try
			{
				if (ItemTemp_Server_State != serverStatus || ItemTemp_Server_StateDetail != serverStatusDetail)
				{
					ItemTemp_Server_State = serverStatus;
					ItemTemp_Server_StateDetail = serverStatusDetail;

					VMS_UpdateStatus();
					Server_TrasmitStatusToManagementClient();
				}
			}
			catch (Exception e)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Server_StatusChanged() ServerName[{0}] ServerState[{1}]. {2} ", Item_Server_Name, serverStatus, e.Message));
			}
		}

		/// <summary>
		/// Example: from Connected/Connected with CanSendEvent true, this sends OFF, sets the icon
		/// and moves to Disconnected; from Disconnected/Initialization with another detail, it only
		/// updates the detail, icon and child items, with no event.
		/// </summary>
		public void Server_Disconnected(bool CanSendEvent, eServerStatusDetail serverStatusDetail)
		{
			try
			{
				eServerStatus retServerState = eServerStatus.Disconnected;
				if (ItemTemp_Server_State != retServerState || ItemTemp_Server_StateDetail != serverStatusDetail)
				{
					// The event fires only on a real change of the main state, not when only the
					// detail changes.
					if (CanSendEvent && ItemTemp_Server_State != retServerState)
						Server_SendEvent(ServerEvents.Server_OFF);

					// The icon is set before Server_StatusChanged so it is already in place when
					// that method calls VMS_UpdateStatus.
					_item.MapIconKey = WelvaZaDefinition.WelvaZa_Server_Disconnected;
					Server_StatusChanged(retServerState, serverStatusDetail);
					foreach (ZoneItemClass Zone in ZoneItems)
					{
						Zone.SetToDisconnected();
					}
					foreach (CabinetItemClass cabinet in CabinetItems)
					{
						cabinet.SetToDisconnected();
					}
					// Reading ZoneItems and CabinetItems again here uses the cached lists, so the
					// counts match the items just updated.
					WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("Server[{0}] and all its items are set to DISCONNECTED: Zone({1}), GroupZone({2})", Item_Server_Name, ZoneItems.Count, CabinetItems.Count));
				}
			}
			catch (Exception e)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Server[{0}] disconnection failed. Exception:{1} ", Item_Server_Name, e.Message));
			}
		}
		/// <summary>
		/// ON is sent and LastSigReceived reset only when entering Connected from another state; a
		/// repeated call while already Connected/Connected does nothing.
		/// </summary>
		public void Server_Connected()
		{
			try
			{
				eServerStatusDetail retServerStateDetail = eServerStatusDetail.Connected;
				eServerStatus retServerState = eServerStatus.Connected;

				if (ItemTemp_Server_State != retServerState || ItemTemp_Server_StateDetail != retServerStateDetail)
				{
					if (ItemTemp_Server_State != retServerState)
					{
						Server_SendEvent(ServerEvents.Server_ON);
						// The signal time-out counts from the connection until the first signal.
						LastSigReceived = DateTime.Now;
					}

					_item.MapIconKey = WelvaZaDefinition.WelvaZa_Server_Connected;
					Server_StatusChanged(retServerState, retServerStateDetail);
					foreach (ZoneItemClass Zone in ZoneItems)
					{
						Zone.SetToDisconnected();
					}
					foreach (CabinetItemClass cabinet in CabinetItems)
					{
						cabinet.SetToDisconnected();
					}

					WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "Server[" + Item_Server_Name + "] is Connected");
				}
			}
			catch (Exception e)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Controller=[{0}] connection failed. Exception:{1} ", Item_Server_Name, e.Message));
			}
		}
		/// <summary>
		/// Same transition pattern as Server_Connected: the NotLicensed event is raised only when
		/// the main state changes, and the icon and status are updated whenever state or detail
		/// differ.
		/// </summary>
		public void Server_NotLicensed()
		{
			try
			{
				eServerStatusDetail retServerStateDetail = eServerStatusDetail.NotLicensed;
				eServerStatus retServerState = eServerStatus.NotLicensed;

				if (ItemTemp_Server_State != retServerState || ItemTemp_Server_StateDetail != retServerStateDetail)
				{
					if (ItemTemp_Server_State != retServerState)
						Server_SendEvent(ServerEvents.Server_NotLicensed);

					_item.MapIconKey = WelvaZaDefinition.WelvaZa_Server_NotLicensed;
					Server_StatusChanged(retServerState, retServerStateDetail);
					foreach (ZoneItemClass Zone in ZoneItems)
					{
						Zone.SetToDisconnected();
					}
					foreach (CabinetItemClass cabinet in CabinetItems)
					{
						cabinet.SetToDisconnected();
					}
					WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "Server[" + Item_Server_Name + "] Not Licensed");
				}

			}
			catch (Exception e)
			{
				WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("Controller=[{0}] Not Licensed failed. Exception:{1} ", Item_Server_Name, e.Message));
			}
		}
		/// <summary>
		/// Stores the new view and refreshes the status before updating the zones, so the server's
		/// own status reflects the view even if a zone fails.
		/// </summary>
		public void ChangeView(VMS_ServerView newServerView)
		{
			ItemTemp_Server_View = newServerView;
			VMS_UpdateStatus();

			foreach (ZoneItemClass zone in ZoneItems)
			{
				// When AppSettings.ENABLE_MESSAGE_COMMUNICATION is off, every zone is forced to
				// diagnostic whatever view was requested.
				if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
				{
					zone.ChangeViewToDiagnostic();
					continue;
				}
				switch (newServerView)
				{
					case VMS_ServerView.diagnostic:
						zone.ChangeViewToDiagnostic();
						break;
					// secLevel and any other value fall through to the security-level view.
					case VMS_ServerView.secLevel:
					default:
						zone.ChangeViewToSecurityLevel();
						break;
				}
			}
		}
		/// <summary>
		/// Returns the Italian display label for the current view, with "non definito" for any
		/// other value.
		/// </summary>
		internal string Print_Server_View()
		{
			switch (ItemTemp_Server_View)
			{
				case VMS_ServerView.diagnostic:
					return "Diagnostica";
				case VMS_ServerView.secLevel:
					return "Livello di sicurezza";
				default:
					return "non definito";
			}
		}

		public void UpdateRequestToClean(bool isRequest)
		{
			ItemTemp_Server_IsRequestClean = isRequest;
			VMS_UpdateStatus();
		}
		/// <summary>
		/// One request flag value drives both the read-objects and refresh flags together.
		/// </summary>
		public void UpdateRequestToAlign(bool isRequest)
		{
			ItemTemp_Server_IsRequestReadObjectsOBBEVO = isRequest;
			ItemTemp_Server_IsRequestRefreshOBBEVO = isRequest;
			VMS_UpdateStatus();
		}


		/// <summary>
		/// Passes the numeric ID, which is 0 when the stored ID does not parse, to the library
		/// delete call and returns its uint result unchanged.
		/// </summary>
		public uint GARNOTRO_RemoveServer()
		{
			return WelvaZaBackground.VELRERIALIB.GarnoTroDeleteServer(Item_Server_Id);
		}



		/// <summary>
		/// Two passes: the first handles in-memory servers that are missing from or changed in the
		/// configuration list; the second copies registered fields into matching servers and
		/// appends new ones; the result is sorted by name.
		/// </summary>
		public static List<ServerItemClass> AllignMemory(List<Item> serverItemsReadFromMIP, List<ServerItemClass> _servers)
		{
			List<ServerItemClass> aux_Servers = new List<ServerItemClass>();
			aux_Servers.AddRange(_servers);

			foreach (ServerItemClass _serverItem in aux_Servers)
			{
				// Looks up the in-memory server by object ID; any later use depends on whether
				// this lookup returns a match.
				ServerItemClass readedServer = _servers.Find(x => x.VMS_ObjectID == _serverItem.VMS_ObjectID);
				Item find = serverItemsReadFromMIP.Find(x => x.FQID.ObjectId == _serverItem.VMS_ObjectID);
				// A server removed from the configuration stays in the list: if it was added it is
				// forced to disabled, and either way it is set disconnected with the
				// ServerDisabled detail and no event.
				if (find == null)
				{
					if (readedServer != null)
					{
						if (!readedServer.ItemTemp_Server_IsAdded)
							WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "SERVER[" + readedServer.Item_Server_Name + "] is removed from configuration and is not added in the GARNOTRO so can be removed ");
						else
						{
							WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "SERVER[" + readedServer.Item_Server_Name + "] is removed from configuration but is added in the GARNOTRO so can NOT be removed, is automatically set to DISABLED. You can remove it when is not added to GARNOTRO so restart the service.");
							readedServer.Item_Server_IsDisable = true;

						}
						readedServer.Server_Disconnected(false, eServerStatusDetail.Disconnected_ServerDisabled);
					}
					continue;
				}

				// Only compares connection settings; a change on an added server is just logged,
				// and nothing reconnects here.
				ServerItemClass itemRead = new ServerItemClass(find);
				if (_serverItem.Item_Server_Username != itemRead.Item_Server_Username ||
					_serverItem.Item_Server_Password != itemRead.Item_Server_Password ||
					_serverItem.Item_Server_Address != itemRead.Item_Server_Address ||
					_serverItem.Item_Server_Port != itemRead.Item_Server_Port ||
					_serverItem.Item_Server_IsTcpConnection != itemRead.Item_Server_IsTcpConnection)
				{
					if (readedServer.ItemTemp_Server_IsAdded)
					{
						WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, "SERVER[" + readedServer.Item_Server_Name + "] the connection configuration is changed but is not possible try to reconnect because the server is already added in the GARNOTRO. It is need to restart the service. ");
					}
				}
			}

			foreach (VideoOS.Platform.Item _serverItem in serverItemsReadFromMIP)
			{
				// Built for every configuration item, so each item can receive the missing TCP key
				// and be saved by the constructor.
				ServerItemClass itemRead = new ServerItemClass(_serverItem);
				ServerItemClass readedServer = _servers.Find(x => x.VMS_ObjectID == _serverItem.FQID.ObjectId);
				if (readedServer != null)
				{
					// Registered fields are copied one by one into the existing wrapper, so its
					// runtime keys, child lists and in-memory flags stay as they were.
					readedServer.Item_Server_Address = itemRead.Item_Server_Address;
					// Reading Item_Server_IdStr on the fresh wrapper assigns a new ID when the
					// configuration item has none.
					readedServer.Item_Server_IdStr = itemRead.Item_Server_IdStr;
					readedServer.Item_Server_IsDisable = itemRead.Item_Server_IsDisable;
					readedServer.Item_Server_IsTcpConnection = itemRead.Item_Server_IsTcpConnection;
					readedServer.Item_Server_Name = itemRead.Item_Server_Name;
					readedServer.Item_Server_Password = itemRead.Item_Server_Password;
					readedServer.Item_Server_Port = itemRead.Item_Server_Port;
					readedServer.Item_Server_RelatedFQID = itemRead.Item_Server_RelatedFQID;
					readedServer.Item_Server_Username = itemRead.Item_Server_Username;
				}
				else
				{
					// A new server starts from the reset runtime state before it joins the list.
					itemRead.InitVariables();
					_servers.Add(itemRead);
				}
			}
			if (_servers != null)
				return _servers.OrderBy(x => x.Item_Server_Name).ToList();
			return new List<ServerItemClass>();
		}



		#region UpdateTemporaryFields

		/// <summary>
		/// Quando viene modificata la configurazione smart client allora è necessario aggiornare la memoria.
		/// </summary>
		public static List<ServerItemClass> AllignTempFieldsInItem(List<Item> serverItemsReadFromMIP, List<ServerItemClass> _servers)
		{
			List<ServerItemClass> alligned_Servers = new List<ServerItemClass>();
			foreach (VideoOS.Platform.Item _serverItem in serverItemsReadFromMIP)
			{
				ServerItemClass itemRead = new ServerItemClass(_serverItem);
				if (_servers != null)
				{
					ServerItemClass readedServer = _servers.Find(x => x.VMS_ObjectID == _serverItem.FQID.ObjectId);
					if (readedServer != null)
					{
						itemRead.ItemTemp_Server_IsAdded = readedServer.ItemTemp_Server_IsAdded;
						itemRead.ItemTemp_Server_IsRequestClean = readedServer.ItemTemp_Server_IsRequestClean;
						itemRead.ItemTemp_Server_IsRequestReadObjectsOBBEVO = readedServer.ItemTemp_Server_IsRequestReadObjectsOBBEVO;
						itemRead.ItemTemp_Server_IsRequestRefreshOBBEVO = readedServer.ItemTemp_Server_IsRequestRefreshOBBEVO;
						itemRead.ItemTemp_Server_LastSync = readedServer.ItemTemp_Server_LastSync;
						itemRead.ItemTemp_Server_State = readedServer.ItemTemp_Server_State;
						itemRead.ItemTemp_Server_StateDetail = readedServer.ItemTemp_Server_StateDetail;
						itemRead.ItemTemp_Server_View = readedServer.ItemTemp_Server_View;
						itemRead.LastSigReceived = readedServer.LastSigReceived;
						// The map icon and LastSigReceived live outside the runtime keys, so they
						// are copied on their own.
						itemRead._item.MapIconKey = readedServer._item.MapIconKey;
					}
				}

				alligned_Servers.Add(itemRead);

				// On the fresh wrapper the child lists are still null, so each ForceAllign call
				// reloads its children from the configuration with null as the previous list.
				itemRead.ForceAllignZones();
				itemRead.ForceAllignSectors();
				itemRead.ForceAllignCabinets();
			}
			return alligned_Servers.OrderBy(x => x.Item_Server_Name).ToList();
		}

		/// <summary>
		/// Same carry-over as AllignTempFieldsInItem but returns the underlying Items and leaves
		/// child lists unloaded; an item that throws is logged and left out, and the rest are
		/// sorted by Item.Name.
		/// </summary>
		public static List<Item> AllignTempFieldsInItems(List<Item> serverItemsReadFromMIP, List<ServerItemClass> _servers)
		{
			List<Item> alligned_Servers = new List<Item>();
			foreach (Item _serverItem in serverItemsReadFromMIP)
			{
				try
				{
					ServerItemClass itemRead = new ServerItemClass(_serverItem);
					if (_servers != null && _serverItem != null)
					{
						ServerItemClass readedServer = _servers.Find(x => x.VMS_ObjectID == _serverItem.FQID.ObjectId);
						if (readedServer != null)
						{
							itemRead.ItemTemp_Server_IsAdded = readedServer.ItemTemp_Server_IsAdded;
							itemRead.ItemTemp_Server_IsRequestClean = readedServer.ItemTemp_Server_IsRequestClean;
							itemRead.ItemTemp_Server_IsRequestReadObjectsOBBEVO = readedServer.ItemTemp_Server_IsRequestReadObjectsOBBEVO;
							itemRead.ItemTemp_Server_IsRequestRefreshOBBEVO = readedServer.ItemTemp_Server_IsRequestRefreshOBBEVO;
							itemRead.ItemTemp_Server_LastSync = readedServer.ItemTemp_Server_LastSync;
							itemRead.ItemTemp_Server_State = readedServer.ItemTemp_Server_State;
							itemRead.ItemTemp_Server_StateDetail = readedServer.ItemTemp_Server_StateDetail;
							itemRead.ItemTemp_Server_View = readedServer.ItemTemp_Server_View;
							itemRead._item.MapIconKey = readedServer._item.MapIconKey;
							itemRead.LastSigReceived = readedServer.LastSigReceived;
						}
					}
					alligned_Servers.Add(itemRead._item);
				}
				catch (Exception e)
				{
					WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, "AllignTempFieldsInItems. Exception: " + e.Message);
				}
			}
			return alligned_Servers.OrderBy(x => x.Name).ToList();
		}

		#endregion


	}
}
