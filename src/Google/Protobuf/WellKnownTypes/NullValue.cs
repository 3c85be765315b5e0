/*
 * Single-member enum that protobuf's Value type uses to represent a JSON null.
 */
namespace Google.Protobuf.WellKnownTypes
{
    public enum NullValue
    {
        [Google.Protobuf.Reflection.OriginalName("NULL_VALUE")] NullValue = 0
    }
}
