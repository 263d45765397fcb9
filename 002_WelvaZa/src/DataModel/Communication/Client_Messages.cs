/*
 * Two families of messages for the smart client. The view requests and responses derive from
 * RequestClass and ResponseClass, so they carry the user. The map commands on a zone, sector or
 * group of zones derive from neither and carry only an object id and a command-type enum. The item
 * managers build those commands from a context-menu string and the ObjectId of the message's
 * RelatedFQID. Each command subclass fixes its enum value through the base constructor, so only
 * the id varies.
 */
using System;
using WelvaZa.DataModel.Communication.BackAdmin;

namespace WelvaZa.DataModel.Communication
{
	/// <summary>
	/// Side panel -> background: which view the maps show now.
	/// </summary>
	[Serializable]
	public class Client_Request_CurrentViewMode : RequestClass
	{
		/// <summary>
		/// Carries nothing beyond the user; the request type itself is the question asked.
		/// </summary>
		public Client_Request_CurrentViewMode(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	/// <summary>
	/// Side panel -> background: switch the maps to the diagnostic view.
	/// </summary>
	[Serializable]
	public class Client_Request_ViewDiagnostic : RequestClass
	{
		public Client_Request_ViewDiagnostic(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	/// <summary>
	/// Side panel -> background: switch the maps to the security-level view.
	/// </summary>
	[Serializable]
	public class Client_Request_ViewSecLevel : RequestClass
	{
		public Client_Request_ViewSecLevel(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	/// <summary>
	/// Holds only the user, copied from the request by ResponseClass. The response's type alone
	/// says which view was switched to.
	/// </summary>
	[Serializable]
	public class Client_Response_ViewDiagnostic : ResponseClass
	{
		public Client_Response_ViewDiagnostic(Client_Request_ViewDiagnostic request) : base(request)
		{
		}
	}

	[Serializable]
	public class Client_Response_ViewSecLevel : ResponseClass
	{
		public Client_Response_ViewSecLevel(Client_Request_ViewSecLevel request) : base(request)
		{
		}
	}

	/// <summary>
	/// Map command on one zone. The background tells the commands apart by the subclass.
	/// </summary>
	[Serializable]
	public class Client_Request_Zone
	{
		/// <summary>
		/// Not a RequestClass, so a zone command has no UserLogged. ZoneObjectId is the zone item's
		/// ObjectId from the map message.
		/// </summary>
		public Guid ZoneObjectId { get; private set; }
		/// <summary>
		/// Repeats the subclass's choice as an enum value, so a reader can switch on it as well as
		/// test the type.
		/// </summary>
		public ZoneCommandType CommandType { get; private set; }

		/// <summary>
		/// Public, so a plain Client_Request_Zone can be built with any ZoneCommandType. Each
		/// subclass below passes one fixed value.
		/// </summary>
		public Client_Request_Zone(Guid zoneObjectId, ZoneCommandType commandType)
		{
			ZoneObjectId = zoneObjectId;
			CommandType = commandType;
		}
	}

	[Serializable]
	public class Client_Request_Zone_Inclusion : Client_Request_Zone
	{
		/// <summary>
		/// For example, new Client_Request_Zone_Inclusion(id) yields ZoneObjectId = id and
		/// CommandType = ZoneCommandType.Inclusion.
		/// </summary>
		public Client_Request_Zone_Inclusion(Guid zoneObjectId) : base(zoneObjectId, ZoneCommandType.Inclusion) { }
	}

	[Serializable]
	public class Client_Request_Zone_Disable : Client_Request_Zone
	{
		public Client_Request_Zone_Disable(Guid zoneObjectId) : base(zoneObjectId, ZoneCommandType.Disable) { }
	}

	[Serializable]
	public class Client_Request_Zone_Standby : Client_Request_Zone
	{
		public Client_Request_Zone_Standby(Guid zoneObjectId) : base(zoneObjectId, ZoneCommandType.Standby) { }
	}

	/// <summary>
	/// The three SecLevel subclasses differ only in the level they pass: High, Medium or Low.
	/// </summary>
	[Serializable]
	public class Client_Request_Zone_SecLevel_High : Client_Request_Zone
	{
		public Client_Request_Zone_SecLevel_High(Guid zoneObjectId) : base(zoneObjectId, ZoneCommandType.SecLevel_High) { }
	}

	[Serializable]
	public class Client_Request_Zone_SecLevel_Medium : Client_Request_Zone
	{
		public Client_Request_Zone_SecLevel_Medium(Guid zoneObjectId) : base(zoneObjectId, ZoneCommandType.SecLevel_Medium) { }
	}

	[Serializable]
	public class Client_Request_Zone_SecLevel_Low : Client_Request_Zone
	{
		public Client_Request_Zone_SecLevel_Low(Guid zoneObjectId) : base(zoneObjectId, ZoneCommandType.SecLevel_Low) { }
	}

	/// <summary>
	/// Map command on every zone of one sector.
	/// </summary>
	[Serializable]
	public class Client_Request_Sector
	{
		/// <summary>
		/// The ObjectId of the sector item on which the command was chosen, not of a zone.
		/// </summary>
		public Guid SectorObjectId { get; private set; }
		public SectorCommandType CommandType { get; private set; }

		/// <summary>
		/// Same shape as Client_Request_Zone, with its own SectorCommandType enum, so sector and
		/// zone commands cannot be mixed up by type.
		/// </summary>
		public Client_Request_Sector(Guid sectorObjectId, SectorCommandType commandType)
		{
			SectorObjectId = sectorObjectId;
			CommandType = commandType;
		}
	}

	[Serializable]
	public class Client_Request_Sector_Inclusion : Client_Request_Sector
	{
		public Client_Request_Sector_Inclusion(Guid sectorObjectId) : base(sectorObjectId, SectorCommandType.Inclusion) { }
	}

	[Serializable]
	public class Client_Request_Sector_Disable : Client_Request_Sector
	{
		public Client_Request_Sector_Disable(Guid sectorObjectId) : base(sectorObjectId, SectorCommandType.Disable) { }
	}

	[Serializable]
	public class Client_Request_Sector_Standby : Client_Request_Sector
	{
		public Client_Request_Sector_Standby(Guid sectorObjectId) : base(sectorObjectId, SectorCommandType.Standby) { }
	}

	[Serializable]
	public class Client_Request_Sector_SecLevel_High : Client_Request_Sector
	{
		public Client_Request_Sector_SecLevel_High(Guid sectorObjectId) : base(sectorObjectId, SectorCommandType.SecLevel_High) { }
	}

	[Serializable]
	public class Client_Request_Sector_SecLevel_Medium : Client_Request_Sector
	{
		public Client_Request_Sector_SecLevel_Medium(Guid sectorObjectId) : base(sectorObjectId, SectorCommandType.SecLevel_Medium) { }
	}

	[Serializable]
	public class Client_Request_Sector_SecLevel_Low : Client_Request_Sector
	{
		public Client_Request_Sector_SecLevel_Low(Guid sectorObjectId) : base(sectorObjectId, SectorCommandType.SecLevel_Low) { }
	}

	/// <summary>
	/// Map command on every zone of one group of zones.
	/// </summary>
	[Serializable]
	public class Client_Request_Cabinet
	{
		/// <summary>
		/// The ObjectId of the group item on which the command was chosen.
		/// </summary>
		public Guid CabinetObjectId { get; private set; }
		public CabinetCommandType CommandType { get; private set; }

		public Client_Request_Cabinet(Guid cabinetObjectId, CabinetCommandType commandType)
		{
			CabinetObjectId = cabinetObjectId;
			CommandType = commandType;
		}
	}

	/// <summary>
	/// Groups have three commands (Inclusion, Disable, Standby) and no security-level subclasses,
	/// matching the three command strings ObbevoCabinetItemManager maps.
	/// </summary>
	[Serializable]
	public class Client_Request_Cabinet_Inclusion : Client_Request_Cabinet
	{
		public Client_Request_Cabinet_Inclusion(Guid cabinetObjectId) : base(cabinetObjectId, CabinetCommandType.Inclusion) { }
	}

	[Serializable]
	public class Client_Request_Cabinet_Disable : Client_Request_Cabinet
	{
		public Client_Request_Cabinet_Disable(Guid cabinetObjectId) : base(cabinetObjectId, CabinetCommandType.Disable) { }
	}

	[Serializable]
	public class Client_Request_Cabinet_Standby : Client_Request_Cabinet
	{
		public Client_Request_Cabinet_Standby(Guid cabinetObjectId) : base(cabinetObjectId, CabinetCommandType.Standby) { }
	}
}
