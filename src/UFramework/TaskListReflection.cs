/*
 * Builds the protobuf file descriptor for the 24-property TaskList message and the TaskList_ARRAY
 * message with its Items property, and exposes it through Descriptor. The static constructor
 * decodes the embedded descriptor bytes and registers each message's CLR type, parser and property
 * names. This happens once, before Descriptor is first read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/TaskList.proto</summary>
  public static class TaskListReflection {

    #region Descriptor
    /// <summary>File descriptor for xlsx_proto/TaskList.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has already assigned the field by the time this runs, so the getter
      // does no work of its own.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static TaskListReflection() {
      // If the joined pieces are not valid Base64, Convert.FromBase64String throws a
      // FormatException, which surfaces as a TypeInitializationException the first time this class
      // is touched.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chl4bHN4X3Byb3RvL1Rhc2tMaXN0LnByb3RvEgp1RnJhbWV3b3JrIr8DCghU",
            "YXNrTGlzdBIKCgJJZBgBIAEoBRIMCgROYW1lGAIgASgJEgwKBEljb24YAyAB",
            "KAkSEAoIVGFza1R5cGUYBCABKAUSEgoKVW5sb2NrVHlwZRgFIAEoBRIUCgxV",
            "bmxvY2tQYXJhbTEYBiABKAUSEQoJVGFza0dyb3VwGAcgASgFEhQKDFRhc2tT",
            "ZXF1ZW5jZRgIIAEoBRITCgtEZXNjcmlwdGlvbhgJIAEoCRIQCghEZWNzVHlw",
            "ZRgKIAEoBRIRCglEZXNjVmFsdWUYCyABKAkSEQoJRGVjc1R5cGUyGAwgASgF",
            "EhIKCkRlc2NWYWx1ZTIYDSABKAkSDwoHQWltVHlwZRgOIAEoBRIQCghBaW1W",
            "YWx1ZRgPIAEoBRIQCghBaW1Db3VudBgQIAEoBRIQCghBY3Rpdml0eRgRIAEo",
            "BRIOCgZHb1R5cGUYEiABKAUSDwoHR29WYWx1ZRgTIAEoCRIPCgdHb0NvdW50",
            "GBQgASgFEhYKDlJld2FyZFJlc291cmNlGBUgAygFEhAKCFJld2FyZFNDGBYg",
            "ASgFEg4KBkRyb3BJZBgXIAEoBRISCgpEcm9wU2hvd0lkGBggASgFIjUKDlRh",
            "c2tMaXN0X0FSUkFZEiMKBWl0ZW1zGAEgAygLMhQudUZyYW1ld29yay5UYXNr",
            "TGlzdGIGcHJvdG8z"));
      // The 24 names are matched by position to TaskList's fields, so a field change must update
      // both the bytes and this list in the same order. The three trailing nulls in each entry
      // mean neither message declares oneofs, nested enums or nested messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.TaskList), global::UFramework.TaskList.Parser, new[]{ "Id", "Name", "Icon", "TaskType", "UnlockType", "UnlockParam1", "TaskGroup", "TaskSequence", "Description", "DecsType", "DescValue", "DecsType2", "DescValue2", "AimType", "AimValue", "AimCount", "Activity", "GoType", "GoValue", "GoCount", "RewardResource", "RewardSC", "DropId", "DropShowId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.TaskList_ARRAY), global::UFramework.TaskList_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
