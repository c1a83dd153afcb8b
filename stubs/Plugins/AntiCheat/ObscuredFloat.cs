// Stand-in for the AntiCheat plug-in (CodeStage.AntiCheat.ObscuredTypes): ObscuredFloat as a plain float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Nothing here is encrypted or checked for tampering, unlike the plug-in's type, which keeps
    /// the float encrypted in memory.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
    {
        float _value;

        ObscuredFloat(float value) { _value = value; }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value._value;

        public bool Equals(ObscuredFloat other) => _value.Equals(other._value);
        public int CompareTo(ObscuredFloat other) => _value.CompareTo(other._value);
        public override bool Equals(object obj) => obj is ObscuredFloat o ? Equals(o) : obj is float f && _value.Equals(f);
        public override int GetHashCode() => _value.GetHashCode();
        public override string ToString() => _value.ToString();
        public string ToString(string format) => _value.ToString(format);
        public string ToString(IFormatProvider provider) => _value.ToString(provider);
        public string ToString(string format, IFormatProvider provider) => _value.ToString(format, provider);
    }
}
