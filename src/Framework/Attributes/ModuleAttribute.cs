using System;

namespace PELDEBEX.Client.Framework.Attributes
{
    /// <summary>
    /// Marks a user control as a module that <see cref="ModuleInfoCollection"/> registers under the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModuleAttribute : Attribute
    {
        public ModuleAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
