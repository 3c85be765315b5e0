/*
 * Supplies the reflection descriptor for the PVPSkill message and its PVPSkill_ARRAY list wrapper,
 * built once by the static constructor from an embedded base64 descriptor. Google.Protobuf uses it
 * to map the eleven listed property names onto PVPSkill and the single Items property onto the
 * array type.
 */
namespace UFramework {
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::Google.Protobuf;
  using global::Google.Protobuf.Reflection;
  using pbr = global::Google.Protobuf.Reflection;
  /// <summary>Holder for reflection information generated from xlsx_proto/PVPSkill.proto</summary>
  public static class PVPSkillReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and exposed without a setter, so the descriptor
    /// stays fixed for the life of the process.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this before any static member is used. If decoding or building fails, the
    /// type initializer throws and every later access to the class fails as well.
    /// </summary>
    static PVPSkillReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chl4bHN4X3Byb3RvL1BWUFNraWxsLnByb3RvEgp1RnJhbWV3b3JrIuQBCghQ",
            "VlBTa2lsbBIOCgZUeXBlSWQYASABKAUSDQoFTGV2ZWwYAiABKAUSGAoQVHJp",
            "Z2dlckNvbmRpdGlvbhgDIAEoBRIUCgxUcmlnZ2VyVmFsdWUYBCABKAUSEgoK",
            "U2tpbGxWYWx1ZRgFIAMoCRISCgpUYXJnZXRUeXBlGAYgAygFEhMKC1Rhcmdl",
            "dFZhbHVlGAcgAygFEhIKCkVmZmVjdFR5cGUYCCADKAUSEwoLRWZmZWN0VmFs",
            "dWUYCSADKAUSEAoIQ29vbERvd24YCiABKAUSEQoJVGV4dFBhcmFtGAsgASgJ",
            "IjUKDlBWUFNraWxsX0FSUkFZEiMKBWl0ZW1zGAEgAygLMhQudUZyYW1ld29y",
            "ay5QVlBTa2lsbGIGcHJvdG8z"));
      // The null first argument registers no file-level enums. In each message entry, the trailing
      // nulls declare no oneofs, nested enums or nested messages, and the names line up with the
      // fields by position.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(
          descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVPSkill), global::UFramework.PVPSkill.Parser, new[]{ "TypeId", "Level", "TriggerCondition", "TriggerValue", "SkillValue", "TargetType", "TargetValue", "EffectType", "EffectValue", "CoolDown", "TextParam" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVPSkill_ARRAY), global::UFramework.PVPSkill_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}
