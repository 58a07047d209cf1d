/*
 * Holds an optional sending interval and channel configurations keyed by integer, the dictionary
 * starting empty rather than null.
 */
namespace Melvitia.Types.Cloud.Configuration
{
    using System.Collections.Generic;

    public class ConfigurationVM
    {
        public int? SendingInterval { get; set; }
        public Dictionary<int, ChannelConfigurationVM> Channels { get; set; }  = new Dictionary<int, ChannelConfigurationVM>();
    }
}
