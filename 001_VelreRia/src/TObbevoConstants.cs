using System;
using System.Runtime.Serialization;

// ReSharper disable InconsistentNaming

namespace VelreRia
{
    /// <summary>
    /// All the values related to garnoTro.dll return codes.
    /// </summary>
    [DataContract]
    public static class TObbevoConstants
    {
        /// <summary>
        /// Maximum string length for the custom name of the zone managed by the controller.
        /// </summary>
        public const uint MAX_ZONA_NAME = 60;
        /// <summary>
        /// Maximum number of connections between sections.
        /// </summary>
        public const uint MAX_SECT_AREA_LINKS = 128;
        /// <summary>
        /// Everything is ok, there is no error.
        /// </summary>
        public const uint GARNOTRO_OPOK = 0;
        /// <summary>
        /// Controller has already been initialized.
        /// </summary>
        public const uint GARNOTRO_INIT_ALREADYDONE = 10010;
        /// <summary>
        /// Memory allocation error or memory insufficient.
        /// </summary>
        public const uint GARNOTRO_MEM_FAIL = 10011;
        /// <summary>
        /// Initialization failed.
        /// </summary>
        public const uint GARNOTRO_INIT_FAIL = 10012;
        /// <summary>
        /// Add server failed.
        /// </summary>
        public const uint GARNOTRO_ADD_SRV_FAIL = 10013;
        /// <summary>
        /// Delete server failed.
        /// </summary>
        public const uint GARNOTRO_DEL_SRV_FAIL = 10014;
        /// <summary>
        ///	The specified server does not exist.
        /// </summary>
        public const uint GARNOTRO_UNKNOW_SRV = 10015;
        /// <summary>
        /// Constants without a summary are still listed in Print, so any code added here needs a
        /// matching case there.
        /// </summary>
        public const uint GARNOTRO_CLOSE_FAIL = 10016;
        public const uint GARNOTRO_UNKNOW_MODE = 10017;
        public const uint GARNOTRO_NOSIG = 10018;
        public const uint GARNOTRO_INFOERR = 10019;
        /// <summary>
        ///	The specified server does not exist.
        /// </summary>
        public const uint GARNOTRO_SRV_UNKNOW = 10020;
        /// <summary>
        /// The Zone is not in range (0-15).
        /// </summary>
        public const uint GARNOTRO_ZONE_UNKNOW = 10021;
        /// <summary>
        /// Unexpected error getting next signal pending.
        /// </summary>
        public const uint GARNOTRO_GETSIG_ERR = 10022;
        /// <summary>
        /// Unexpected error.
        /// </summary>
        public const uint GARNOTRO_GEN_ERR = 10024;
        /// <summary>
        /// The controller is not ready. Probably not yet synchronized with all the devices.
        /// </summary>
        public const uint GARNOTRO_CTRL_NOT_READY = 10025;
        /// <summary>
        /// The controller does not work as a master, but as a slave.
        /// </summary>
        public const uint GARNOTRO_NOLINK = 10026;
        /// <summary>
        /// Test server failure.
        /// </summary>
        public const uint GARNOTRO_TEST_FAIL = 10027;
        /// <summary>
        /// Open log file failed.
        /// </summary>
        public const uint GARNOTRO_LOG_OPEN_ERR = 10028;
        /// <summary>
        /// Close log file failed.
        /// </summary>
        public const uint GARNOTRO_LOG_CLOSE_ERR = 10029;
        /// <summary>
        /// Codes from 11000 upward form a second range that follows the 100xx codes. 10023 has no
        /// constant, so Print reports it as not defined.
        /// </summary>
        public const uint GARNOTRO_BAD_SN = 11000;
        /// <summary>
        /// Communication error.
        /// </summary>
        public const uint GARNOTRO_TX_TIMEOUT = 11001;
        /// <summary>
        /// Communication error.
        /// </summary>
        public const uint GARNOTRO_TX_SOCKET_ERR = 11002;
        public const uint GARNOTRO_RXBADIP = 11003;
        /// <summary>
        /// Error receiving the ip address to use during communication.
        /// </summary>
        public const uint GARNOTRO_SOCKET_ERR = 11004;
        public const uint GARNOTRO_BAD_IP = 11005;
        public const uint GARNOTRO_DDIM_NOT_OPEN = 11006;

        /// <summary>
        /// Returns the name of the specified value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Print(uint value)
        {
            // Every case label must be a distinct value, or the switch will not compile. That
            // includes the two size limits, 60 and 128, which share this switch with the result
            // codes. Returned names drop the GARNOTRO_ prefix.
            switch (value)
            {
                case MAX_ZONA_NAME: return "mAX_ZONA_NAME";
                case MAX_SECT_AREA_LINKS: return "mAX_SECT_AREA_LINKS";

                // GARNOTRO_OPOK is 0, so a zero return from any call in GarnoTro prints as
                // "OPOK".
                case GARNOTRO_OPOK: return "OPOK";
                case GARNOTRO_INIT_ALREADYDONE: return "INIT_ALREADYDONE";
                case GARNOTRO_MEM_FAIL: return "MEM_FAIL";
                case GARNOTRO_INIT_FAIL: return "INIT_FAIL";
                case GARNOTRO_ADD_SRV_FAIL: return "ADD_SRV_FAIL";
                case GARNOTRO_DEL_SRV_FAIL: return "DEL_SRV_FAIL";
                case GARNOTRO_UNKNOW_SRV: return "UNKNOW_SRV";
                case GARNOTRO_CLOSE_FAIL: return "CLOSE_FAIL";
                case GARNOTRO_UNKNOW_MODE: return "UNKNOW_MODE";
                case GARNOTRO_NOSIG: return "NOSIG";
                case GARNOTRO_INFOERR: return "INFOERR";
                case GARNOTRO_SRV_UNKNOW: return "SRV_UNKNOW";
                case GARNOTRO_ZONE_UNKNOW: return "ZONE_UNKNOW";
                case GARNOTRO_GETSIG_ERR: return "GETSIG_ERR";
                case GARNOTRO_GEN_ERR: return "GEN_ERR";
                case GARNOTRO_CTRL_NOT_READY: return "CTRL_NOT_READY";
                case GARNOTRO_NOLINK: return "NOLINK";
                case GARNOTRO_TEST_FAIL: return "TEST_FAIL";
                case GARNOTRO_LOG_OPEN_ERR: return "LOG_OPEN_ERR";
                case GARNOTRO_LOG_CLOSE_ERR: return "LOG_CLOSE_ERR";

                case GARNOTRO_BAD_SN: return "BAD_SN";
                case GARNOTRO_TX_TIMEOUT: return "TX_TIMEOUT";
                case GARNOTRO_TX_SOCKET_ERR: return "TX_SOCKET_ERR";
                case GARNOTRO_RXBADIP: return "RXBADIP";
                case GARNOTRO_SOCKET_ERR: return "SOCKET_ERR";
                case GARNOTRO_BAD_IP: return "BAD_IP";
                case GARNOTRO_DDIM_NOT_OPEN: return "DDIM_NOT_OPEN";
                // Unknown values print their number followed by a note, so an unmapped code still
                // shows up in logs. For example, 10023 prints "10023 (value not defined in the
                // map)".
                default: return string.Format("{0} (value not defined in the map)", value);
            }
        }
    }
}
