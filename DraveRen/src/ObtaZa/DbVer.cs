/*
 * A major.minor version pair whose text form is the two numbers joined by a dot, such as 16.1.
 */
namespace Melvitia.ObtaZa
{
  public class DbVer
  {
    public int Major { get; set; }
    public int Minor { get; set; }

    public override string ToString()
    {
      return string.Format("{0}.{1}", Major, Minor);
    }
  }
}
