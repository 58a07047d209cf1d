/*
 * A ConfigurationVM subtype that adds no members of its own and only gives the inherited shape a
 * distinct type.
 */
namespace Melvitia.Types.Cloud.Configuration.SgxSensor
{
    public class SgxSensorConfigurationPatchVM : ConfigurationVM
    {
    }
}
