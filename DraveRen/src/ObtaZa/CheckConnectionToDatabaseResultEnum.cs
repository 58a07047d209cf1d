/*
 * Names the possible outcomes of checking access to a database and maps each one to a display
 * string from StrLocal, so callers can show a result without writing their own switch.
 */
using System;

namespace Melvitia.ObtaZa
{
    /// <summary>
    /// The members take the implicit values 0 to 4 in declared order, so inserting or reordering
    /// members changes the number behind every existing name.
    /// </summary>
    public enum CheckConnectionToDatabaseResultEnum
    {
        DbNotExistsOrNoRights,
        DbIsSystem,
        DbIsAccesibleButInsufficientRights,
        DbIsReadAccesible,
        DbIsReadWriteAccesible
    }

    public static class CheckConnectionToDatabaseResultEnumExtensions
    {
        public static string ToFriendlyString(this CheckConnectionToDatabaseResultEnum me)
        {
            switch (me)
            {
                case CheckConnectionToDatabaseResultEnum.DbNotExistsOrNoRights: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenNotExistsOrNoRights; 
                case CheckConnectionToDatabaseResultEnum.DbIsSystem: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenIsSystem; 
                case CheckConnectionToDatabaseResultEnum.DbIsAccesibleButInsufficientRights: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenIsAccesibleButInsufficientRights; 
                case CheckConnectionToDatabaseResultEnum.DbIsReadAccesible: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenIsReadAccesible; 
                case CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenIsReadWriteAccesible;
                // Any value outside the five named members, such as one cast from 9, yields an
                // empty string instead of throwing.
                default: return String.Empty; 
            }
        }

    }
}
