// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform.Data): the event that a plug-in raises.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>
    /// Holds only these fields, whereas the SDK's event header carries more, such as the priority.
    /// </summary>
    public class EventHeader
    {
        public Guid ID { get; set; }
        public string Class { get; set; }
        public string Type { get; set; }
        public DateTime Timestamp { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public EventSource Source { get; set; }
        public string CustomTag { get; set; }
    }

    public class EventSource
    {
        public FQID FQID { get; set; }
        public string Name { get; set; }
    }

    public class AnalyticsEvent
    {
        public EventHeader EventHeader { get; set; }
        public ReferenceList ReferenceList { get; set; }
    }

    public class ReferenceList : List<Reference>
    {
    }

    public class Reference
    {
        public FQID FQID { get; set; }
    }
}
