/*
 * Builds the protobuf file descriptor for the PvpSkillBuff messages once, when the class is first
 * used, and exposes it through a static property. The static constructor decodes embedded base64
 * bytes and passes them to FromGeneratedCode with no imported files. It also binds each message to
 * its CLR type, parser and property names.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/PvpSkillBuff.proto</summary>
  public static class PvpSkillBuffReflection {
    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/PvpSkillBuff.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The runtime runs the static constructor before this getter's first use, so any successful
      // read sees the built descriptor.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static PvpSkillBuffReflection() {
      // string.Concat joins the chunks first; decoding them yields the serialized descriptor
      // bytes.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch14bHN4X3Byb3RvL1B2cFNraWxsQnVmZi5wcm90bxIKdUZyYW1ld29yayLv",
            "AQoMUHZwU2tpbGxCdWZmEgoKAklkGAEgASgFEhEKCUJ1ZmZWYWx1ZRgCIAMo",
            "CRISCgpUYXJnZXRUeXBlGAMgAygFEhMKC1RhcmdldFZhbHVlGAQgAygFEhIK",
            "CkJ1ZmZFZmZlY3QYBSABKAUSDQoFdmFsdWUYBiABKAUSEAoIRHVyYXRpb24Y",
            "ByABKAUSEAoISW50ZXJ2YWwYCCABKAUSEQoJT3Zlcmx5aW5nGAkgASgFEhEK",
            "CUFkZEVmZmVjdBgKIAEoCRIVCg1SZWxlYXNlRWZmZWN0GAsgASgJEhMKC09u",
            "c2V0RWZmZWN0GAwgASgJIj0KElB2cFNraWxsQnVmZl9BUlJBWRInCgVpdGVt",
            "cxgBIAMoCzIYLnVGcmFtZXdvcmsuUHZwU2tpbGxCdWZmYgZwcm90bzM="));
      // The outer null means no generated enums. Each message entry lists one property name per
      // field: twelve for PvpSkillBuff, one for the array wrapper.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PvpSkillBuff), global::UFramework.PvpSkillBuff.Parser, new[]{ "Id", "BuffValue", "TargetType", "TargetValue", "BuffEffect", "Value", "Duration", "Interval", "Overlying", "AddEffect", "ReleaseEffect", "OnsetEffect" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PvpSkillBuff_ARRAY), global::UFramework.PvpSkillBuff_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
