/*
 * Adds user recalculation settings keyed by byte to the device identity inherited from
 * DeviceIdentVM.
 */
using System.Collections.Generic;

namespace Melvitia.Types.Cloud.Configuration
{
    public class DeviceUserRecalculationVM : DeviceIdentVM
    {
        public Dictionary<byte, UserRecalculationVM> UserRecalculationChannels { get; set; } = new Dictionary<byte, UserRecalculationVM>();
    }
}
