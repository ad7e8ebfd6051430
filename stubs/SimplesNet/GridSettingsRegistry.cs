// Stand-in for SimplesNet.GridUISettings, which no registry serves: the colours of a grid's
// columns and its header and data fonts, kept in the registry key HKCU\<path>\<name> (Mono keeps
// it under the user's home). The properties read the current values; an edit becomes current on
// Apply, and Revert drops the edits not applied yet.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace SimplesNet.GridUISettings
{
    public class GridSettingsRegistry : INotifyPropertyChanged
    {
        public sealed class ColumnSettings
        {
            private readonly GridSettingsRegistry m_owner;
            private readonly string m_name;

            internal ColumnSettings(GridSettingsRegistry _owner, string _name)
            {
                m_owner = _owner;
                m_name = _name;
            }

            public int Background
            {
                get { return (int)m_owner.m_applied[m_name + ".Background"]; }
                set { m_owner.m_values[m_name + ".Background"] = value; }
            }

            public int Foreground
            {
                get { return (int)m_owner.m_applied[m_name + ".Foreground"]; }
                set { m_owner.m_values[m_name + ".Foreground"] = value; }
            }
        }

        private readonly string m_key;
        private readonly Dictionary<string, object> m_defaults = new Dictionary<string, object>();
        private readonly Dictionary<string, object> m_applied = new Dictionary<string, object>();
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public GridSettingsRegistry(string path, string name, string font_name_header, int font_size_header, bool font_bold_header,
                                    string font_name_data, int font_size_data, bool font_bold_data)
        {
            m_key = path + "\\" + name;
            add("FontNameHeader", font_name_header);
            add("FontSizeHeader", font_size_header);
            add("FontBoldHeader", font_bold_header);
            add("FontNameData", font_name_data);
            add("FontSizeData", font_size_data);
            add("FontBoldData", font_bold_data);
        }

        /// <summary>
        /// A value saved in the registry wins over the default.
        /// </summary>
        private void add(string name, object default_value)
        {
            object saved;
            using (var key = Registry.CurrentUser.OpenSubKey(m_key))
                saved = key == null ? null : key.GetValue(name);
            m_defaults[name] = default_value;
            m_values[name] = m_applied[name] = saved == null ? default_value : Convert.ChangeType(saved, default_value.GetType());
        }

        public void AddColumnSettings(string name, int background, int foreground)
        {
            add(name + ".Background", background);
            add(name + ".Foreground", foreground);
        }

        public ColumnSettings this[string name] { get { return new ColumnSettings(this, name); } }

        public string FontNameHeader { get { return get<string>(); } set { set(value); } }
        public int FontSizeHeader { get { return get<int>(); } set { set(value); } }
        public bool FontBoldHeader { get { return get<bool>(); } set { set(value); } }
        public string FontNameData { get { return get<string>(); } set { set(value); } }
        public int FontSizeData { get { return get<int>(); } set { set(value); } }
        public bool FontBoldData { get { return get<bool>(); } set { set(value); } }

        private T get<T>([CallerMemberName] string name = null)
        {
            return (T)m_applied[name];
        }

        private void set(object value, [CallerMemberName] string name = null)
        {
            m_values[name] = value;
        }

        public bool isPropertyChanged { get { return PropertyChanged != null; } }

        private static void copy(Dictionary<string, object> from, Dictionary<string, object> to, bool with_fonts)
        {
            foreach (var name in from.Keys.Where(n => with_fonts || n.Contains('.')))
                to[name] = from[name];
        }

        public void Apply(bool isOnFireChange)
        {
            copy(m_values, m_applied, true);
            if (isOnFireChange && PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
        }

        public void Revert(bool isOnFireChange, bool withFonts)
        {
            copy(m_applied, m_values, withFonts);
            Apply(isOnFireChange);
        }

        public void ApplyAndSave(bool isOnFireChange)
        {
            Apply(isOnFireChange);
            using (var key = Registry.CurrentUser.CreateSubKey(m_key))
                foreach (var value in m_applied)
                    key.SetValue(value.Key, value.Value);
        }

        public void InitToDefault(bool isOnFireChange, bool withFonts)
        {
            copy(m_defaults, m_values, withFonts);
            Apply(isOnFireChange);
        }
    }
}
