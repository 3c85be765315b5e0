/*
 * Builds the protobuf FileDescriptor for the PVESkillLevelData message and its
 * PVESkillLevelData_ARRAY wrapper, registering each CLR type with its parser. The static
 * constructor decodes the Base64 blob and fills the backing field before Descriptor can return it.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/PVESkillLevelData.proto</summary>
  public static class PVESkillLevelDataReflection {
    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once on first access; no dependent file descriptors are supplied.
    /// </summary>
    static PVESkillLevelDataReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJ4bHN4X3Byb3RvL1BWRVNraWxsTGV2ZWxEYXRhLnByb3RvEgp1RnJhbWV3",
            "b3JrIkIKEVBWRVNraWxsTGV2ZWxEYXRhEgoKAklkGAEgASgFEhEKCUNvc3RQ",
            "aW9udBgCIAEoBRIOCgZSZXR1cm4YAyADKAUiRwoXUFZFU2tpbGxMZXZlbERh",
            "dGFfQVJSQVkSLAoFaXRlbXMYASADKAsyHS51RnJhbWV3b3JrLlBWRVNraWxs",
            "TGV2ZWxEYXRhYgZwcm90bzM="));
      // Property names pair with descriptor fields by index, so "Id", "CostPiont" and "Return"
      // must stay in the declared field order; the null arguments mean no oneofs, nested enums or
      // nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVESkillLevelData), global::UFramework.PVESkillLevelData.Parser, new[]{ "Id", "CostPiont", "Return" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PVESkillLevelData_ARRAY), global::UFramework.PVESkillLevelData_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
