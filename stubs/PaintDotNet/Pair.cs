// Stand-in for the host's Pair<T,U> (used by the vector properties).
using System;

namespace PaintDotNet
{
    [Serializable]
    public struct Pair<TFirst, TSecond>
    {
        private readonly TFirst first;
        private readonly TSecond second;

        public Pair(TFirst first, TSecond second) { this.first = first; this.second = second; }

        public TFirst First => first;
        public TSecond Second => second;

        public override bool Equals(object obj) => obj is Pair<TFirst, TSecond> p && Equals(p.first, first) && Equals(p.second, second);
        public override int GetHashCode() => (first?.GetHashCode() ?? 0) * 31 + (second?.GetHashCode() ?? 0);
        public static bool operator ==(Pair<TFirst, TSecond> a, Pair<TFirst, TSecond> b) => a.Equals(b);
        public static bool operator !=(Pair<TFirst, TSecond> a, Pair<TFirst, TSecond> b) => !a.Equals(b);
        public override string ToString() => $"({first}, {second})";
    }

    public static class Pair
    {
        public static Pair<TFirst, TSecond> Create<TFirst, TSecond>(TFirst first, TSecond second) => new Pair<TFirst, TSecond>(first, second);
    }
}
