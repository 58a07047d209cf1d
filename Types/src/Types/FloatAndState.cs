/*
 * Pairs a float reading with a FloatStateEnum that says whether the number is a real value or one
 * of the error states.
 */
namespace Melvitia.Types
{
    using Melvitia.Utils.ConvertUtils;

    public class FloatAndState
    {
        public float Value { get; set; }
        public FloatStateEnum State { get; set; }
    }
}
