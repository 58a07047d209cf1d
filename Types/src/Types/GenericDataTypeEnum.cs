/*
 * An enum with no named members; values reach it as integer casts, such as (GenericDataTypeEnum)1
 * in the example.
 */
namespace Melvitia.Types
{
    public enum GenericDataTypeEnum
    {
    }
}
