using System;
using System.Collections.Generic;
using System.Linq;
using VelreRia.DataModel.Template;
using Newtonsoft.Json;
using VelreRia.Model.Project;

namespace VelreRia.DataModel.Project
{
    /// <summary>
    /// Contains the boards and the servers of the project.
    /// </summary>
    public class Project
    {
        /// <summary>
        /// List of all the boards ever used in this project.
        /// </summary>
        [JsonProperty("boards")]
        public List<Project_Board> Boards { get; set; }
        /// <summary>
        /// List of servers.
        /// </summary>
        [JsonProperty("servers")]
        public List<Project_Server> Servers { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Project()
        {
            // Both lists start empty, so a new project has no boards or servers until loaded or
            // initialised.
            Boards = new List<Project_Board>();
            Servers = new List<Project_Server>();
        }

        /// <summary>
        /// Initialize the boards and signal map.
        /// </summary>
        public void Init()
        {
            // This requires GarnoTroTemplate.Template to be set. Boards already in the project
            // but absent from the template are kept unchanged.
            foreach (var item in GarnoTroTemplate.Template.Boards)
            {
                // Boards are matched only by PartNumber. The project's own Name and custom
                // SignalMap for an existing board are left as they are.
                if (!Boards.Exists(X => X.PartNumber == item.PartNumber))
                {
                    Project_Board newBoard = new Project_Board();
                    newBoard.Name = item.Name;
                    newBoard.PartNumber = item.PartNumber;
                    newBoard.TemplateSignalMap = item.SignalMap;
                    Boards.Add(newBoard);
                }
                else
                {
                    // Single throws if the project holds more than one board with this PartNumber.
                    Boards.Single(X => X.PartNumber == item.PartNumber).TemplateSignalMap = item.SignalMap;
                }
            }
            // Zones are refreshed after the board loop and read the same static template. Each
            // server's Zones list must be non-null.
            foreach (var projectServer in Servers)
            {
                foreach (var projectZone in projectServer.Zones)
                {
                    projectZone.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Container for one zone.
    /// </summary>
    [Serializable]
    public class Project_Zone
    {
        /// <summary>
        /// Zone identifier of this zone.
        /// </summary>
        [JsonProperty("zoneId")]
        public ushort ZoneId { get; set; }
        /// <summary>
        /// PartNumber of the board. Used to recall the correct signal map.
        /// </summary>
        [JsonProperty("partNumber")]
        public int PartNumber { get; set; }
        /// <summary>
        /// Relative link to the template signal map. Don't serialize it.
        /// </summary>
        [JsonIgnore]
        public Template_BoardSignalMap TemplateSignalMap { get; set; }
        /// <summary>
        /// Custom signal map. Serialized only if different from the default one.
        /// </summary>
        [JsonProperty("signalMap")]
        public Template_BoardSignalMap SignalMap { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Project_Zone()
        {

        }

        /// <summary>
        /// Extended constructor.
        /// </summary>
        /// <param name="PartNumber"></param>
        /// <param name="ZoneId"></param>
        public Project_Zone(ushort PartNumber, ushort ZoneId)
        {
            this.PartNumber = PartNumber;
            this.ZoneId = ZoneId;
        }

        /// <summary>
        /// Refresh the template signal map.
        /// </summary>
        public void Refresh()
        {
            // With no template loaded, the previous TemplateSignalMap is kept, which may be null.
            if (GarnoTroTemplate.Template == null) { return; }
            if (!GarnoTroTemplate.Template.Boards.Exists(x => x.PartNumber == PartNumber))
            {
                // An unknown PartNumber gets a fresh map with empty signals rather than null, so
                // lookups return null descriptions.
                TemplateSignalMap = new Template_BoardSignalMap();
                TemplateSignalMap.Init();
            }
            else
            {
                // Single throws if the template lists the same PartNumber more than once.
                TemplateSignalMap = GarnoTroTemplate.Template.Boards.Single(x => x.PartNumber == PartNumber).SignalMap;
            }
        }

        /// <summary>
        /// Returns the project or the template signal map.
        /// </summary>
        /// <returns></returns>
        public Template_BoardSignalMap GetSignalMapUsed()
        {
            // A per-project custom map always takes priority over the template map.
            if (SignalMap != null) { return SignalMap; }
            if (TemplateSignalMap != null) { return TemplateSignalMap; }
            // This is null only when neither map has been set, for example before Refresh has run.
            return null;
        }
    }

    /// <summary>
    /// Contains the list of zones for one server.
    /// </summary>
    [Serializable]
    public class Project_Server
    {
        /// <summary>
        /// Server identification;
        /// </summary>
        [JsonProperty("serverId")]
        public ushort ServerId { get; set; }
        /// <summary>
        /// List of zones.
        /// </summary>
        [JsonProperty("zones")]
        public List<Project_Zone> Zones { get; set; }
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Project_Server()
        {

        }

        /// <summary>
        /// Extended constructor.
        /// </summary>
        /// <param name="ServerId"></param>
        public Project_Server(ushort ServerId)
        {
            this.ServerId = ServerId;
            // The parameterless constructor leaves Zones null. Only this constructor creates the
            // list.
            Zones = new List<Project_Zone>();
        }
    }

    /// <summary>
    /// Container for one server.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// Server identification;
        /// </summary>
        public ushort ServerId { get; set; }
        /// <summary>
        /// IP address of the server.
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Port number of the server.
        /// </summary>
        public ushort Port { get; set; }
        /// <summary>
        /// Username to discover this server.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Password to discover this server.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Connection type.
        /// </summary>
        public ConnectionTypeEnum ConnectionType { get; set; }
        /// <summary>
        /// Controller initialized.
        /// </summary>
        public bool InitDone { get; set; }
        /// <summary>
        /// Link with the controller is active.
        /// </summary>
        public bool LinkController { get; set; }
        /// <summary>
        /// List of zones.
        /// </summary>
        public List<Zone> Zones { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="Address"></param>
        /// <param name="Port"></param>
        /// <param name="Username"></param>
        /// <param name="Password"></param>
        /// <param name="ConnectionType"></param>
        public Server(ushort ServerId, string Address, ushort Port, string Username, string Password, ConnectionTypeEnum ConnectionType)
        {
            this.ServerId = ServerId;
            this.Address = Address;
            this.Port = Port;
            this.Username = Username;
            this.Password = Password;
            this.ConnectionType = ConnectionType;
            this.InitDone = false;
            this.LinkController = false;
            Zones = new List<Zone>();
        }

        /// <summary>
        /// Updates zone or adds a new
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="ZoneIndex"></param>
        public void Update_Zone(ref TGarnoTroZoneStatus Info, ushort ZoneIndex)
        {
            // Zones are matched on both the server and the zone index. Only the first match is
            // updated, and any duplicates are left untouched.
            var zone = Zones.Where(x => x.ServerId == ServerId && x.ZoneId == ZoneIndex).FirstOrDefault();
            if (zone != null)
            {
                zone.Update_ZoneStatus(ref Info);
            }
            else
            {
                // A new zone is built from Info, so its ZoneId comes from Info.ZoneId.
                zone = new Zone(ref Info);
                Zones.Add(zone);
            }
        }

        /// <summary>
        /// Update server status
        /// </summary>
        /// <param name="Info"></param>
        public void Update_ServerState(ref TGarnoTroServerState Info)
        {
            // Only bits 0 and 1 of Flags are used here. Higher bits are ignored.
            InitDone = Info.InitDone() == 1;
            LinkController = Info.LinkController() == 1;
        }
    }

    /// <summary>
    /// Container for one zone.
    /// </summary>
    public class Zone
    {
        /// <summary>
        /// Server identification;
        /// </summary>
        public ushort ServerId { get; set; }
        /// <summary>
        /// Zone identification;
        /// </summary>
        public ushort ZoneId { get; set; }
        /// <summary>
        /// Operational mode of the zone.
        /// </summary>
        public TObbevoZoneMode Mode { get; set; }
        /// <summary>
        /// State of the zone.
        /// </summary>
        public TObbevoZoneState State { get; set; }
        /// <summary>
        /// Zone name;
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Board Model Identifier
        /// </summary>
        public ushort PartNumber { get; set; }
        /// <summary>
        /// Board Index
        /// </summary>
        public ushort BoardIndex { get; set; }
        /// <summary>
        /// Line
        /// </summary>
        public ushort Line { get; set; }
        /// <summary>
        /// Alarm threshold
        /// </summary>
        public ushort AlarmThreshold;
        /// <summary>
        /// Security level
        /// </summary>
        public TObbevoZoneSecLevel SecLevel { get; set; }
        /// <summary>
        /// Template signal map of the board
        /// </summary>
        public Project_Zone SignalMap { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="Info"></param>
        public Zone(ref TGarnoTroZoneStatus Info)
        {
            this.ServerId = Info.ServerId;
            this.ZoneId = Info.ZoneId;
            // Casts to the enums are not range-checked, so undefined native values are kept as raw
            // numbers.
            this.Mode = (TObbevoZoneMode)Info.Mode;
            this.State = (TObbevoZoneState)Info.State;
            this.Name = TObbevoExtensions.GetStrFromCharArray(Info.Name);
            this.PartNumber = Info.PartNumber;
            this.BoardIndex = Info.BoardIndex;
            this.Line = Info.Line;
            this.AlarmThreshold = Info.AlarmThreshold;
            this.SecLevel = (TObbevoZoneSecLevel)Info.SecLevel;

            // SignalMap is always null at this point in the constructor, so the project zone is
            // always looked up using the ServerId, ZoneId and PartNumber set just above. This line
            // must stay after those assignments.
            if (SignalMap == null) { SignalMap = ReadProject_Zone(); }
        }

        /// <summary>
        /// Update the status.
        /// </summary>
        /// <param name="Info"></param>
        public void Update_ZoneStatus(ref TGarnoTroZoneStatus Info)
        {
            // SignalMap is not reloaded here. It stays as looked up at construction, even if
            // PartNumber changes.
            this.ServerId = Info.ServerId;
            this.ZoneId = Info.ZoneId;
            this.Mode = (TObbevoZoneMode)Info.Mode;
            this.State = (TObbevoZoneState)Info.State;
            this.Name = TObbevoExtensions.GetStrFromCharArray(Info.Name);
            this.PartNumber = Info.PartNumber;
            this.BoardIndex = Info.BoardIndex;
            this.Line = Info.Line;
            this.AlarmThreshold = Info.AlarmThreshold;
            this.SecLevel = (TObbevoZoneSecLevel)Info.SecLevel;
        }

        /// <summary>
        /// Reads the project from the global definition.
        /// </summary>
        /// <returns></returns>
        public Project_Zone ReadProject_Zone()
        {
            // The lookup uses the current ServerId, ZoneId and PartNumber, so it must be called
            // after they are set.
            return GarnoTroProject.ReadProject_Zone(this.ServerId, this.ZoneId, this.PartNumber);
        }
    }
}
