// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): plain
// serializable holders of the value, no obscuring. They sit in the [Serializable] save classes.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IComparable, IComparable<ObscuredInt>, IEquatable<ObscuredInt>
    {
        private int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.value - 1); }

        public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredInt o ? CompareTo(o) : value.CompareTo(obj); }
        public bool Equals(ObscuredInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredLong : IComparable, IComparable<ObscuredLong>, IEquatable<ObscuredLong>
    {
        private long value;

        private ObscuredLong(long value) { this.value = value; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }
        public static ObscuredLong operator ++(ObscuredLong input) { return new ObscuredLong(input.value + 1); }
        public static ObscuredLong operator --(ObscuredLong input) { return new ObscuredLong(input.value - 1); }

        public int CompareTo(ObscuredLong other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredLong o ? CompareTo(o) : value.CompareTo(obj); }
        public bool Equals(ObscuredLong other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredLong o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredFloat : IComparable, IComparable<ObscuredFloat>, IEquatable<ObscuredFloat>
    {
        private float value;

        private ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }
        public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.value + 1); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.value - 1); }

        public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredFloat o ? CompareTo(o) : value.CompareTo(obj); }
        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredDouble : IComparable, IComparable<ObscuredDouble>, IEquatable<ObscuredDouble>
    {
        private double value;

        private ObscuredDouble(double value) { this.value = value; }

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.value; }
        public static ObscuredDouble operator ++(ObscuredDouble input) { return new ObscuredDouble(input.value + 1); }
        public static ObscuredDouble operator --(ObscuredDouble input) { return new ObscuredDouble(input.value - 1); }

        public int CompareTo(ObscuredDouble other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredDouble o ? CompareTo(o) : value.CompareTo(obj); }
        public bool Equals(ObscuredDouble other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredDouble o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredBool : IComparable, IComparable<ObscuredBool>, IEquatable<ObscuredBool>
    {
        private bool value;

        private ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public int CompareTo(ObscuredBool other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredBool o ? CompareTo(o) : value.CompareTo(obj); }
        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public sealed class ObscuredString : IComparable, IComparable<ObscuredString>, IEquatable<ObscuredString>
    {
        private string value;

        private ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.value; }

        public int CompareTo(ObscuredString other) { return other == null ? 1 : string.CompareOrdinal(value, other.value); }
        public int CompareTo(object obj) { return CompareTo(obj as ObscuredString); }
        public bool Equals(ObscuredString other) { return other is not null && value == other.value; }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value; }
    }
}
