/*
 * Lists the outcomes of checking a SQL Server connection and turns each one into display text from
 * StrLocal.
 */
using System;

namespace Melvitia.ObtaZa
{
    /// <summary>
    /// Ok is member 0, so a field of this type that is never assigned reads as Ok.
    /// </summary>
    public enum CheckConnectionToSqlServerResultEnum
    {
        Ok,
        UnableToLogIn,
        DBServerUnreachable,
        OldNotSupportedVersionOfSQLServer
    }

    public static class CheckConnectionToSqlServerResultEnumExtensions
    {
        public static string ToFriendlyString(this CheckConnectionToSqlServerResultEnum me)
        {
            switch (me)
            {
                case CheckConnectionToSqlServerResultEnum.Ok: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenOk; 
                case CheckConnectionToSqlServerResultEnum.OldNotSupportedVersionOfSQLServer: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenUnsupportedVersion; 
                case CheckConnectionToSqlServerResultEnum.UnableToLogIn: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenUnableToLogIn; 
                case CheckConnectionToSqlServerResultEnum.DBServerUnreachable: return Melvitia.ObtaZa.Resources.StrLocal.FixDraveRenServerUnreachable;
                // Values beyond the four members, for example one cast from 4, map to an empty
                // string.
                default: return String.Empty; 
            }
        }

    }
}
