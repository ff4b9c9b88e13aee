/*
 * Distinguishes a base class from a subclass, with BaseClass as zero.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass,
        SubClass
    }
}
