/*
 * Builds the protobuf file descriptor that lets Google.Protobuf reflect over the PVETargetType
 * message and its PVETargetType_ARRAY wrapper. The static constructor decodes an embedded
 * serialized descriptor and registers both CLR types with their parsers and property names. The
 * Descriptor property then hands out that single shared instance.
 */
namespace UFramework {
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::Google.Protobuf;
  using global::Google.Protobuf.Reflection;
  using pbr = global::Google.Protobuf.Reflection;
  /// <summary>Holder for reflection information generated from xlsx_proto/PVETargetType.proto</summary>
  public static class PVETargetTypeReflection {

    #region Descriptor
    /// <summary>
    /// Reading this property runs the static constructor first, so it never returns before
    /// descriptor has been assigned.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static PVETargetTypeReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch54bHN4X3Byb3RvL1BWRVRhcmdldFR5cGUucHJvdG8SCnVGcmFtZXdvcmsi",
            "PgoNUFZFVGFyZ2V0VHlwZRIKCgJJZBgBIAEoBRIOCgZUeXBlSWQYAiABKAUS",
            "EQoJU3ViVHlwZUlkGAMgASgFIj8KE1BWRVRhcmdldFR5cGVfQVJSQVkSKAoF",
            "aXRlbXMYASADKAsyGS51RnJhbWV3b3JrLlBWRVRhcmdldFR5cGViBnByb3Rv",
            "Mw=="));
      // The empty dependency array means this descriptor imports no other proto files. The
      // property name arrays are matched to the encoded fields by position, so reordering them
      // would bind names to the wrong fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(
          descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVETargetType), global::UFramework.PVETargetType.Parser, new[]{ "Id", "TypeId", "SubTypeId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVETargetType_ARRAY), global::UFramework.PVETargetType_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}
