// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform.Background): the service part of a plug-in
// and the event server's item status notice.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Background
{
    public abstract class BackgroundPlugin
    {
        public abstract void Init();
        public abstract void Close();
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }
    }

    /// <summary>
    /// Prints each item status change, one line, as the host's map would show it.
    /// </summary>
    public class EventServerControl
    {
        public static EventServerControl Instance { get; } = new EventServerControl();

        public void ItemStatusChanged(Item item)
        {
            Console.WriteLine("STATUS " + item.Name + " icon=" + item.MapIconKey);
        }
    }
}
