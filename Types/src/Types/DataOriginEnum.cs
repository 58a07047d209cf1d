/*
 * An enum with no named members; callers cast plain integers to it, as the example does with 1.
 */
namespace Melvitia.Types
{
    public enum DataOriginEnum
    {
    }
}
