/*
 * Builds the protobuf file descriptor that describes the HeroTalent message and its
 * HeroTalent_ARRAY list wrapper, and exposes it through Descriptor. The static constructor runs
 * before Descriptor is first read, so callers get a descriptor that is already built.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

public static class HeroTalentReflection {
  #region Descriptor
  /// <summary>File descriptor for the hero talent proto file.</summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned only by the static constructor and read back by Descriptor.
  /// </summary>
  private static pbr::FileDescriptor descriptor;
  static HeroTalentReflection() {
    // The Base64 text decodes to the serialized descriptor bytes.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cht4bHN4X3Byb3RvL0hlcm9UYWxlbnQucHJvdG8SCnVGcmFtZXdvcmsihgIK",
          "Ckhlcm9UYWxlbnQSCgoCSWQYASABKAUSDAoETmFtZRgCIAEoCRITCgtEZXNj",
          "cmlwdGlvbhgDIAEoCRIMCgRJY29uGAQgASgJEhAKCEhlcm9UeXBlGAUgASgF",
          "EhUKDUhlcm9TdGFyTGV2ZWwYBiABKAUSFQoNUG9pbnRQb3NpdGlvbhgHIAEo",
          "BRIQCghQcmVQb2ludBgIIAMoBRITCgtDb3N0Q2FyZE51bRgJIAEoBRIXCg9T",
          "dHJlbmd0aEltcHJvdmUYCiABKAUSFgoOU3RhbWluYUltcHJvdmUYCyABKAUS",
          "FAoMU2tpbGxHZXRHcm93GAwgASgFEg0KBVBvd2VyGA0gASgFIjkKEEhlcm9U",
          "YWxlbnRfQVJSQVkSJQoFaXRlbXMYASADKAsyFi51RnJhbWV3b3JrLkhlcm9U",
          "YWxlbnRiBnByb3RvMw=="));
    // No dependency descriptors are passed. Each GeneratedClrTypeInfo links one message to its C#
    // class and parser, and lists the property names in field order, for example the single
    // "Items" for the array wrapper.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.HeroTalent), global::UFramework.HeroTalent.Parser, new[]{ "Id", "Name", "Description", "Icon", "HeroType", "HeroStarLevel", "PointPosition", "PrePoint", "CostCardNum", "StrengthImprove", "StaminaImprove", "SkillGetGrow", "Power" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.HeroTalent_ARRAY), global::UFramework.HeroTalent_ARRAY.Parser, new[]{ "Items" }, null, null, null)
        }));
  }
  #endregion
}

}

#endregion Designer generated code
