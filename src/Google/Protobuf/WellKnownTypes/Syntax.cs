/*
 * Which protobuf syntax a definition uses: proto2 is 0 and the default, and proto3 is 1.
 */
namespace Google.Protobuf.WellKnownTypes
{
    public enum Syntax
    {
        [Google.Protobuf.Reflection.OriginalName("SYNTAX_PROTO2")] Proto2 = 0,
        [Google.Protobuf.Reflection.OriginalName("SYNTAX_PROTO3")] Proto3 = 1
    }
}
