/*
 * Builds the protobuf file descriptor for the Item and Item_ARRAY messages once, in the static
 * constructor, and exposes it through a read-only property. The embedded descriptor bytes are
 * registered together with each message's CLR type, parser and property names, so protobuf
 * reflection can map fields onto those classes.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/Item.proto</summary>
  public static class ItemReflection {
    static Google.Protobuf.Reflection.FileDescriptor descriptor;
    /// <summary>
    /// Runs once before the first use of the class; any exception thrown here surfaces as a
    /// TypeInitializationException.
    /// </summary>
    static ItemReflection() {
      byte[] descriptorData = System.Convert.FromBase64String(
          string.Concat(
            "ChV4bHN4X3Byb3RvL0l0ZW0ucHJvdG8SCnVGcmFtZXdvcmsinwIKBEl0ZW0S",
            "CgoCSWQYASABKAUSDAoETmFtZRgCIAEoCRIQCghEZXNjcmlwdBgDIAEoCRIM",
            "CgRJY29uGAQgASgJEgwKBFJhcmUYBSABKAUSDQoFTGFiZWwYBiABKAUSDAoE",
            "U29ydBgHIAEoBRIQCghCZWhhdmlvchgIIAEoCRIOCgZQYXJhbTEYCSABKAUS",
            "DgoGUGFyYW0yGAogASgFEg4KBlBhcmFtMxgLIAEoBRIOCgZQYXJhbTQYDCAB",
            "KAUSDgoGUGFyYW01GA0gASgFEg4KBlBhcmFtNhgOIAEoBRIOCgZQYXJhbTcY",
            "DyABKAUSDgoGUGFyYW04GBAgASgFEg4KBlBhcmFtORgRIAEoBRIQCghGdW5j",
            "dGlvbhgSIAEoBSItCgpJdGVtX0FSUkFZEh8KBWl0ZW1zGAEgAygLMhAudUZy",
            "YW1ld29yay5JdGVtYgZwcm90bzM="));
      // The empty array means no imported proto files; the property names are matched to fields in
      // declaration order, eighteen for Item and one for Item_ARRAY.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Item), global::UFramework.Item.Parser, new[]{ "Id", "Name", "Descript", "Icon", "Rare", "Label", "Sort", "Behavior", "Param1", "Param2", "Param3", "Param4", "Param5", "Param6", "Param7", "Param8", "Param9", "Function" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Item_ARRAY), global::UFramework.Item_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #region Descriptor
    /// <summary>
    /// Returns the descriptor shared by both message types.
    /// </summary>
    public static Google.Protobuf.Reflection.FileDescriptor Descriptor {
      get { return descriptor; }
    }
    #endregion
  }
}
