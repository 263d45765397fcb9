using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreRia.DataModel.Template
{
    /// <summary>
    /// Contains the description of the boards from deastar.json
    /// </summary>
    [Serializable]
    public class Template
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("boards")]
        public List<Template_Board> Boards { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Template()
        {
            // The list is created empty so that code iterating Boards works before any JSON is
            // loaded.
            Boards = new List<Template_Board>();
        }
    }

    /// <summary>
    /// Container for the board description and signal map.
    /// </summary>
    [Serializable]
    public class Template_Board
    {
        /// <summary>
        /// Unique identification number for a board.
        /// </summary>
        [JsonProperty("partNumber")]
        public int PartNumber { get; set; }
        /// <summary>
        /// Board model name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Type of signals coming from the board.
        /// </summary>
        [JsonProperty("signalMap")]
        public Template_BoardSignalMap SignalMap { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Template_Board()
        {

        }
    }

    /// <summary>
    /// Container for the signal type of a specific board.
    /// </summary>
    [Serializable]
    public class Template_BoardSignalMap
    {
        /// <summary>
        /// Alarm signal maps.
        /// </summary>
        [JsonProperty("alarm")]
        public Template_SignalMap Alarm { get; set; }
        /// <summary>
        /// Tamper signal map.
        /// </summary>
        [JsonProperty("tamper")]
        public Template_SignalMap Tamper { get; set; }
        /// <summary>
        /// Fault signal map.
        /// </summary>
        [JsonProperty("fault")]
        public Template_SignalMap Fault { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Template_BoardSignalMap()
        {

        }

        /// <summary>
        /// Initialize the three subsections with new objects.
        /// </summary>
        public void Init()
        {
            // All three maps are created before any of them is initialised. Each one's Init then
            // fills its 15 signals.
            Alarm = new Template_SignalMap();
            Tamper = new Template_SignalMap();
            Fault = new Template_SignalMap();
            Alarm.Init();
            Tamper.Init();
            Fault.Init();
        }

        /// <summary>
        /// Compare two objects of the same type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>positive=equal; negative=different</returns>
        public bool Equals(Template_BoardSignalMap other)
        {
            // A null argument is never equal.
            if(other == null) { return false; }

            // A missing section is equal only to a missing section on the other side.
            if (MapEquals(Alarm, other.Alarm) &&
                MapEquals(Tamper, other.Tamper) &&
                MapEquals(Fault, other.Fault))
            {
                return true;
            }
            return false;
        }

        private static bool MapEquals(Template_SignalMap map, Template_SignalMap other)
        {
            return map == null ? other == null : map.Equals(other);
        }

        /// <summary>
        /// Returns a signal description based on the type of alarm and the signal that generated it
        /// </summary>
        /// <param name="type"></param>
        /// <param name="level"></param>
        /// <returns>null or empty string=missing description or signal or type of alarm</returns>
        public string GetLevel(SignalType type, ushort level)
        {
            try
            {
                // Any type not handled here falls through to an empty string.
                switch (type)
                {
                    // A missing section gives "". A present section with an empty slot gives that
                    // slot's Description, which may be null.
                    case SignalType.alarm: return Alarm != null ? Alarm.GetLevel(level) : "";
                    case SignalType.tamper: return Tamper != null ? Tamper.GetLevel(level) : "";
                    case SignalType.fault: return Fault != null ? Fault.GetLevel(level) : "";
                }

            }
            catch(Exception ex)
            {
                // Exceptions are written to the console and swallowed, so callers always get a
                // string or null, never an exception.
                Console.Write(ex.ToString());
            }
            return "";
        }
    }
}
