/*
 * Keeps an ordered list of logger plugins and acts as a plugin itself, passing each entry to every
 * member in the order they were added. AddPlugin allows one plugin per exact runtime type. Lookups
 * by type compare exact types, so a subclass does not match its base type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrataRen.Framework.Logger.Plugin {
    public class PluginContainer : IPlugin {
        /// <summary>
        /// Order of insertion is the order in which Write calls the plugins.
        /// </summary>
        private List<IPlugin> plugins = new List<IPlugin>();

        public void AddPlugin(IPlugin i_plugin) {
            // A second plugin of the same exact type throws ArgumentException, while a subclass of
            // an existing type can still be added.
            if (HasPlugin( i_plugin.GetType() )) {
                throw new ArgumentException( "The plugin of " + i_plugin.GetType() + " is already added." );
            }

            plugins.Add( i_plugin );
        }

        public void RemovePlugin(IPlugin i_plugin) {
            // Removing a plugin that is not in the list does nothing.
            if (plugins.Contains( i_plugin )) {
                plugins.Remove( i_plugin );
            }
        }

        public void ClearPlugins() {
            plugins.Clear();
        }

        public bool HasPlugin() {
            return plugins.Count > 0;
        }

        public bool HasPlugin<T>() {
            return HasPlugin(typeof(T));
        }

        public bool HasPlugin(Type i_type) {
            bool has = false;
            int count = plugins.Count;
            for (int i = 0; i < count; i++) {
                // Exact type equality: asking for a base type or interface returns false even when
                // a derived plugin is present.
                if (plugins[ i ].GetType() == i_type) {
                    has = true;
                    break;
                }
            }

            return has;
        }

        public T GetPlugin<T>() {
            // When no plugin has exactly type T, this returns default(T), which is null for
            // reference types.
            T plugin = default(T);
            int count = plugins.Count;
            for (int i = 0; i < count; i++) {
                if (plugins[ i ].GetType() == typeof(T)) {
                    plugin = (T)plugins[ i ];
                    break;
                }
            }

            return plugin;
        }

        public IPlugin GetPlugin(Type i_type) {
            IPlugin plugin = null;
            int count = plugins.Count;
            for (int i = 0; i < count; i++) {
                if (plugins[ i ].GetType() == i_type) {
                    plugin = plugins[ i ];
                    break;
                }
            }

            return plugin;
        }

        public void Write(LogFormatter i_logFormatter) {
            int count = plugins.Count;
            for (int i = 0; i < count; i++) {
                // A plugin that throws stops the loop, so later plugins do not receive the entry.
                plugins.ElementAt(i).Write( i_logFormatter );
            }
        }
    }
}
