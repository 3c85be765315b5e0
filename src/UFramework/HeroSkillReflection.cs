/*
 * Builds, once per process, the protobuf reflection descriptor that ties the HeroSkill and
 * HeroSkill_ARRAY classes to their serialized schema, and exposes it through a read-only property.
 */
namespace UFramework {
    public static class HeroSkillReflection {
        /// <summary>
        /// Assigned only by the static constructor, so every reader sees the same instance.
        /// </summary>
        private static Google.Protobuf.Reflection.FileDescriptor descriptor;
        static HeroSkillReflection() {
            // The concatenated text is decoded into serialized descriptor bytes; malformed text
            // would throw here and leave the type unusable.
            byte[] descriptorData = System.Convert.FromBase64String(string.Concat(new string[]{"Chp4bHN4X3Byb3RvL0hlcm9Ta2lsbC5wcm90bxIKdUZyYW1ld29yayKcAgoJ", "SGVyb1NraWxsEgoKAklkGAEgASgFEgwKBE5hbWUYAiABKAkSEAoIRGVzY3Jp", "cHQYAyABKAkSDAoESWNvbhgEIAEoCRIQCghDb29sRG93bhgFIAEoBRINCgVD", "b3VudBgGIAEoBRIQCghEaXN0YW5jZRgHIAEoBRISCgpIYXZlVGFyZ2V0GAgg", "ASgFEhAKCENvc3RJdGVtGAkgASgFEhIKCkNvc3ROdW1iZXIYCiABKAUSDgoG", "VHlwZUlEGAsgASgFEg0KBUxldmVsGAwgASgFEhAKCEJ1bGxldElEGA0gASgF", "EhQKDEJ1bGxldE51bWJlchgOIAEoBRIQCghGaXJlVHlwZRgPIAEoBRIPCgdF", "dmVudElEGBAgASgFIjcKD0hlcm9Ta2lsbF9BUlJBWRIkCgVpdGVtcxgBIAMo", "CzIVLnVGcmFtZXdvcmsuSGVyb1NraWxsYgZwcm90bzM="}));
            // No dependency descriptors are passed; each name array maps generated properties in
            // order, 16 for HeroSkill and one for HeroSkill_ARRAY.
            descriptor = Google.Protobuf.Reflection.FileDescriptor.FromGeneratedCode(descriptorData, new Google.Protobuf.Reflection.FileDescriptor[0], new Google.Protobuf.Reflection.GeneratedClrTypeInfo((System.Type[])null, new Google.Protobuf.Reflection.GeneratedClrTypeInfo[]{new Google.Protobuf.Reflection.GeneratedClrTypeInfo(typeof(HeroSkill), (Google.Protobuf.MessageParser)HeroSkill.Parser, new string[]{"Id", "Name", "Descript", "Icon", "CoolDown", "Count", "Distance", "HaveTarget", "CostItem", "CostNumber", "TypeID", "Level", "BulletID", "BulletNumber", "FireType", "EventID"}, (string[])null, (System.Type[])null, (Google.Protobuf.Reflection.GeneratedClrTypeInfo[])null), new Google.Protobuf.Reflection.GeneratedClrTypeInfo(typeof(HeroSkill_ARRAY), (Google.Protobuf.MessageParser)HeroSkill_ARRAY.Parser, new string[]{"Items"}, (string[])null, (System.Type[])null, (Google.Protobuf.Reflection.GeneratedClrTypeInfo[])null)}));
        }
        /// <summary>
        /// Reading this first triggers the static constructor.
        /// </summary>
        public static Google.Protobuf.Reflection.FileDescriptor Descriptor {
            get {
                return descriptor;
            }
        }
    }
}
