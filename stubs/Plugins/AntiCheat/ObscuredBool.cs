// Stand-in for the AntiCheat plug-in (CodeStage.AntiCheat.ObscuredTypes): ObscuredBool as a plain bool.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the plug-in's type, which keeps the value encrypted, this holds it unhidden in
    /// memory.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        bool _value;

        ObscuredBool(bool value) { _value = value; }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value._value;

        public bool Equals(ObscuredBool other) => _value == other._value;
        public override bool Equals(object obj) => obj is ObscuredBool o ? Equals(o) : obj is bool b && _value == b;
        public override int GetHashCode() => _value.GetHashCode();
        public override string ToString() => _value.ToString();
    }
}
