/*
 * Two members: BaseClass is 0 and the default, and SubClass is 1.
 */
using DustinHorne.Json;

namespace DustinHorne.Json.Examples {
    public enum JNObjectType {
        BaseClass,
        SubClass
    }
}
