/*
 * An enum with no named members; the example passes (SourceTypeEnum)1 when it inserts a source.
 */
namespace Melvitia.Types
{
    public enum SourceTypeEnum
    {
    }
}
