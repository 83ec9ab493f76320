#pragma warning disable
#nullable disable
namespace FenleFen.Core.RefitInternalGenerated
{
    using System;

    /// <summary>
    /// Marker attribute with no behaviour. It tells the platform linker to keep the members it is
    /// placed on.
    /// </summary>
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false)]
    sealed class PreserveAttribute : System.Attribute
    {
    }
}
#pragma warning restore
