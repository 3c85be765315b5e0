/*
 * Builds the protobuf FileDescriptor for the Guide and Guide_ARRAY messages once and exposes it
 * through Descriptor. The static constructor decodes the embedded descriptor bytes and passes them
 * to FileDescriptor.FromGeneratedCode, together with the CLR types, parsers and property names of
 * both messages.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace UFramework {

  /// <summary>
  /// Holder for reflection information generated from Guide.proto
  /// </summary>
  public static class GuideReflection {
    #region Descriptor
    /// <summary>
    /// Set only by the static constructor. The runtime runs that constructor before the first read
    /// of Descriptor, so a read sees the built descriptor unless construction threw.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    static GuideReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
              "ChZ4bHN4X3Byb3RvL0d1aWRlLnByb3RvEgp1RnJhbWV3b3JrItoCCgVHdWlk",
              "ZRIKCgJJZBgBIAEoBRIPCgdHcm91cElkGAIgASgFEgwKBEZ1bmMYAyABKAkS",
              "EQoJRnVuY1BhcmFtGAQgASgJEhAKCFNraXBGdW5jGAUgASgJEhUKDVNraXBG",
              "dW5jUGFyYW0YBiABKAkSEQoJR3VpZGVUeXBlGAcgASgFEhEKCU5wY05hbWVJ",
              "ZBgIIAEoCRIQCghTdHJpbmdJZBgJIAEoCRIRCglTdHJpbmdQb3MYCiABKAkS",
              "EAoIUmVjdFR5cGUYCyABKAUSEQoJQ2xpY2tUeXBlGAwgASgFEhQKDENsaWNr",
              "QnRuTmFtZRgNIAEoCRIQCghTa2lwVGltZRgOIAEoBRIRCglTdGFydEZ1bmMY",
              "DyABKAkSFgoOU3RhcnRGdW5jUGFyYW0YECABKAkSEAoIT3ZlckZ1bmMYESAB",
              "KAkSFQoNT3ZlckZ1bmNQYXJhbRgSIAEoCSIvCgtHdWlkZV9BUlJBWRIgCgVp",
              "dGVtcxgBIAMoCzIRLnVGcmFtZXdvcmsuR3VpZGViBnByb3RvMw=="));
      // The empty array means this descriptor depends on no other proto files. Guide is listed
      // with 18 property names and Guide_ARRAY with one, Items, and these names are matched to the
      // fields in the descriptor bytes. Renaming a property here without matching descriptor bytes
      // breaks that mapping.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(Guide), Guide.Parser, new[]{ "Id", "GroupId", "Func", "FuncParam", "SkipFunc", "SkipFuncParam", "GuideType", "NpcNameId", "StringId", "StringPos", "RectType", "ClickType", "ClickBtnName", "SkipTime", "StartFunc", "StartFuncParam", "OverFunc", "OverFuncParam" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(Guide_ARRAY), Guide_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
