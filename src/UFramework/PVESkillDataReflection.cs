/*
 * Builds the protobuf FileDescriptor that links the PVESkillData message and its
 * PVESkillData_ARRAY wrapper to their CLR types and parsers, and exposes it through the read-only
 * Descriptor property. The static constructor decodes a Base64 descriptor blob and registers both
 * types, so the descriptor is ready before Descriptor is first read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/PVESkillData.proto</summary>
  public static class PVESkillDataReflection {
    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, on first use of the class; an empty dependency array is passed, so this
    /// descriptor is built without references to any other file descriptors.
    /// </summary>
    static PVESkillDataReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch14bHN4X3Byb3RvL1BWRVNraWxsRGF0YS5wcm90bxIKdUZyYW1ld29yayK3",
            "AQoMUFZFU2tpbGxEYXRhEgoKAklkGAEgASgFEg8KB1NraWxsSWQYAiABKAUS",
            "EgoKU2tpbGxMZXZlbBgDIAEoBRIQCghDb29sRG93bhgEIAEoCRISCgpTa2ls",
            "bFZhbHVlGAUgAygMEhIKClRhcmdldFR5cGUYBiADKAUSEwoLVGFyZ2V0VmFs",
            "dWUYByADKAUSEgoKRWZmZWN0VHlwZRgIIAMoBRITCgtFZmZlY3RWYWx1ZRgJ",
            "IAMoBSI9ChJQVkVTa2lsbERhdGFfQVJSQVkSJwoFaXRlbXMYASADKAsyGC51",
            "RnJhbWV3b3JrLlBWRVNraWxsRGF0YWIGcHJvdG8z"));
      // Each name array is matched to the decoded message's fields by position, so its order must
      // follow the field order; the null arguments mean neither message declares oneofs, nested
      // enums or nested types, and the outer null means no top-level enums.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVESkillData), global::UFramework.PVESkillData.Parser, new[]{ "Id", "SkillId", "SkillLevel", "CoolDown", "SkillValue", "TargetType", "TargetValue", "EffectType", "EffectValue" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVESkillData_ARRAY), global::UFramework.PVESkillData_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
