/*
 * Builds the protobuf file descriptor for the Story messages once, in the static constructor, and
 * exposes it through the Descriptor property. The Base64 descriptor bytes are decoded and bound to
 * the Story and Story_ARRAY CLR types with their parsers and property names, so reflection over
 * those messages goes through this descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information of the Story messages</summary>
  public static class StoryReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs before any static member is first used, so Descriptor is already set when a caller
    /// reads it.
    /// </summary>
    static StoryReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZ4bHN4X3Byb3RvL1N0b3J5LnByb3RvEgp1RnJhbWV3b3JrIkcKBVN0b3J5",
            "EgoKAklkGAEgASgFEhAKCFJvbGVOYW1lGAIgASgJEg8KB0V4cGxhaW4YAyAB",
            "KAkSDwoHUm9sZVBpYxgEIAEoCSIvCgtTdG9yeV9BUlJBWRIgCgVpdGVtcxgB",
            "IAMoCzIRLnVGcmFtZXdvcmsuU3RvcnliBnByb3RvMw=="));
      // The empty array means no dependency files. The trailing nulls mean neither message
      // declares oneofs, nested enums or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Story), global::UFramework.Story.Parser, new[]{ "Id", "RoleName", "Explain", "RolePic" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Story_ARRAY), global::UFramework.Story_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
