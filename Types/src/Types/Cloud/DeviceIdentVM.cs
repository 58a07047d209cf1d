/*
 * Identifies a device by series number and key string.
 */
namespace Melvitia.Types.Cloud
{
    using System;

    public class DeviceIdentVM
    {
        public int SerieId { get; set; }
        public string KeyIdent { get; set; }

        /// <summary>
        /// Series 1 alone strips leading zeros: "00123" gives "123" and "000" gives an empty
        /// string. For series 1, a null KeyIdent throws.
        /// </summary>
        public string KeyIdentModify
        {
            get
            {
                if(this.SerieId == 1)
                {
                    return this.KeyIdent.TrimStart('0');
                }
                return this.KeyIdent;
            }
        }
    }
}
