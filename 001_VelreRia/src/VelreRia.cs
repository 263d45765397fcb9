/*
 * Wraps each call into the native GarnoTro library in a method that logs its arguments and result
 * and turns any exception into TObbevoExtensions._ERROR_EXCEPTION instead of throwing. Alongside
 * the library it keeps Servers, a managed list of added servers. Both add methods delete the Id
 * first and append only on success, so they keep one entry per Id. Successful reads of signals,
 * zone status and server state are copied into the matching Server. GarnoTroInit must succeed
 * before Close tears the servers down, and Close clears the init flag so that a later GarnoTroInit
 * calls the library again.
 */
using VelreRia.DataModel.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace VelreRia
{
    /// <summary>
    /// Wraps the native GarnoTro calls and keeps a managed list of added servers that mirrors what
    /// was registered in the library.
    /// </summary>
    public class VelreRia
    {
        /// <summary>
        /// Public and settable, yet the Single lookups below expect no two entries with the same
        /// ServerId. Adding through GarnoTroAddServer or GarnoTroAddTcpServer keeps that true.
        /// </summary>
        public List<Server> Servers { get; set; }
        /// <summary>
        /// Stops GarnoTroInit from calling the library a second time, and lets Close act only after
        /// a successful init.
        /// </summary>
        public bool IsGarnoTroInit { get; set; }

        /// <summary>
        /// Starts with no tracked servers and not initialised. The static template and project are
        /// reloaded from disk each time an instance is created.
        /// </summary>
        public VelreRia()
        {
            Servers = new List<Server>();
            IsGarnoTroInit = false;
            GarnoTroTemplate.LoadFromFile();
            GarnoTroProject.LoadFromFile();
        }


        /// <summary>
        /// True for the six set and reset signal types covering alarm, tamper and fail; false for
        /// any other type.
        /// </summary>
        public bool GarnoTroAlarmChangeStateEv(TObbevoSigType sigType)
        {
            if (sigType == TObbevoSigType.dstResAlarm || sigType == TObbevoSigType.dstResTamper || sigType == TObbevoSigType.dstResFail ||
                sigType == TObbevoSigType.dstSetAlarm || sigType == TObbevoSigType.dstSetTamper || sigType == TObbevoSigType.dstSetFail)
              return true;
            else
              return false;
        }

        /// <summary>
        /// Builds a one-line text of the signal for logging. The casts print the enum member name,
        /// or the plain number when the value matches no member. Any exception is written to the
        /// console and yields an empty string.
        /// </summary>
        public string DumpSig(TGarnoTroSignal garnoTroSignal)
        {
            try
            { 
                // The zone name is a char array; GetStrFromCharArray strips the null chars around
                // it.
                return $"Srv[{garnoTroSignal.Zone.ServerId}], " +
                $"Zone[{garnoTroSignal.Zone.ZoneId}], " +
                $"ZoneName[{TObbevoExtensions.GetStrFromCharArray(garnoTroSignal.Zone.Name)}], " +
                $"SigType[{garnoTroSignal.SigType}-{((TObbevoSigType)garnoTroSignal.SigType).ToString()}], " +
                $"SigLev[{garnoTroSignal.Level}], " +
                $"Mode[{(TObbevoZoneMode)garnoTroSignal.Zone.Mode}], " +
                $"State[{(TObbevoZoneState)garnoTroSignal.Zone.State}], " +
                $"SecLev[{garnoTroSignal.Zone.SecLevel}], " +
                $"BrdLine[{garnoTroSignal.Zone.Line}], " +
                $"BrdIdx[{garnoTroSignal.Zone.BoardIndex}], " +
                $"BrdPartN[{garnoTroSignal.Zone.PartNumber}] ";
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Calls the library only while not yet initialised; a repeat call returns 0 without
        /// contacting it. The flag is set only when the library answers GARNOTRO_OPOK, so a failed
        /// init can be retried.
        /// </summary>
        public uint GarnoTroInit(ushort port, string username, string password)
        {
            try
            {
                uint res = 0;
                if (!IsGarnoTroInit)
                {
                    // Both credentials go to the native side as null-terminated char arrays.
                    res = GarnoTro.GarnoTroInit(port, username.ToCharArrayAndAddNullChar(), password.ToCharArrayAndAddNullChar());
                    if (res == TObbevoConstants.GARNOTRO_OPOK)
                        IsGarnoTroInit = true;
                }
                return res;
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
                return TObbevoExtensions._ERROR_EXCEPTION;
            }
        }

        /// <summary>
        /// Returns 0 without any library call when not initialised. Otherwise it deletes every
        /// tracked server through the library, and only then does GarnoTroClose run, so the library
        /// is still open while the deletes happen.
        /// </summary>
        public uint Close()
        {
            try
            {
                uint res = 0;
                if (IsGarnoTroInit)
                {
                    // Cleared before the teardown, so an exception thrown by the close call still
                    // leaves the wrapper marked as not initialised.
                    IsGarnoTroInit = false;
                    DeleteAllServers();
                    res = GarnoTro.GarnoTroClose();
                }
                return res;
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
                return TObbevoExtensions._ERROR_EXCEPTION;
            }
        }

        /// <summary>
        /// Every wrapper reports through this static method; the two enums carry the kind of each
        /// message and its detail level.
        /// </summary>
        public static void Log(TObbevoExtensions.LogType logType, TObbevoExtensions.LogginLevel logDetail, string logMsg)
        {

        }

        /// <summary>
        /// Deletes each tracked server through GarnoTroDeleteServer, which calls the library and
        /// drops the list entry. Does nothing when the list is empty.
        /// </summary>
        private void DeleteAllServers()
        {
            Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.High, $">Check for deleting all servers: Started. (There are [{Servers.Count}] servers saved in the GarnoTro.dll.)");
            if (Servers.Count > 0)
            {
                // Iterate over a copy because GarnoTroDeleteServer removes entries from Servers,
                // which would break a foreach over the list itself.
                var ServersCopy = new List<Server>();
                ServersCopy.AddRange(Servers);

                foreach (var server in ServersCopy)
                {
                    GarnoTroDeleteServer(server.ServerId);
                }
                // Any entry left behind because a library call threw before its removal is dropped
                // here too.
                Servers.Clear();
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.High, $">Check for deleting all servers: Ended. (There are [{Servers.Count}] servers saved in the GarnoTro.dll.)");
            }
        }

        /// <summary>
        /// Adds a UDP server. Any server already registered under Id is deleted first, both in the
        /// library and in Servers, so adding the same Id again replaces it instead of duplicating
        /// it.
        /// </summary>
        public uint GarnoTroAddServer(UInt16 Id, string Add, UInt16 Port, string Name, string Psw)
        {
            uint garnoTroResult = 0;
            try
            {
                // Its result is ignored: deleting an Id that is not registered is part of the
                // normal path.
                GarnoTroDeleteServer(Id);
                // Add, Name and Psw go to the library as null-terminated char arrays; a null
                // string becomes a lone '\0'.
                garnoTroResult = GarnoTro.GarnoTroAddServer(Id, Add.ToCharArrayAndAddNullChar(), Port, Name.ToCharArrayAndAddNullChar(), Psw.ToCharArrayAndAddNullChar());
                // Only a server the library has added is tracked.
                Server newServer = new Server(Id, Add, Port, Name, Psw, ConnectionTypeEnum.UDP);
                if (garnoTroResult == TObbevoConstants.GARNOTRO_OPOK)
                    Servers.Add(newServer);
                // The password is masked as *** in the log text.
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroAddServer: Id[{Id}], Add[{Add}], Port[{Port}], Name[{Name}], Psw[***]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroAddServer: Id[{Id}], Add[{Add}], Port[{Port}], Name[{Name}], Psw[***]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// TCP counterpart of GarnoTroAddServer with the same delete-then-add rule for duplicate Ids.
        /// </summary>
        public uint GarnoTroAddTcpServer(UInt16 Id, string Add, UInt16 Port, string Name, string Psw)
        {
            uint garnoTroResult = 0;
            try
            {
                GarnoTroDeleteServer(Id);
                garnoTroResult = GarnoTro.GarnoTroAddTcpServer(Id, Add.ToCharArrayAndAddNullChar(), Port, Name.ToCharArrayAndAddNullChar(), Psw.ToCharArrayAndAddNullChar());
                // Tracked with TCP as its connection type. Apart from the library call, this is
                // the only difference from the UDP path.
                Server newServer = new Server(Id, Add, Port, Name, Psw, ConnectionTypeEnum.TCP);
                if (garnoTroResult == TObbevoConstants.GARNOTRO_OPOK)
                    Servers.Add(newServer);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                   $"[GarnoTro.dll] GarnoTroAddTcpServer: Id[{Id}], Add[{Add}], Port[{Port}], Name[{Name}], Psw[***]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                   $"[GarnoTro.dll] GarnoTroAddTcpServer: Id[{Id}], Add[{Add}], Port[{Port}], Name[{Name}], Psw[***]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Calls the library, then removes the matching entry from Servers whatever code the
        /// library returned, so the entry goes even when the library reports an error. Returns the
        /// library's code.
        /// </summary>
        public uint GarnoTroDeleteServer(ushort Id)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroDeleteServer(Id);
                // Exists comes before Single because Single throws on no match, which here would
                // turn a plain miss into _ERROR_EXCEPTION.
                if (Servers.Exists(x => x.ServerId == Id))
                {
                    // Single also throws if two entries share the Id. The delete-before-add in
                    // both add methods keeps that from happening.
                    var vServer = Servers.Single(x => x.ServerId == Id);
                    Servers.Remove(vServer);
                }
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroDeleteServer: Id[{Id}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroDeleteServer: Id[{Id}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }


        /// <summary>
        /// Passes the mode straight to the library; Servers is not touched.
        /// </summary>
        public uint _GarnoTroSetZoneModality(ushort ServerId, UInt16 ZoneId, TObbevoZoneMode Mode)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroSetZoneModality(ServerId, ZoneId, Mode);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroSetZoneModality: ServerId[{ServerId}], ZoneId[{ZoneId}], Mode[{Mode}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroSetZoneModality: ServerId[{ServerId}], ZoneId[{ZoneId}], Mode[{Mode}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// The library fills Sig through ref. On GARNOTRO_OPOK the zone in Sig updates the tracked
        /// server with that Id. Signals from servers not in Servers are still returned, but they
        /// are not copied into any Server.
        /// </summary>
        public uint _GarnoTroGetSignal(ref TGarnoTroSignal Sig)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetSignal(ref Sig);
                if (garnoTroResult == TObbevoConstants.GARNOTRO_OPOK)
                {
                    var serverId = Sig.Zone.ServerId;
                    var zoneId = Sig.Zone.ZoneId;
                    // Checked with Exists first, so a signal from an untracked server skips the
                    // update instead of making Single throw.
                    if (Servers.Exists(x => x.ServerId == serverId))
                    {
                        var server = Servers.Single(x => x.ServerId == serverId);
                        if (server != null)
                        {
                            // Sig.Zone is passed by ref, so any change Update_Zone makes to it
                            // reaches the caller's Sig.
                            server.Update_Zone(ref Sig.Zone, zoneId);
                        }
                    }
                }
                // The whole struct is logged as JSON, even when the library returned an error
                // code.
                String res_json = new JavaScriptSerializer().Serialize(Sig);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                   $"[GarnoTro.dll] GarnoTroGetSignal: Sig[{res_json}], Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                   $"[GarnoTro.dll] GarnoTroGetSignal: Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Only asks the library and returns its code; no managed state changes.
        /// </summary>
        public uint _GarnoTroHaveSignals()
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroHaveSignals();
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroHaveSignals: Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroHaveSignals: Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// The library fills Info, which is logged but not copied into Servers, unlike zone status
        /// and server state.
        /// </summary>
        public uint _GarnoTroGetAreaInfo(ushort ServerId, ushort Area, ref TGarnoTroAreaSectInfo Info)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetAreaInfo(ServerId, Area, ref Info);
                String res_json = new JavaScriptSerializer().Serialize(Info);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroGetAreaInfo: ServerId[{ServerId}], Area[{Area}], Info[{res_json}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroGetAreaInfo: ServerId[{ServerId}], Area[{Area}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Same as the area query, but for a sector number.
        /// </summary>
        public uint _GarnoTroGetSectInfo(ushort ServerId, ushort Sect, ref TGarnoTroAreaSectInfo Info)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetSectInfo(ServerId, Sect, ref Info);
                String res_json = new JavaScriptSerializer().Serialize(Info);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroGetSectInfo: ServerId[{ServerId}], Sect[{Sect}], Info[{res_json}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroGetSectInfo: ServerId[{ServerId}], Sect[{Sect}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// On GARNOTRO_OPOK the returned status updates the tracked server at ZoneIndex. There is
        /// no Exists check here: if ServerId is not in Servers, Single throws, the catch logs it,
        /// and the method returns _ERROR_EXCEPTION although the library succeeded. Info still holds
        /// what the library wrote.
        /// </summary>
        public uint _GarnoTroGetZoneStatus(ushort ServerId, ushort ZoneIndex, ref TGarnoTroZoneStatus Info)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetZoneStatus(ServerId, ZoneIndex, ref Info);
                if (garnoTroResult == TObbevoConstants.GARNOTRO_OPOK)
                {
                    var server = Servers.Single(x => x.ServerId == ServerId);
                    if (server != null)
                    {
                        server.Update_Zone(ref Info, ZoneIndex);
                    }
                }
                String res_json = new JavaScriptSerializer().Serialize(Info);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                   $"[GarnoTro.dll] GarnoTroGetZoneStatus: ServerId[{ServerId}], ZoneIndex[{ZoneIndex}], Info[{res_json}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                   $"[GarnoTro.dll] GarnoTroGetZoneStatus: ServerId[{ServerId}], ZoneIndex[{ZoneIndex}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Follows the same pattern as _GarnoTroGetZoneStatus, but the state goes to
        /// Update_ServerState. A successful call for an untracked ServerId likewise ends in
        /// _ERROR_EXCEPTION.
        /// </summary>
        public uint _GarnoTroGetServerState(ushort ServerId, ref TGarnoTroServerState Info)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetServerState(ServerId, ref Info);
                if (garnoTroResult == TObbevoConstants.GARNOTRO_OPOK)
                {
                    var server = Servers.Single(x => x.ServerId == ServerId);
                    if (server != null)
                    {
                        server.Update_ServerState(ref Info);
                    }
                }
                // Logged whatever the result, so a failed call shows the struct as it stands.
                String res_json = new JavaScriptSerializer().Serialize(Info);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                   $"[GarnoTro.dll] GarnoTroGetServerState: ServerId[{ServerId}], Info[{res_json}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                   $"[GarnoTro.dll] GarnoTroGetServerState: ServerId[{ServerId}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Statistics are only logged; they are not stored on the Server.
        /// </summary>
        public uint _GarnoTroGetServerStat(ushort ServerId, ref TGarnoTroServerStats Stats)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetServerStat(ServerId, ref Stats);
                String res_json = new JavaScriptSerializer().Serialize(Stats);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                   $"[GarnoTro.dll] GarnoTroGetServerStat: ServerId[{ServerId}], Info[{res_json}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                   $"[GarnoTro.dll] GarnoTroGetServerStat: ServerId[{ServerId}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Resets statistics through the library for all servers; nothing managed changes.
        /// </summary>
        public uint _GarnoTroResetAllStats()
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroResetAllStats();
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroResetAllStats: Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroResetAllStats: Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// One-server form of _GarnoTroResetAllStats.
        /// </summary>
        public uint _GarnoTroResetStats(ushort ServerId)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroResetStats(ServerId);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroResetStats: ServerId[{ServerId}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroResetStats: ServerId[{ServerId}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }
               
        /// <summary>
        /// Returns the library's code as it is; no managed state changes.
        /// </summary>
        public uint _GarnoTroGetLinksStatus()
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroGetLinksStatus();
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroGetLinksStatus: Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroGetLinksStatus: Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Asks the library to refresh; Servers is left as it is.
        /// </summary>
        public uint _GarnoTroRefresh()
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroRefresh();
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroRefresh: Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroRefresh: Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Par1 and Par2 are passed through unchanged; their meaning depends on Op.
        /// </summary>
        public uint _GarnoTroOperation(ushort ServerId, ushort ZoneId,TGarnoTroOperations Op, uint Par1, uint Par2)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroOperation(ServerId, ZoneId, Op, Par1, Par2);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroOperation: ServerId[{ServerId}], ZoneId[{ZoneId}], Op[{Op}], Par1[{Par1}], Par2[{Par2}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroOperation: ServerId[{ServerId}], ZoneId[{ZoneId}], Op[{Op}], Par1[{Par1}], Par2[{Par2}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }
                
        /// <summary>
        /// Logs the library's test result and returns it.
        /// </summary>
        public uint _GarnoTroTestServer(ushort ServerId)
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroTestServer(ServerId);
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroTestServer: ServerId[{ServerId}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroTestServer: ServerId[{ServerId}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// The first log line is written before the call, so it appears even when the call throws.
        /// FileName goes to the library null-terminated.
        /// </summary>
        public uint _GarnoTroOpenLog(string FileName)
        {
            uint garnoTroResult = 0;
            Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                $"GarnoTroOpenLog: checking the state of library before to send this function...");
            try
            {
                garnoTroResult = GarnoTro.GarnoTroOpenLog(FileName.ToCharArrayAndAddNullChar());
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroOpenLog: FileName[{FileName}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroOpenLog: FileName[{FileName}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// Counterpart of _GarnoTroOpenLog; it takes no arguments and only forwards the library's
        /// code.
        /// </summary>
        public uint _GarnoTroCloseLog()
        {
            uint garnoTroResult = 0;
            try
            {
                garnoTroResult = GarnoTro.GarnoTroCloseLog();
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroCloseLog: Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroCloseLog: Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }

        /// <summary>
        /// IpAdd is the buffer the library writes into: it comes back holding the address, up to
        /// its first null char.
        /// </summary>
        public uint _GarnoTroGetServerIpAdd(ushort ServerId, ref string IpAdd)
        {
            uint garnoTroResult = 0;
            try
            {
                // The buffer is one char longer than the incoming string, so the caller sets its
                // capacity through IpAdd's length: a 15-char string gives a 16-char buffer. A null
                // IpAdd gives a one-char buffer holding only '\0'.
                char[] ipAddBuffer = IpAdd.ToCharArrayAndAddNullChar();
                garnoTroResult = GarnoTro.GarnoTroGetServerIpAdd(ServerId, ipAddBuffer);
                IpAdd = new string(ipAddBuffer).Split('\0')[0];
                Log(TObbevoExtensions.LogType.Info, TObbevoExtensions.LogginLevel.Medium,
                    $"[GarnoTro.dll] GarnoTroTestServer: ServerId[{ServerId}], IpAdd[{IpAdd}]. Result=[{garnoTroResult}]");
            }
            catch (Exception e)
            {
                // IpAdd is reassigned only after the library call returns, so when that call or
                // the buffer step throws, the caller keeps the value it passed in.
                Log(TObbevoExtensions.LogType.Error, TObbevoExtensions.LogginLevel.Low,
                    $"[GarnoTro.dll] GarnoTroTestServer: ServerId[{ServerId}], IpAdd[{IpAdd}]. Exception=[{e.ToString()}]");
                garnoTroResult = TObbevoExtensions._ERROR_EXCEPTION;
            }
            return garnoTroResult;
        }


    }
}
