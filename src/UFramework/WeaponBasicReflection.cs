/*
 * Builds a protobuf file descriptor once from embedded serialized bytes and exposes it for
 * reflection over the WeaponBasic message and its WeaponBasic_ARRAY wrapper, whose single field is
 * Items. The static constructor decodes the Base64 text and passes it to
 * FileDescriptor.FromGeneratedCode, along with type info that links each message class to its
 * parser and property names. Descriptor only returns the field that the constructor fills.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

public static class WeaponBasicReflection {

  #region Descriptor
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Set only by the static constructor. The runtime runs that constructor before Descriptor is
  /// first read, so readers never see it unset.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  static WeaponBasicReflection() {
    // The chunks are joined into one Base64 string before decoding. A malformed string would throw
    // here, and any later use of the class would then fail with TypeInitializationException.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
            "Chx4bHN4X3Byb3RvL1dlYXBvbkJhc2ljLnByb3RvEgp1RnJhbWV3b3JrIoIF",
            "CgtXZWFwb25CYXNpYxIKCgJJZBgBIAEoBRIMCgROYW1lGAIgASgJEhAKCERl",
            "c2NyaXB0GAMgASgJEhEKCU1vZGVsTmFtZRgEIAEoCRIQCghJY29uTmFtZRgF",
            "IAEoCRIUCgxXZWFwb25UeXBlSWQYBiABKAUSEAoIU3RyZW5ndGgYByABKAUS",
            "DwoHU3RhbWluYRgIIAEoBRISCgpTdHJlbmd0aFVwGAkgASgFEhEKCVN0YW1p",
            "bmFVcBgKIAEoBRIVCg1XZWFwb25Ta2lsbElkGAsgASgFEhAKCFBhcnRzSWQx",
            "GAwgASgFEhAKCFBhcnRzSWQyGA0gASgFEhAKCFBhcnRzSWQzGA4gASgFEhAK",
            "CFBhcnRzSWQ0GA8gASgFEhMKC1JhbmRvbUdyb3VwGBAgASgFEhEKCU1ha2VV",
            "c2VJZBgRIAEoBRIUCgxNYWtlVXNlVmFsdWUYEiABKAUSEAoITWFrZVRpbWUY",
            "EyABKAUSEAoITWFrZVJhdGUYFCADKAkSFwoPQ2FuYmVEaXNtYW50bGVkGBUg",
            "ASgFEhYKDkRpc21hbnRsZVZhbHVlGBYgAygJEhEKCUdldHdlYXBvbhgXIAEo",
            "BRIWCg5HZXR3ZWFwb25WYWx1ZRgYIAEoBRITCgtTdXBlcndlYXBvbhgZIAEo",
            "BRIYChBTdXBlcndlYXBvblZhbHVlGBogASgFEhQKDFN0cmVuZ3dlYXBvbhgb",
            "IAEoBRIZChFTdHJlbmd3ZWFwb25WYWx1ZRgcIAEoBRIWCg5SZXF1aXJlQnVp",
            "bGRMdhgdIAMoBRIXCg9XZWFwb25CYXNlUG93ZXIYHiADKAUSFAoMVXBncmF0",
            "ZVBvd2VyGB8gAygFIjsKEVdlYXBvbkJhc2ljX0FSUkFZEiYKBWl0ZW1zGAEg",
            "AygLMhcudUZyYW1ld29yay5XZWFwb25CYXNpY2IGcHJvdG8z"));
    // The empty dependency array means this descriptor imports no other proto files. The null
    // first argument declares no top-level enums. Each entry's trailing nulls declare no oneofs,
    // nested enums or nested messages.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.WeaponBasic), global::UFramework.WeaponBasic.Parser, new[]{ "Id", "Name", "Descript", "ModelName", "IconName", "WeaponTypeId", "Strength", "Stamina", "StrengthUp", "StaminaUp", "WeaponSkillId", "PartsId1", "PartsId2", "PartsId3", "PartsId4", "RandomGroup", "MakeUseId", "MakeUseValue", "MakeTime", "MakeRate", "CanbeDismantled", "DismantleValue", "Getweapon", "GetweaponValue", "Superweapon", "SuperweaponValue", "Strengweapon", "StrengweaponValue", "RequireBuildLv", "WeaponBasePower", "UpgratePower" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.WeaponBasic_ARRAY), global::UFramework.WeaponBasic_ARRAY.Parser, new[]{ "Items" }, null, null, null)
        }));
  }
  #endregion

}
}

#endregion Designer generated code
