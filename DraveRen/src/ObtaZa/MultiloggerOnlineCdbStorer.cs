/*
 * Keeps the connection string it is constructed with in a read-only field.
 */
namespace Melvitia.ObtaZa
{
  public class MultiloggerOnlineCdbStorer
  {
    readonly string connStr;

    public MultiloggerOnlineCdbStorer(string connStr)
    {
      this.connStr = connStr;
    }
  }
}
