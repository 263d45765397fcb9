using System.Runtime.InteropServices;
using System.Runtime.Serialization;

// ReSharper disable InconsistentNaming

namespace VelreRia
{
    /// <summary>
    /// All the values related to garnotro.dll function calls.
    /// </summary>
    public static class GarnoTro
    {
        #region DLL function calls

        /// <summary>
        /// garnoTro.dll, this is the library name.
        /// </summary>
        public const string GARNOTRO_DLL_NAME = "garnotro64.dll";

        /// <summary>
        /// Function called to initialize the controller.
        /// </summary>
        /// <param name="Port"></param>
        /// <param name="MyNetName"></param>
        /// <param name="MyNetPsw"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroInit(ushort Port, char[] MyNetName, char[] MyNetPsw);

        /// <summary>
        /// Function called to initialize the controller. Also called to initialize a controller working as a client.
        /// </summary>
        /// <param name="MyPort"></param>
        /// <param name="MyNetName"></param>
        /// <param name="MyNetPsw"></param>
        /// <param name="DDimAdd"></param>
        /// <param name="DDimPort"></param>
        /// <param name="MyObbevoNetAdd"></param>
        /// <param name="UpdatePeriod"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroInitExt(ushort MyPort, char[] MyNetName, char[] MyNetPsw, char[] DDimAdd,
            ushort DDimPort, char[] MyObbevoNetAdd, float UpdatePeriod);

        /// <summary>
        /// Function called to add a server in the server list. The controller starts connecting to the server to send a signal request.
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Add"></param>
        /// <param name="Port"></param>
        /// <param name="Name"></param>
        /// <param name="Psw"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroAddServer(ushort Id, char[] Add, ushort Port, char[] Name, char[] Psw);

        /// <summary>
        /// Function called to remove a server from the controller list. All zones associated with the server are also removed.
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroDeleteServer(ushort Id);

        /// <summary>
        /// Function called to close the controller and release all resources like TCP sockets and allocated memory.
        /// </summary>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroClose();

        /// <summary>
        /// Function called to set the operational mode of one zone.
        /// The zone is the one controlled by bsmap_srv.exe by mean of a panel connected to a bs48.exe device.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="ZoneId"></param>
        /// <param name="Mode"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroSetZoneModality(ushort ServerId, ushort ZoneId, TObbevoZoneMode Mode);

        /// <summary>
        /// Function called to read one Signal from the controller. To return correctly Signal, the function internally uses GarnoTroHaveSignals(),
        /// therefore it is not needed to call it but it is important to not call both the functions from different threads.
        /// </summary>
        /// <param name="Sig"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetSignal(ref TGarnoTroSignal Sig);

        /// <summary>
        /// Function called to have the controller indicate that Signal are available and can be read.
        /// </summary>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroHaveSignals();

        /// <summary>
        /// Function called to read the info about one area.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="Area"></param>
        /// <param name="Info"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetAreaInfo(ushort ServerId, ushort Area, ref TGarnoTroAreaSectInfo Info);

        /// <summary>
        /// Function called to read the info about one section.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="Sect"></param>
        /// <param name="Info"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetSectInfo(ushort ServerId, ushort Sect, ref TGarnoTroAreaSectInfo Info);

        /// <summary>
        /// Function called to read the info about one zone.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="ZoneIndex"></param>
        /// <param name="Info"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetZoneStatus(ushort ServerId, ushort ZoneIndex, ref TGarnoTroZoneStatus Info);

        /// <summary>
        /// Function called to read the info about one server.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="Info"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetServerState(ushort ServerId, ref TGarnoTroServerState Info);

        /// <summary>
        /// Function called to read data transmission statistics for communication with a server.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="Stats"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetServerStat(ushort ServerId, ref TGarnoTroServerStats Stats);

        /// <summary>
        /// Function called to reset the data transmission statistics for all servers.
        /// </summary>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroResetAllStats();

        /// <summary>
        /// Function called to reset the data transmission statistics for one server.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroResetStats(ushort ServerId);

        /// <summary>
        /// Function called to read the status of links between servers.
        /// </summary>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetLinksStatus();

        /// <summary>
        /// Function allows to refresh the state of all the servers. The function is necessary for the controller to work correctly,
        /// it is called internally, therefore it is not needed to call it but it is important to not call it from different threads.
        /// Most likely this function is useful for testing.
        /// </summary>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroRefresh();

        /// <summary>
        /// This function can be used to send one of the commands allowed by travel and anomaly detectors.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="ZoneId"></param>
        /// <param name="Op"></param>
        /// <param name="Par1"></param>
        /// <param name="Par2"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroOperation(ushort ServerId, ushort ZoneId, TGarnoTroOperations Op, uint Par1,
            uint Par2);

        /// <summary>
        /// Testing the server status.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroTestServer(ushort ServerId);

        /// <summary>
        /// Initialization of the log file.
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroOpenLog(char[] FileName);

        /// <summary>
        /// This function closes the log file previously opened and releases the resources allocated for that file.
        /// </summary>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroCloseLog();

        /// <summary>
        /// Function called to read the IP address of one server.
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="IpAdd"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroGetServerIpAdd(ushort ServerId, [In, Out] char[] IpAdd);

        /// <summary>
        /// Function allows one starting from GarnoTro 1.0.4 to add a mapped device only in the TCP/IP port specified in the function arguments. If the device (the server) is not there, then the controller will never connect to it.
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Add"></param>
        /// <param name="Port"></param>
        /// <param name="Name"></param>
        /// <param name="Psw"></param>
        /// <returns></returns>
        [DllImport(GARNOTRO_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GarnoTroAddTcpServer(ushort Id, char[] Add, ushort Port, char[] Name, char[] Psw);
        #endregion
    }
    #region Data structure

    /// <summary>
    /// Data structure providing information about an area or a section.
    /// </summary>
    [DataContract]
    public struct TGarnoTroAreaSectInfo
    {
        /// <summary>
        /// Section kind. Valise = 0.
        /// </summary>
        [DataMember]
        public byte Kind;
        /// <summary>
        /// Section number. Valise = 0.
        /// </summary>
        [DataMember]
        public ushort Num;
        /// <summary>
        /// Section name. Valise = 0.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61)]
        [DataMember]
        public char[] Name;
        /// <summary>
        /// List of area or section that can be reached from this section.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        [DataMember]
        public ushort[] Links;
    }

    /// <summary>
    /// Data structure providing information about the state of a server.
    /// </summary>
    [DataContract]
    public struct TGarnoTroServerState
    {
        /// <summary>
        /// Zone.
        /// </summary>
        [DataMember]
        public ushort Zone;
        /// <summary>
        /// Set Flags to know what Spare is used for:
        /// Bit 0	0	          Controller initialized (0=No)
        /// Bit 1	1	          Link with controller (0=No)
        /// The following only valid if Link=Yes
        ///Bit 2	INITDONE      Server initialized (0=No)
        ///Bit 3	LINKCTRL      Ctrl link (0=No)
        /// </summary>
        [DataMember]
        public uint Flags;
        /// <summary>
        /// Sectors.
        /// </summary>
        [DataMember]
        public ushort Sectors;
        /// <summary>
        /// Areas.
        /// </summary>
        [DataMember]
        public ushort Areas;
        /// <summary>
        /// Security levels.
        /// </summary>
        [DataMember]
        public ushort SecLev;
        /// <summary>
        /// Boards.
        /// </summary>
        [DataMember]
        public ushort Boards;
        /// <summary>
        /// Spare of 8 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        [DataMember]
        public byte[] Spare;

        /// <summary>
        /// 0x01
        /// 0=Controller not initialized
        /// 1=Controller initialized
        /// </summary>
        /// <returns></returns>
        public uint InitDone()
        {
            // Bit 0 only. For example, Flags = 0x0B (binary 1011) gives 1.
            return Flags & 0x01;
        }

        /// <summary>
        /// 0x02
        /// 0=Link controller not active
        /// 1= Link controeller is active
        /// </summary>
        /// <returns></returns>
        public uint LinkController()
        {
            // The mask keeps bit 1, and the shift moves it to position 0, so the result is always
            // 0 or 1. For Flags = 0x0B the result is 1.
            return (Flags & 0x02) >> 1;
        }

        /// <summary>
        /// Support use.
        /// </summary>
        /// <returns></returns>
        public uint SparesFlags()
        {
            // This drops bits 0 and 1 and returns the remaining bits shifted down. For Flags =
            // 0x0B (binary 1011) the result is 2.
            return Flags >> 2;
        }
    }

    /// <summary>
    /// Results of an operation sent to a zone.
    /// </summary>
    [DataContract]
    public enum TGarnoTroOpResults
    {
        /// <summary>
        /// The members take implicit values 0 to 6 in declaration order. Inserting or reordering
        /// members changes the numbers every later member stands for.
        /// </summary>
        [EnumMember] dopNoError,
        [EnumMember] dopSensorClassErr,
        [EnumMember] dopUnknowCmd,
        [EnumMember] dopCmdNotAvail,
        [EnumMember] dopSensorNumberErr,
        [EnumMember] dopSicLevelErr,
        [EnumMember] dopInOutFail,
    }
    #endregion
}
