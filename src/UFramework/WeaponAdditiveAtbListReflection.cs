/*
 * Builds the protobuf file descriptor for two message types, a single record and its array
 * wrapper, and exposes it through a read-only property. The static constructor decodes the
 * embedded serialized descriptor, then binds each message to its CLR type, parser and property
 * names, so the descriptor is ready before its first read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/WeaponAdditiveAtbList.proto</summary>
  public static class WeaponAdditiveAtbListReflection {
    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/WeaponAdditiveAtbList.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor, which the runtime runs before Descriptor is first
    /// read, so callers never see it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static WeaponAdditiveAtbListReflection() {
      // The concatenated Base64 pieces decode to the serialized descriptor bytes, which must match
      // the generated message classes.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZ4bHN4X3Byb3RvL1dlYXBvbkFkZGl0aXZlQXRiTGlzdC5wcm90bxIKdUZy",
            "YW1ld29yayKaAQoVV2VhcG9uQWRkaXRpdmVBdGJMaXN0EgoKAklkGAEgASgF",
            "EhAKCERlc2NyaXB0GAIgASgJEhQKDEVmZmVjdEJ1ZmZJZBgDIAEoBRIQCghW",
            "YWx1ZU1pbhgEIAEoBRIQCghWYWx1ZU1heBgFIAEoBRITCgtSYW5kb21Hcm91",
            "cBgGIAEoBRIUCgxSYW5kb21XZWlnaHQYByABKAUiTwobV2VhcG9uQWRkaXRp",
            "dmVBdGJMaXN0X0FSUkFZEjAKBWl0ZW1zGAEgAygLMiEudUZyYW1ld29yay5X",
            "ZWFwb25BZGRpdGl2ZUF0Ykxpc3RiBnByb3RvMw=="));
      // The empty array means this descriptor depends on no other files. Each name array lists the
      // properties that reflection binds to that message's fields, and the nulls mean no oneofs,
      // nested enums or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.WeaponAdditiveAtbList), global::UFramework.WeaponAdditiveAtbList.Parser, new[]{ "Id", "Descript", "EffectBuffId", "ValueMin", "ValueMax", "RandomGroup", "RandomWeight" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.WeaponAdditiveAtbList_ARRAY), global::UFramework.WeaponAdditiveAtbList_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
