/*
 * Pairs an id string with a name string in public fields, both assigned by the single constructor.
 */
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;

namespace WelvaZa.Background
{
    public class WelvaZaZone
    {
        public string id;
        public string name;
        public WelvaZaZone(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }
}
