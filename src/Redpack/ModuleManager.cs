/*
 * Holds one lazily created registry that maps names to BaseModule instances.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Redpack
{
    public class ModuleManager
    {

        public static ModuleManager Instance
        {
            get
            {
                if (moduleManager == null)
                {
                    moduleManager = new ModuleManager();
                }

                return moduleManager;
            }
        }

        private static ModuleManager moduleManager;

        public Dictionary<string, BaseModule> moduleDicts = new Dictionary<string, BaseModule>();

        private ModuleManager()
        {
            moduleManager = this;
        }

        public void RegisterModule(string name, BaseModule module)
        {
            // The first module registered under a name is kept, and later registrations with that
            // name are ignored without an error.
            if (!moduleDicts.ContainsKey(name))
            {
                moduleDicts.Add(name, module);
            }
        }

        /// <summary>
        /// Returns null for an unregistered name.
        /// </summary>
        public BaseModule GetModule(string name)
        {
            if (moduleDicts.ContainsKey(name))
            {
                return moduleDicts[name];
            }
            return null;
        }
    }
}
