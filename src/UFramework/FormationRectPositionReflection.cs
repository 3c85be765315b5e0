/*
 * Builds, once, the protobuf file descriptor for the FormationRectPosition schema and exposes it
 * through Descriptor. The static constructor decodes embedded descriptor bytes and links them to
 * two generated message types: FormationRectPosition with fields Id and Pos, and
 * FormationRectPosition_ARRAY with Items.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/FormationRectPosition.proto</summary>
  public static class FormationRectPositionReflection {

    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/FormationRectPosition.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has already run by the time this getter executes, so the value is
      // never null here.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static FormationRectPositionReflection() {
      // The concatenated base64 text is the serialized schema; its pieces must stay in order and
      // unchanged, or decoding or descriptor building fails.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZ4bHN4X3Byb3RvL0Zvcm1hdGlvblJlY3RQb3NpdGlvbi5wcm90bxIKdUZy",
            "YW1ld29yayIwChVGb3JtYXRpb25SZWN0UG9zaXRpb24SCgoCSWQYASABKAkS",
            "CwoDUG9zGAIgASgJIk8KG0Zvcm1hdGlvblJlY3RQb3NpdGlvbl9BUlJBWRIw",
            "CgVpdGVtcxgBIAMoCzIhLnVGcmFtZXdvcmsuRm9ybWF0aW9uUmVjdFBvc2l0",
            "aW9uYgZwcm90bzM="));
      // The empty array means the schema has no dependency files. Each field-name list must follow
      // the declared field order, since reflection binds names to generated properties by
      // position.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData, new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.FormationRectPosition), global::UFramework.FormationRectPosition.Parser, new[]{ "Id", "Pos" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.FormationRectPosition_ARRAY), global::UFramework.FormationRectPosition_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
