/*
 * Pairs a Sigfox identifier string with a configuration patch for that sensor.
 */
namespace Melvitia.Types.Cloud.Configuration.SgxSensor
{
    public class SgxSensorConfigurationFromSW
    {
        public string SigfoxId { get; set; }
        public SgxSensorConfigurationPatchVM Configuration { get; set; }
    }
}
