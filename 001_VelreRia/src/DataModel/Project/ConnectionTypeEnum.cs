/*
 * Lists the two connection transports, TCP and UDP, which take the implicit values 0 and 1.
 */
using VelreRia.DataModel.Template;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VelreRia.DataModel.Project
{
    public enum ConnectionTypeEnum { TCP, UDP }
}
