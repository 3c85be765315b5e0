/*
 * Builds and caches the protobuf reflection descriptor for the PveStarReward message and its
 * PveStarReward_ARRAY wrapper. The static constructor decodes the embedded descriptor bytes and
 * registers both generated classes with their parsers and property names, and the Descriptor
 * property hands out the result.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/PveStarReward.proto</summary>
  public static class PveStarRewardReflection {

    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/PveStarReward.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor runs before this getter's first use, so callers get the descriptor
      // it built.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// If decoding or building throws here, later uses of this class fail with a
    /// TypeInitializationException.
    /// </summary>
    static PveStarRewardReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch54bHN4X3Byb3RvL1B2ZVN0YXJSZXdhcmQucHJvdG8SCnVGcmFtZXdvcmsi",
            "awoNUHZlU3RhclJld2FyZBIKCgJJZBgBIAEoBRIQCghSZXdhcmRJZBgCIAEo",
            "BRISCgpSZXdhcmRUeXBlGAMgASgFEhMKC1Jld2FyZFZhbHVlGAQgASgFEhMK",
            "C1Jld2FyZENvdW50GAUgASgFIj8KE1B2ZVN0YXJSZXdhcmRfQVJSQVkSKAoF",
            "aXRlbXMYASADKAsyGS51RnJhbWV3b3JrLlB2ZVN0YXJSZXdhcmRiBnByb3Rv",
            "Mw=="));
      // The empty dependency array means no other proto files are imported. The type entries are
      // matched to the descriptor's messages by position.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PveStarReward), global::UFramework.PveStarReward.Parser, new[]{ "Id", "RewardId", "RewardType", "RewardValue", "RewardCount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.PveStarReward_ARRAY), global::UFramework.PveStarReward_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
