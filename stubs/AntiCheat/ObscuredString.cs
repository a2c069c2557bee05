// Stand-in for Anti-Cheat Toolkit: ObscuredString, a plain string wrapper (no obfuscation here).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString
    {
        readonly string _value;

        ObscuredString(string value) { _value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value._value; }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }
        public override bool Equals(object obj) { var o = obj as ObscuredString; return (object)o != null && o._value == _value; }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value; }
    }
}
