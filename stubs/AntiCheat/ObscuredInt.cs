// Stand-in for Anti-Cheat Toolkit: ObscuredInt, a plain int wrapper (no obfuscation here).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : System.IEquatable<ObscuredInt>
    {
        /// <summary>
        /// No cheating detector is told of anything here, unlike the toolkit, whose ObscuredInt
        /// reports tampering to ObscuredCheatingDetector.
        /// </summary>
        readonly int _value;

        ObscuredInt(int value) { _value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value._value; }

        public bool Equals(ObscuredInt other) { return _value == other._value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }
}
