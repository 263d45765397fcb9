/*
 * Lists three signal kinds, alarm, tamper and fault, which take the implicit values 0 to 2.
 */
namespace VelreRia.DataModel.Template
{
    public enum SignalType { alarm, tamper, fault }
}
