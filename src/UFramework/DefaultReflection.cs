/*
 * Holds the protobuf reflection descriptor for the Default message and its Default_ARRAY list
 * wrapper. The static constructor decodes an embedded serialized descriptor once and builds it
 * when the type is first used.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/Default.proto</summary>
  public static class DefaultReflection {
    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/Default.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static DefaultReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chh4bHN4X3Byb3RvL0RlZmF1bHQucHJvdG8SCnVGcmFtZXdvcmsiMwoHRGVm",
            "YXVsdBIKCgJJZBgBIAEoBRINCgVWYWx1ZRgCIAEoBRINCgVDb3VudBgDIAEo",
            "BSIzCg1EZWZhdWx0X0FSUkFZEiIKBWl0ZW1zGAEgAygLMhMudUZyYW1ld29y",
            "ay5EZWZhdWx0YgZwcm90bzM="));
      // The empty dependency array means this descriptor imports no other proto files. Each
      // GeneratedClrTypeInfo ties a message to its CLR type and parser, and lists its property
      // names in field order.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Default), global::UFramework.Default.Parser, new[]{ "Id", "Value", "Count" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.Default_ARRAY), global::UFramework.Default_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}
