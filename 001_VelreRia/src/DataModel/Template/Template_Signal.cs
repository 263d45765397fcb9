using Newtonsoft.Json;

namespace VelreRia.DataModel.Template
{
    /// <summary>
    /// Container for the description of one signal type.
    /// </summary>
    public class Template_Signal
    {
        /// <summary>
        /// Signal description value.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Template_Signal()
        {

        }

        /// <summary>
        /// Compare two objects of the same type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>positive=equal; negative=different</returns>
        public bool Equals(Template_Signal other)
        {
            if(other == null) { return false; }

            // A null and an empty description count as equal. For example, null versus "" gives
            // true.
            if (string.IsNullOrEmpty(Description) && string.IsNullOrEmpty(other.Description))
            { return true; }

            // This is an ordinal, case-sensitive string comparison.
            if (Description == other.Description)
            { return true; }

            return false;
        }
    }
}
