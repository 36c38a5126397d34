/*
 * Marker attributes with no members that tag types for TypeScript code generation. Each may appear
 * once per target and is marked Inherited, so derived classes of a tagged class report it when
 * attributes are read with inheritance.
 */
using System;

namespace T4TS
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TypeScriptCommandAttribute : Attribute
    {
        public TypeScriptCommandAttribute()
        {
        }
    }

    /// <summary>
    /// Only this marker may also go on structs and interfaces, which lets the struct AuditUserInfo
    /// carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class TypeScriptInterfaceAttribute : Attribute
    {
        public TypeScriptInterfaceAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TypeScriptClassAttribute : Attribute
    {
        public TypeScriptClassAttribute()
        {
        }
    }

    /// <summary>
    /// Marker that applies to enums only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = true)]
    public class TypeScriptEnumAttribute : Attribute
    {
        public TypeScriptEnumAttribute()
        {
        }
    }
}
