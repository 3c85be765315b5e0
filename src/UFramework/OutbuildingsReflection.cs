/*
 * Builds the protobuf file descriptor for the Outbuildings message and its Outbuildings_ARRAY
 * wrapper once per process, and exposes it through a static property. The static constructor
 * decodes embedded descriptor bytes and links them to the CLR types and their parsers, so protobuf
 * reflection can map fields to properties.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {
  
  /// <summary>Holder for reflection information generated from velladex_proto/Outbuildings.proto</summary>
  public static class OutbuildingsReflection {

    #region Descriptor
    /// <summary>File descriptor for velladex_proto/Outbuildings.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor, which the runtime runs before Descriptor is first
    /// read, so the getter never returns it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static OutbuildingsReflection() {
      // The concatenated Base64 pieces are decoded into the serialized descriptor bytes before
      // parsing.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch14bHN4X3Byb3RvL091dGJ1aWxkaW5ncy5wcm90bxIKdUZyYW1ld29yayLX",
            "AQoMT3V0YnVpbGRpbmdzEgoKAklkGAEgASgFEg4KBlR5cGVJZBgCIAEoBRIN",
            "CgVMZXZlbBgDIAEoBRIMCgROYW1lGAQgASgJEhMKC0Rlc2NyaXB0aW9uGAUg",
            "ASgJEgwKBEljb24YBiABKAkSDAoEUmFyZRgHIAEoBRIMCgRTb3J0GAggASgF",
            "EhQKDE1hdGVyaWFsQ29zdBgJIAEoBRIUCgxNYXRlcmlhbEdhaW4YCiABKAUS",
            "EAoIR3JvdXBNYXgYCyABKAUSEQoJRnVuY3Rpb25zGAwgASgJIj0KEk91dGJ1",
            "aWxkaW5nc19BUlJBWRInCgVpdGVtcxgBIAMoCzIYLnVGcmFtZXdvcmsuT3V0",
            "YnVpbGRpbmdzYgZwcm90bzM="));
      // The empty array declares no dependency files. Each property-name list must follow its
      // message's field order. The nulls mean no oneofs, enums or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Outbuildings), global::UFramework.Outbuildings.Parser, new[]{ "Id", "TypeId", "Level", "Name", "Description", "Icon", "Rare", "Sort", "MaterialCost", "MaterialGain", "GroupMax", "Functions" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Outbuildings_ARRAY), global::UFramework.Outbuildings_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }

}

#endregion Designer generated code
