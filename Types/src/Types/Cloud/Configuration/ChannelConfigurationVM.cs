/*
 * Gathers one channel's nullable settings, an optional user recalculation and its alarms keyed by
 * integer.
 */
namespace Melvitia.Types.Cloud.Configuration
{
    using System.Collections.Generic;

    public class ChannelConfigurationVM
    {
        public bool? Enabled { get; set; }
        public int? BinModeL { get; set; }
        public int? BinModeH { get; set; }
        public int? SuppressChanges { get; set; }
        public int? BinInputType { get; set; }
        public UserRecalculationVM UserRecalculation { get; set; }
        /// <summary>
        /// Starts empty rather than null, so alarms can be added straight away.
        /// </summary>
        public Dictionary<int, AlarmConfigurationVM> Alarms { get; set; } = new Dictionary<int, AlarmConfigurationVM>();

    }
}
