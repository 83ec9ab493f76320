using System;
using System.Diagnostics.CodeAnalysis;

namespace FenleFen.Core.RefitInternalGenerated
{
    /// <summary>
    /// Marker attribute the linker recognises by name; the fields are read by the linker from
    /// metadata, never by code, so keep their names and types exactly as they are.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : System.Attribute
    {
        //
        // Summary:
        //     Instructs the IL Linker to not remove the target, or any members if the target
        //     is a type
        public bool AllMembers;
        //
        // Summary:
        //     Instructs the IL Linker to not remove the target if AllMembers == true and there
        //     are no references to the target
        public bool Conditional;
    }
}
