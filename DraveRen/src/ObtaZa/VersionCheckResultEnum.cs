/*
 * The three results of comparing the application version with the database version: older, equal
 * or newer.
 */
namespace Melvitia.ObtaZa
{
  public enum VersionCheckResultEnum
  {
    AppVerOlderThenDbVer,
    Equals,
    AppVerNewerThenDbVer
  }
}
