/*
 * Connection settings: server, whether OS authentication is used, user, password and database,
 * with strings empty by default and ServerType defaulting to userdefDatabase.
 */
namespace Melvitia.ObtaZa
{
  public enum ServerTypeEnum
  {
    userdefDatabase,
    sysdefDatabase
  }

  public class ConnPars
  {
    public ServerTypeEnum ServerType { get; set; }
    public string Server { get; set; } = string.Empty;
    public bool OSAuth { get; set; }
    public string User { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string Database { get; set; } = string.Empty;
  }
}
