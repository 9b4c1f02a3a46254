using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Framework
{
    /// <summary>
    /// The modules of the client, registered by the name of their <see cref="ModuleAttribute"/>.
    /// </summary>
    public class ModuleInfoCollection
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(ModuleInfoCollection));

        private static ModuleInfoCollection s_instance;

        private readonly Dictionary<string, ModuleInfo> m_modules;

        private ModuleInfoCollection()
        {
            m_modules = typeof(ModuleInfoCollection).Assembly.GetTypes()
                .Select(type => new { type, attribute = (ModuleAttribute)Attribute.GetCustomAttribute(type, typeof(ModuleAttribute)) })
                .Where(o => o.attribute != null)
                .ToDictionary(o => o.attribute.Name, o => new ModuleInfo(o.type));
        }

        /// <summary>
        /// The module shown by the main window: the parent of the modules it opens.
        /// </summary>
        public static IModule DefaultModule { get; set; }

        public static ModuleInfoCollection InstanceOf()
        {
            return s_instance ?? (s_instance = new ModuleInfoCollection());
        }

        public ModuleInfo this[string name] => m_modules[name];

        public static void OnModuleDisposing(object module, string caption)
        {
            Logger.LogDebug("Module {module} ({caption}) is closing", module, caption);
        }

        public static void OnModuleDisposed(object module)
        {
            Logger.LogDebug("Module {module} closed", module);
        }
    }

    /// <summary>
    /// A registered module type, which creates its modules.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(Type type)
        {
            ModuleType = type;
        }

        public Type ModuleType { get; }

        public IModule CreateModule(IModule parent)
        {
            return CreateModule(parent, null, true);
        }

        /// <summary>
        /// Creates the module; a module with a constructor taking <see cref="LoadOptionsArgs"/> gets the options.
        /// </summary>
        public IModule CreateModule(IModule parent, LoadOptionsArgs options, bool visible)
        {
            var module = ModuleType.GetConstructor(new[] { typeof(LoadOptionsArgs) }) != null
                ? (IModule)Activator.CreateInstance(ModuleType, options)
                : (IModule)Activator.CreateInstance(ModuleType);
            if (module is BaseUserControl control)
            {
                control.ParentModule = parent;
                control.Visible = visible;
            }

            return module;
        }
    }
}
