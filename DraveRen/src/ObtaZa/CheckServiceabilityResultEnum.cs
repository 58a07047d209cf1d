/*
 * Defines three levels of availability, from none to read and write, and maps each level to
 * display text from StrLocal.
 */
using System;

namespace Melvitia.ObtaZa
{
    /// <summary>
    /// unavailable is value 0, so a field of this type that is never set reads as unavailable.
    /// </summary>
    public enum CheckServiceabilityResult
    {
        unavailable,
        availableForReadOnly,
        availableForReadWrite
    }

    public static class CheckServiceabilityResultExtensions
    {
        public static string ToFriendlyString(this CheckServiceabilityResult me)
        {
            switch (me)
            {
                case CheckServiceabilityResult.unavailable: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenUnavailable; 
                case CheckServiceabilityResult.availableForReadOnly: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenAvailableForReadOnly; 
                case CheckServiceabilityResult.availableForReadWrite: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenAvailableForReadWrite;
                // An undefined value, for example one cast from 3, returns an empty string.
                default: return String.Empty; 
            }
        }

    }
}
