/*
 * Lists the outcomes of inspecting a database, from empty or unknown through corrupted to the
 * version comparisons, and maps each one to display text from StrLocal.
 */
using System;

namespace Melvitia.ObtaZa
{
    /// <summary>
    /// EmptyDb is value 0 and so the default, and IsObtaZaWithSameAppVerDbVer is the last member,
    /// with value 5.
    /// </summary>
    public enum CheckObtaZaResultEnum
    {
        EmptyDb,
        UnknownDb,
        CorruptedObtaZa,
        AppVerNewerThenDBVer,
        AppVerOlderThenDBVer,
        IsObtaZaWithSameAppVerDbVer
    }

    public static class CheckObtaZaResultEnumExtensions
    {
        public static string ToFriendlyString(this CheckObtaZaResultEnum me)
        {
            switch (me)
            {
                case CheckObtaZaResultEnum.IsObtaZaWithSameAppVerDbVer: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenIsWithSameAppVerDbVer;
                case CheckObtaZaResultEnum.AppVerNewerThenDBVer: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenAppVerGreaterThenDBVer;
                case CheckObtaZaResultEnum.AppVerOlderThenDBVer: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenAppVerLowerThenDBVer;
                case CheckObtaZaResultEnum.CorruptedObtaZa: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenCorrupted;
                case CheckObtaZaResultEnum.UnknownDb: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenUnknown;
                case CheckObtaZaResultEnum.EmptyDb: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenEmpty;
                // The cases run in reverse member order, which does not change any result; an
                // unnamed value such as one cast from 6 falls back to an empty string.
                default: return String.Empty; 
            }
        }

    }
}
