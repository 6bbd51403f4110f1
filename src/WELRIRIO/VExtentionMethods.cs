using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace WELRIRIO
{
	// The maker's "V" extension methods: functional helpers on lists and a few on transforms and numbers.
	// (The coroutine ones, VPlay/VPlayDangled/StopIfNotNull, live in another part of this class.)
	public static partial class VExtentionMethods
	{
		// string -> its parts; a list (e.g. List<object> from JSON) -> its elements as text; null -> null.
		// An empty string gives an empty list.
		public static List<string> SmartSplitString(this object o, char sep)
		{
			if (o == null) return null;
			string s = o as string;
			if (s != null) {
				if (s.Length == 0) return new List<string>();
				return new List<string>(s.Split(sep));
			}
			var seq = o as IEnumerable;
			if (seq != null) {
				var list = new List<string>();
				foreach (var e in seq)
					list.Add(e == null ? null : System.Convert.ToString(e, CultureInfo.InvariantCulture));
				return list;
			}
			return SmartSplitString(System.Convert.ToString(o, CultureInfo.InvariantCulture), sep);
		}

		public static List<R> VConvert<T, R>(this List<T> l, Util.DelegateParam<R, T> f)
		{
			var r = new List<R>(l == null ? 0 : l.Count);
			if (l == null) return r;
			foreach (var v in l) r.Add(f(v));
			return r;
		}

		public static List<T> VFilter<T>(this List<T> l, Util.DelegateParam<bool, T> keep)
		{
			var r = new List<T>();
			if (l == null) return r;
			foreach (var v in l)
				if (keep(v)) r.Add(v);
			return r;
		}

		public static void VRunEach<T>(this IEnumerable<T> l, Util.DelegateVoidParam<T> f)
		{
			if (l == null) return;
			foreach (var v in l) f(v);
		}

		// Same, for lambdas that produce a value (ignored).
		public static void VRunEach<T, R>(this IEnumerable<T> l, Util.DelegateParam<R, T> f)
		{
			if (l == null) return;
			foreach (var v in l) f(v);
		}

		// f(index, element)
		public static void VRunEachIndexed<T>(this IEnumerable<T> l, Util.DelegateVoidParam<int, T> f)
		{
			if (l == null) return;
			int i = 0;
			foreach (var v in l) f(i++, v);
		}

		// each for every element but the last, last for the last one.
		public static void VRunEachWithLast<T>(this IEnumerable<T> l, Util.DelegateVoidParam<T> each, Util.DelegateVoidParam<T> last)
		{
			if (l == null) return;
			var items = new List<T>(l);
			for (int i = 0; i < items.Count; i++) {
				if (i == items.Count - 1) last(items[i]);
				else each(items[i]);
			}
		}

		public static T VRun<T>(this T v, Util.DelegateVoidParam<T> f)
		{
			f(v);
			return v;
		}

		// Runs f unless v is null or a destroyed Unity object.
		public static void VRunIfNotNull<T>(this T v, Util.DelegateVoidParam<T> f) where T : class
		{
			if (!ExtensionMethods.IsNull(v)) f(v);
		}

		// Stable ascending sort by key, in place; returns the same list.
		public static List<T> VSort<T, K>(this List<T> l, Util.DelegateParam<K, T> key) where K : IComparable
		{
			if (l == null || l.Count < 2) return l;
			var sorted = l.Select(v => new KeyValuePair<K, T>(key(v), v))
				.OrderBy(p => p.Key, Comparer<K>.Default)
				.Select(p => p.Value)
				.ToList();
			l.Clear();
			l.AddRange(sorted);
			return l;
		}

		// Groups by key (keys and members in list order).
		public static Dictionary<K, List<T>> VMapDictionary<T, K>(this List<T> l, Util.DelegateParam<K, T> key)
		{
			return VMapDictionary_Indexed<T, K>(l, (i, v) => key(v));
		}

		// Groups by key(index, element).
		public static Dictionary<K, List<T>> VMapDictionary_Indexed<T, K>(this List<T> l, Util.DelegateParam<int, T, K> key)
		{
			var d = new Dictionary<K, List<T>>();
			if (l == null) return d;
			for (int i = 0; i < l.Count; i++) {
				K k = key(i, l[i]);
				List<T> g;
				if (!d.TryGetValue(k, out g)) {
					g = new List<T>();
					d.Add(k, g);
				}
				g.Add(l[i]);
			}
			return d;
		}

		// Removes the matching elements and returns them in their original order.
		public static List<T> VFindAndPopAll_KeepOrder<T>(this List<T> l, Util.DelegateParam<bool, T> match)
		{
			var popped = new List<T>();
			if (l == null) return popped;
			var kept = new List<T>();
			foreach (var v in l) {
				if (match(v)) popped.Add(v);
				else kept.Add(v);
			}
			if (popped.Count > 0) {
				l.Clear();
				l.AddRange(kept);
			}
			return popped;
		}

		// Weighted random pick (weights <= 0 are never picked); uniform if no weight is positive; default when empty.
		public static T VGetRandomElem_FollowDistributed<T>(this List<T> l, Util.DelegateParam<int, T> weight)
		{
			if (l == null || l.Count == 0) return default(T);
			var weights = new long[l.Count];
			long total = 0;
			for (int i = 0; i < l.Count; i++) {
				long w = weight(l[i]);
				weights[i] = w > 0 ? w : 0;
				total += weights[i];
			}
			if (total <= 0) return l[Util.GetRandomNumberIntInclusive(0, l.Count - 1)];
			long r = (long)(UnityEngine.Random.value * total);
			if (r >= total) r = total - 1;
			for (int i = 0; i < l.Count; i++) {
				if (r < weights[i]) return l[i];
				r -= weights[i];
			}
			return l[l.Count - 1];
		}

		public static T VRandomElem<T>(this List<T> l)
		{
			return l.GetRandomElem();
		}

		// Appends conv(element) to dst for every element of src.
		public static void VCopyTo<T, R>(this List<T> src, List<R> dst, Util.DelegateParam<R, T> conv)
		{
			if (src == null || dst == null) return;
			foreach (var v in src) dst.Add(conv(v));
		}

		public static void VChangeLocalPositionX(this Transform t, float x)
		{
			Vector3 p = t.localPosition;
			p.x = x;
			t.localPosition = p;
		}

		public static void VChangePositionY(this Transform t, float y)
		{
			Vector3 p = t.position;
			p.y = y;
			t.position = p;
		}

		public static int Vabs(this int v)
		{
			return v < 0 ? -v : v;
		}

		public static float Vabs(this float v)
		{
			return Math.Abs(v);
		}
	}
}
