/*
 * The states a float reading can carry; the tests expect Undefinited to store the plain value and
 * every other state to store its own fixed code.
 */
namespace Melvitia.Utils.ConvertUtils
{
    public enum FloatStateEnum
    {
        Undefinited,
        Unsupported,
        ComputationError,
        OverRange,
        ChannelOff,
        UnderRange
    }
}
