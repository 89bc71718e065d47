using System;

namespace RenvoNor.Mobile.Android.RefitInternalGenerated
{
    // Acquired from CoreRT - this keeps Reflection bits intact on AOT platforms
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        // Fields
        public bool AllMembers;

        /// <summary>
        /// The linker matches Preserve attributes by name, so keep the field names as they are.
        /// </summary>
        public bool Conditional;
    }
}
