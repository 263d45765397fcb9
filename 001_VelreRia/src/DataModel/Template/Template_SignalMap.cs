using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreRia.DataModel.Template
{
    /// <summary>
    /// Contains the description of all signals of the same type of a specific board.
    /// </summary>
    public class Template_SignalMap
    {
        /// <summary>
        /// Description of the signal 1.
        /// </summary>
        [JsonProperty("1")]
        public Template_Signal Signal1 { get; set; }
        /// <summary>
        /// Description of the signal 2.
        /// </summary>
        [JsonProperty("2")]
        public Template_Signal Signal2 { get; set; }
        /// <summary>
        /// Description of the signal 3.
        /// </summary>
        [JsonProperty("3")]
        public Template_Signal Signal3 { get; set; }
        /// <summary>
        /// Description of the signal 4.
        /// </summary>
        [JsonProperty("4")]
        public Template_Signal Signal4 { get; set; }
        /// <summary>
        /// Description of the signal 5.
        /// </summary>
        [JsonProperty("5")]
        public Template_Signal Signal5 { get; set; }
        /// <summary>
        /// Description of the signal 6.
        /// </summary>
        [JsonProperty("6")]
        public Template_Signal Signal6 { get; set; }
        /// <summary>
        /// Description of the signal 7.
        /// </summary>
        [JsonProperty("7")]
        public Template_Signal Signal7 { get; set; }
        /// <summary>
        /// Description of the signal 8.
        /// </summary>
        [JsonProperty("8")]
        public Template_Signal Signal8 { get; set; }
        /// <summary>
        /// Description of the signal 9.
        /// </summary>
        [JsonProperty("9")]
        public Template_Signal Signal9 { get; set; }
        /// <summary>
        /// Description of the signal 10.
        /// </summary>
        [JsonProperty("10")]
        public Template_Signal Signal10 { get; set; }
        /// <summary>
        /// Description of the signal 11.
        /// </summary>
        [JsonProperty("11")]
        public Template_Signal Signal11 { get; set; }
        /// <summary>
        /// Description of the signal 12.
        /// </summary>
        [JsonProperty("12")]
        public Template_Signal Signal12 { get; set; }
        /// <summary>
        /// Description of the signal 13.
        /// </summary>
        [JsonProperty("13")]
        public Template_Signal Signal13 { get; set; }
        /// <summary>
        /// Description of the signal 14.
        /// </summary>
        [JsonProperty("14")]
        public Template_Signal Signal14 { get; set; }
        /// <summary>
        /// Description of the signal 15.
        /// </summary>
        [JsonProperty("15")]
        public Template_Signal Signal15 { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Template_SignalMap()
        {

        }

        /// <summary>
        /// Initialize all the signals description.
        /// </summary>
        public void Init()
        {
            try
            {
                // Each slot gets an object with a null Description. Equals and GetLevel then work
                // on every slot without null checks.
                Signal1 = new Template_Signal();
                Signal2 = new Template_Signal();
                Signal3 = new Template_Signal();
                Signal4 = new Template_Signal();
                Signal5 = new Template_Signal();
                Signal6 = new Template_Signal();
                Signal7 = new Template_Signal();
                Signal8 = new Template_Signal();
                Signal9 = new Template_Signal();
                Signal10 = new Template_Signal();
                Signal11 = new Template_Signal();
                Signal12 = new Template_Signal();
                Signal13 = new Template_Signal();
                Signal14 = new Template_Signal();
                Signal15 = new Template_Signal();
            }
            catch (Exception ex)
            {
                Console.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Returns a list of all the signals description.
        /// </summary>
        /// <returns></returns>
        public List<Template_Signal> GetListSignal()
        {
            // List index 0 holds Signal1, so index i holds signal i + 1. Entries are null where a
            // slot was never set or deserialised.
            return new List<Template_Signal>
            {Signal1, Signal2, Signal3, Signal4, Signal5, Signal6, Signal7, Signal8,
                Signal9, Signal10, Signal11, Signal12, Signal13, Signal14, Signal15
            };
        }

        /// <summary>
        /// Compare two objects of the same type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>positive=equal; negative=different</returns>
        public bool Equals(Template_SignalMap other)
        {
            // A null argument is never equal.
            if(other == null) { return false; }

            // A null signal is equal only to a null signal on the other side.
            if (SignalEquals(Signal1, other.Signal1) &&
                SignalEquals(Signal2, other.Signal2) &&
                SignalEquals(Signal3, other.Signal3) &&
                SignalEquals(Signal4, other.Signal4) &&
                SignalEquals(Signal5, other.Signal5) &&
                SignalEquals(Signal6, other.Signal6) &&
                SignalEquals(Signal7, other.Signal7) &&
                SignalEquals(Signal8, other.Signal8) &&
                SignalEquals(Signal9, other.Signal9) &&
                SignalEquals(Signal10, other.Signal10) &&
                SignalEquals(Signal11, other.Signal11) &&
                SignalEquals(Signal12, other.Signal12) &&
                SignalEquals(Signal13, other.Signal13) &&
                SignalEquals(Signal14, other.Signal14) &&
                SignalEquals(Signal15, other.Signal15))
            {
                return true;
            }
            return false;
        }

        private static bool SignalEquals(Template_Signal signal, Template_Signal other)
        {
            return signal == null ? other == null : signal.Equals(other);
        }

        /// <summary>
        /// Returns a signal description
        /// </summary>
        /// <param name="level"></param>
        /// <returns>null or empty string=missing description or signal</returns>
        public string GetLevel(ushort level)
        {
            try
            {
                // Valid levels are 1 to 15. Level 0 and anything above 15 return "".
                switch (level)
                {
                    case 1: return Signal1 != null ? Signal1.Description : "";
                    case 2: return Signal2 != null ? Signal2.Description : "";
                    case 3: return Signal3 != null ? Signal3.Description : "";
                    case 4: return Signal4 != null ? Signal4.Description : "";
                    case 5: return Signal5 != null ? Signal5.Description : "";
                    case 6: return Signal6 != null ? Signal6.Description : "";
                    case 7: return Signal7 != null ? Signal7.Description : "";
                    case 8: return Signal8 != null ? Signal8.Description : "";
                    case 9: return Signal9 != null ? Signal9.Description : "";
                    case 10: return Signal10 != null ? Signal10.Description : "";
                    case 11: return Signal11 != null ? Signal11.Description : "";
                    case 12: return Signal12 != null ? Signal12.Description : "";
                    case 13: return Signal13 != null ? Signal13.Description : "";
                    case 14: return Signal14 != null ? Signal14.Description : "";
                    case 15: return Signal15 != null ? Signal15.Description : "";
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged to the console and swallowed, and the method then returns
                // "".
                Console.Write(ex.ToString());
            }
            return "";
        }
    }
}
