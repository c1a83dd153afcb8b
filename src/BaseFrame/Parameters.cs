using System.Collections.Generic;

namespace BaseFrame
{
    /// <summary>
    /// Named values handed to a view's Show or a scene's Initialize. Pooled by
    /// FlowNavigationHelper.SpawnParam/DespawnParam. With remove true a read also takes the value
    /// out, so the set keeps no reference to it.
    /// </summary>
    public class Parameters
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                object value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
            set { _values[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// The key must be present; a missing key throws KeyNotFoundException.
        /// </summary>
        public T GetValue<T>(string key, bool remove = false)
        {
            T value = (T)_values[key];
            if (remove)
                _values.Remove(key);
            return value;
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T), bool remove = false)
        {
            object value;
            if (_values.TryGetValue(key, out value) == false || value == null)
                return defaultValue;

            if (remove)
                _values.Remove(key);
            return (T)value;
        }

        public void Clear()
        {
            _values.Clear();
        }
    }
}
