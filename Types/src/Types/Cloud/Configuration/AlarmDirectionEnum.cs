/*
 * Two directions, less and greater, with fixed numbers 0 and 1 so that stored values keep their
 * meaning.
 */
namespace Melvitia.Types.Cloud.Configuration
{
    public enum AlarmDirectionEnum
    {
        LESS = 0,
        GREATER = 1
    }
}
