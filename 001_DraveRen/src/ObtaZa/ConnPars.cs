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
    public string Server { get; set; }
    public bool OSAuth { get; set; }
    public string User { get; set; }
    public string Password { get; set; }
    public string Database { get; set; }
  }
}
