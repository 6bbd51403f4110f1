/*
 * Keeps ints, longs and floats in memory only XOR-ed with a key drawn per instance from one shared
 * Random, so no field holds the plain number. Each getter XORs the key back and each setter XORs
 * it in; the key never changes after construction.
 */
using System;
using System.Globalization;

namespace HDModel
{
	/// Source of the per-instance keys that obscure SecValue contents in memory.
	internal static class SecKey
	{
		private static readonly Random rng = new Random();

		public static int NextInt()
		{
			// System.Random is not thread-safe, so every draw takes the lock; the upper bound is
			// exclusive, so int.MaxValue is never a key.
			lock (rng) { return rng.Next(int.MinValue, int.MaxValue); }
		}

		public static long NextLong()
		{
			// The uint cast keeps a negative low draw from sign-extending over the shifted high
			// half.
			lock (rng) { return ((long)rng.Next(int.MinValue, int.MaxValue) << 32) ^ (uint)rng.Next(int.MinValue, int.MaxValue); }
		}
	}

	/// An int kept XOR-ed with a random key.
	public sealed class SecValueInt32
	{
		private readonly int key;
		private int stored;

		private SecValueInt32(int v)
		{
			key = SecKey.NextInt();
			// Runs after key is assigned, so stored is XOR-ed with the real key.
			Value = v;
		}

		public static SecValueInt32 Single(int v)
		{
			return new SecValueInt32(v);
		}

		public int Value
		{
			get { return stored ^ key; }
			set { stored = value ^ key; }
		}

		public void Add(int delta)
		{
			// Wraps in an unchecked context: int.MaxValue plus 1 reads back as int.MinValue.
			Value = Value + delta;
		}

		public SecValueInt32 Clone()
		{
			return new SecValueInt32(Value);
		}

		public override string ToString()
		{
			return Value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// A long kept XOR-ed with a random key.
	public sealed class SecValueInt64
	{
		private readonly long key;
		private long stored;

		private SecValueInt64(long v)
		{
			key = SecKey.NextLong();
			Value = v;
		}

		public static SecValueInt64 Single(long v)
		{
			return new SecValueInt64(v);
		}

		public long Value
		{
			get { return stored ^ key; }
			set { stored = value ^ key; }
		}

		public SecValueInt64 Clone()
		{
			return new SecValueInt64(Value);
		}

		public override string ToString()
		{
			return Value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// A float whose bits are kept XOR-ed with a random key.
	public sealed class SecValueFloat
	{
		private readonly int key;
		private int stored;

		private SecValueFloat(float v)
		{
			key = SecKey.NextInt();
			Value = v;
		}

		public static SecValueFloat Single(float v)
		{
			return new SecValueFloat(v);
		}

		public float Value
		{
			get { return BitConverter.Int32BitsToSingle(stored ^ key); }
			set { stored = BitConverter.SingleToInt32Bits(value) ^ key; }
		}

		public SecValueFloat Clone()
		{
			return new SecValueFloat(Value);
		}

		public override string ToString()
		{
			return Value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
