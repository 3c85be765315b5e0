/*
 * Builds the protobuf file descriptor for the TargetType and TargetType_ARRAY messages and exposes
 * it through Descriptor. The static constructor decodes the embedded descriptor bytes, then binds
 * each message to its CLR type, parser and property names.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/TargetType.proto</summary>
  public static class TargetTypeReflection {

    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/TargetType.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // C# runs the static constructor before this getter's first use, so callers get the built
      // descriptor rather than the field's default null.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static TargetTypeReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cht4bHN4X3Byb3RvL1RhcmdldFR5cGUucHJvdG8SCnVGcmFtZXdvcmsiPgoK",
            "VGFyZ2V0VHlwZRIUCgxUYXJnZXRUeXBlSWQYASABKAUSDgoGdHlwZWlkGAIg",
            "ASgFEgoKAmlkGAMgASgFIjkKEFRhcmdldFR5cGVfQVJSQVkSJQoFaXRlbXMY",
            "ASADKAsyFi51RnJhbWV3b3JrLlRhcmdldFR5cGViBnByb3RvMw=="));
      // The empty array declares no imported proto files. The two type entries match the messages
      // in the decoded bytes by position, and each name list matches its message's fields by
      // position.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.TargetType), global::UFramework.TargetType.Parser, new[]{ "TargetTypeId", "Typeid", "Id" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.TargetType_ARRAY), global::UFramework.TargetType_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
