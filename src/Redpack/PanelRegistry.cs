/*
 * Lazily created singleton mapping string keys to ModuleBase instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// UI管理脚本 
    /// </summary>
    public class PanelRegistry
    {
        private static PanelRegistry instance;
        public Dictionary<string, ModuleBase> panels = new Dictionary<string, ModuleBase>();

        private PanelRegistry()
        {
            instance = this;
        }

        public static PanelRegistry GetInstance()
        {
            if (instance == null) { instance = new PanelRegistry(); }

            return instance;
        }

        public void RegisterPanel(string key, ModuleBase window)
        {
            // The first registration for a key wins; later ones with the same key are silently
            // ignored.
            if (panels.ContainsKey(key) == false) { panels.Add(key, window); }

        }

        public ModuleBase GetPanel(string name)
        {
            // Unknown names return null rather than throwing.
            if (panels.ContainsKey(name)) { return panels[name]; }

            return null;
        }
    }
}
