using VelreRia.DataModel.Template;
using Newtonsoft.Json;

namespace VelreRia.Model.Project
{
    /// <summary>
    /// Container for a board and the relative signal map.
    /// </summary>
    public class Project_Board
    {
        /// <summary>
        /// PartNumber of the board. Used to recall the correct signal map.
        /// </summary>
        [JsonProperty("partNumber")]
        public int PartNumber { get; set; }
        /// <summary>
        /// Model name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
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
        public Project_Board()
        {

        }

        /// <summary>
        /// Used when the template does not contain the specific board.
        /// </summary>
        /// <param name="partNumber"></param>
        public void TemplateNotExist(int partNumber)
        {
            // This is a fallback when no template board matches partNumber. It gives the board a
            // map whose 15 signals exist but have null descriptions, so lookups return null
            // instead of throwing.
            PartNumber = partNumber;
            Name = "Template not found";
            TemplateSignalMap = new Template_BoardSignalMap();
            // Init must follow the assignment, because the new map's Alarm, Tamper and Fault are
            // null until it runs.
            TemplateSignalMap.Init();
        }
    }
}
