/*
 * Builds the protobuf file descriptor for the ArmsData message and its ArmsData_ARRAY wrapper, and
 * exposes it for reflection. The static constructor decodes an embedded serialized descriptor. It
 * then passes the bytes to the protobuf runtime together with each CLR type, its parser and its
 * property names, so that reflection can map fields to C# properties.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace UFramework {

  /// <summary>Holder for reflection information generated from xlsx_proto/ArmsData.proto</summary>
  public static class ArmsDataReflection {

    #region Descriptor
    /// <summary>
    /// Static initialization finishes before this getter first runs, so the value is always set
    /// here unless the constructor threw.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ArmsDataReflection() {
      // The concatenated pieces form a single base64 string. If decoding fails, it throws and
      // leaves the whole type unusable through a TypeInitializationException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chl4bHN4X3Byb3RvL0FybXNEYXRhLnByb3RvEgp1RnJhbWV3b3JrIs0ECghB",
            "cm1zRGF0YRIKCgJJZBgBIAEoBRIMCgROYW1lGAIgASgJEg4KBlR5cGVJZBgD",
            "IAEoBRIMCgRJY29uGAQgASgJEg0KBUljb25TGAUgASgJEhEKCU1vZGVsTmFt",
            "ZRgGIAEoCRIMCgRUeXBlGAcgASgFEhIKCkRhbWFnZVR5cGUYCCABKAUSEQoJ",
            "QXJtb3JUeXBlGAkgASgFEg0KBVBvd2VyGAogASgCEhMKC1VubG9ja1ZhbHVl",
            "GAsgASgJEhMKC0Rlc2NyaXB0aW9uGAwgASgJEhUKDVJlc291cmNlc0Nvc3QY",
            "DSABKAkSEAoISXRlbUNvc3QYDiABKAkSDAoEVGltZRgPIAEoBRIOCgZBdHRh",
            "Y2sYECABKAUSCgoCSFAYESABKAUSEQoJTW92ZVNwZWVkGBIgASgFEhMKC0F0",
            "dGFja1NwZWVkGBMgASgFEhYKDkF0dGFja0Rpc3RhbmNlGBQgASgFEhcKD1Ry",
            "YWplY3RvcnlTcGVlZBgVIAEoBRIMCgRCZWFyGBYgASgFEhYKDlBvcHVsYXRp",
            "b25Db3N0GBcgASgFEhEKCUZvcm1hdGlvbhgYIAEoBRIZChFIZWFsUmVzb3Vy",
            "Y2VzQ29zdBgZIAEoCRIUCgxIZWFsSXRlbUNvc3QYGiABKAkSEAoISGVhbFRp",
            "bWUYGyABKAUSEQoJRGVhdGhSYXRlGBwgASgFEhcKD0RlZmVuZERlYXRoUmF0",
            "ZRgdIAEoBRIPCgdFeHBsb2l0GB4gASgFEhQKDEhvc3RCdWlsZGluZxgfIAEo",
            "BSI1Cg5Bcm1zRGF0YV9BUlJBWRIjCgVpdGVtcxgBIAMoCzIULnVGcmFtZXdv",
            "cmsuQXJtc0RhdGFiBnByb3RvMw=="));
      // The empty dependency array means the file imports no other descriptors. The type entries
      // are matched to messages by position, and the names to fields in order: 31 for ArmsData and
      // one for ArmsData_ARRAY. The trailing nulls mean no oneofs, enums or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.ArmsData), global::UFramework.ArmsData.Parser, new[]{ "Id", "Name", "TypeId", "Icon", "IconS", "ModelName", "Type", "DamageType", "ArmorType", "Power", "UnlockValue", "Description", "ResourcesCost", "ItemCost", "Time", "Attack", "HP", "MoveSpeed", "AttackSpeed", "AttackDistance", "TrajectorySpeed", "Bear", "PopulationCost", "Formation", "HealResourcesCost", "HealItemCost", "HealTime", "DeathRate", "DefendDeathRate", "Exploit", "HostBuilding" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::UFramework.ArmsData_ARRAY), global::UFramework.ArmsData_ARRAY.Parser, new[]{ "Items" }, null, null, null)
          }));
    }
    #endregion

  }
}
