/*
 * Builds the protobuf file descriptor for the PVESkillLevelup messages once, in the static
 * constructor, and exposes it through Descriptor. The embedded base64 bytes are decoded and paired
 * with type info that links each generated message class and its parser to its property names.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/PVESkillLevelup.proto</summary>
  public static class PVESkillLevelupReflection {
    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/PVESkillLevelup.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Non-null once read, because the static constructor assigns the field before any static
      // member can be accessed.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static PVESkillLevelupReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiB4bHN4X3Byb3RvL1BWRVNraWxsTGV2ZWx1cC5wcm90bxIKdUZyYW1ld29y",
            "ayI+Cg9QVkVTa2lsbExldmVsdXASCgoCSWQYASABKAUSDAoEQ29zdBgCIAEo",
            "BRIRCglQcm94eUl0ZW0YAyABKAUiQwoVUFZFU2tpbGxMZXZlbHVwX0FSUkFZ",
            "EioKBWl0ZW1zGAEgAygLMhsudUZyYW1ld29yay5QVkVTa2lsbExldmVsdXBi",
            "BnByb3RvMw=="));
      // Passes an empty dependency array and registers both message classes with their parsers and
      // property names, so reflection can map descriptor fields to the generated properties.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVESkillLevelup), global::UFramework.PVESkillLevelup.Parser, new[]{ "Id", "Cost", "ProxyItem" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVESkillLevelup_ARRAY), global::UFramework.PVESkillLevelup_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion
  }
}
