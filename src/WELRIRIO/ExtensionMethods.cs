/*
 * Extension helpers used across the game: lenient number conversion, null-tolerant list and
 * dictionary access, and small operations on Unity objects. ToInt and ToInt64 try the integer
 * reader TryInteger first and fall back to the floating reader TryDouble, both using invariant
 * culture, and return the caller's default when neither can read the value. List and dictionary
 * getters return a default or a generated value on a miss instead of throwing, and
 * ReplaceAtSurpress pads lists so any index can be written. The Unity helpers count a destroyed
 * object as null, either through Unity's overloaded null test or through IsNull.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace WELRIRIO
{
	// The maker's extension methods on strings, numbers, lists, dictionaries and Unity objects.
	public static partial class ExtensionMethods
	{
		// ---- strings and numbers ----

		public static bool IsNullOrEmptyStr(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		public static bool IsNullOrEmpty(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		// string, int, long, double, float (and any other number) -> int; null or unreadable -> def.
		public static int ToInt(this object o, int def = 0)
		{
			double d;
			long l;
			// Integers are read as long first, so no precision is lost through double; a value
			// outside int range gives def rather than wrapping, e.g. "3000000000" gives def.
			if (TryInteger(o, out l)) {
				if (l > int.MaxValue || l < int.MinValue) return def;
				return (int)l;
			}
			// Text with a decimal point or exponent fails the integer reader and lands here; the
			// cast truncates toward zero, so "2.9" gives 2 and "-2.9" gives -2.
			if (TryDouble(o, out d)) {
				if (double.IsNaN(d) || d > int.MaxValue || d < int.MinValue) return def;
				return (int)d;
			}
			return def;
		}

		public static long ToInt64(this object o, long def = 0)
		{
			double d;
			long l;
			// Any long is returned as is, since it always fits.
			if (TryInteger(o, out l)) return l;
			if (TryDouble(o, out d)) {
				if (double.IsNaN(d) || d > long.MaxValue || d < long.MinValue) return def;
				return (long)d;
			}
			return def;
		}

		public static float ToFloat(this object o, float def = 0)
		{
			double d;
			if (TryDouble(o, out d)) return (float)d;
			return def;
		}

		static bool TryInteger(object o, out long v)
		{
			v = 0;
			if (o == null) return false;
			string s = o as string;
			// Thousands separators are not accepted, so "1,000" fails here and in TryDouble, and
			// ToInt returns def.
			if (s != null) return long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			if (o is bool) { v = (bool)o ? 1 : 0; return true; }
			// An enum becomes its underlying numeric value.
			if (o is Enum) { v = System.Convert.ToInt64(o, CultureInfo.InvariantCulture); return true; }
			if (o is int || o is long || o is short || o is byte || o is sbyte || o is ushort || o is uint) {
				v = System.Convert.ToInt64(o, CultureInfo.InvariantCulture);
				return true;
			}
			return false;
		}

		static bool TryDouble(object o, out double v)
		{
			v = 0;
			if (o == null) return false;
			string s = o as string;
			if (s != null) return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
			if (o is bool) { v = (bool)o ? 1 : 0; return true; }
			// decimal, float, double and ulong arrive here; a convertible type that cannot become
			// a double is treated as unreadable.
			if (o is IConvertible) {
				try {
					v = System.Convert.ToDouble(o, CultureInfo.InvariantCulture);
					return true;
				} catch (Exception) {
					return false;
				}
			}
			return false;
		}

		public static string ToStringSmart(this object o)
		{
			if (o == null) return string.Empty;
			// Invariant culture keeps 1.5 as "1.5" whatever the device locale.
			return System.Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		public static bool IsIncluded_Inclusive(this int v, int min, int max)
		{
			return min <= v && v <= max;
		}

		public static T Clip<T>(this T v, T min, T max) where T : IComparable<T>
		{
			// min is tested first, so if min is greater than max, a v below min returns min.
			if (v.CompareTo(min) < 0) return min;
			if (v.CompareTo(max) > 0) return max;
			return v;
		}

		public static bool IsZero(this float f)
		{
			// Absolute tolerance, so very small nonzero values such as 1e-7 also count as zero.
			return Math.Abs(f) < 1e-6f;
		}

		public static bool IsZero(this Vector2 v)
		{
			return Math.Abs(v.x) < 1e-6f && Math.Abs(v.y) < 1e-6f;
		}

		public static string TimeSpanToReadableText(this TimeSpan span)
		{
			return Util.ToReadableString(span);
		}

		// Base64 of the zlib stream (smallest size) of the UTF-8 text.
		public static string ZipString(this string s)
		{
			// A null string compresses the same way as an empty one.
			if (s == null) s = string.Empty;
			byte[] raw = Encoding.UTF8.GetBytes(s);
			using (var ms = new MemoryStream()) {
				// leaveOpen keeps ms usable after z is disposed; z must be disposed before
				// ToArray, because disposal writes the final zlib block.
				using (var z = new ZLibStream(ms, CompressionLevel.SmallestSize, true)) {
					z.Write(raw, 0, raw.Length);
				}
				return System.Convert.ToBase64String(ms.ToArray());
			}
		}

		// NGUI colour markup "[rrggbb]".
		public static string ColorToNguiLabel(this Color c)
		{
			// Example: r=1, g=0.5, b=0 gives 255, 128 (127.5 rounds to even), 0, so the result is
			// "[FF8000]".
			return "[" + Byte255(c.r).ToString("X2") + Byte255(c.g).ToString("X2") + Byte255(c.b).ToString("X2") + "]";
		}

		static int Byte255(float f)
		{
			// The clamp keeps components outside 0..1 within two hex digits.
			int v = (int)Math.Round(f * 255f);
			if (v < 0) v = 0;
			if (v > 255) v = 255;
			return v;
		}

		public static bool IfTrue(this bool b, Util.DelegateVoid0Param f)
		{
			if (b && f != null) f();
			// Returning b lets calls chain, as in cond.IfTrue(a).Else(b).
			return b;
		}

		public static bool Else(this bool b, Util.DelegateVoid0Param f)
		{
			if (!b && f != null) f();
			return b;
		}

		// ---- getters with a fallback ----

		public static R GetIfNotNullOrElse<T, R>(this T v, Util.DelegateParam<R, T> ifNotNull, Util.DelegateParam<R, T> orElse)
		{
			// orElse still receives v, which may be a destroyed Unity object rather than a null
			// reference.
			return IsNull(v) ? orElse(v) : ifNotNull(v);
		}

		public static R GetSmart<T, R>(this T v, Util.DelegateParam<R, T> getter, R ifNull)
		{
			return IsNull(v) ? ifNull : getter(v);
		}

		// null, or a destroyed Unity object
		internal static bool IsNull(object o)
		{
			if (o == null) return true;
			var uo = o as UnityEngine.Object;
			// Unity's == reports a destroyed object as null even though the reference is set;
			// ReferenceEquals keeps non-Unity objects, for which the cast gives null, from being
			// counted as null.
			return !ReferenceEquals(uo, null) && uo == null;
		}

		// ---- lists ----

		// The element at i, or default for a null list or an index out of range (including -1).
		public static T GetValue<T>(this List<T> l, int i)
		{
			if (l == null || i < 0 || i >= l.Count) return default(T);
			return l[i];
		}

		public static T GetValue<T>(this List<T> l, int i, T def)
		{
			if (l == null || i < 0 || i >= l.Count) return def;
			return l[i];
		}

		public static T GetValue<T>(this IList<T> l, int i, Util.DelegateParam<T> gen)
		{
			// gen runs only on a miss, so a costly fallback is not built when the element exists.
			if (l == null || i < 0 || i >= l.Count) return gen != null ? gen() : default(T);
			return l[i];
		}

		// Sets l[i] = v, first padding the list with default values up to i.
		public static void ReplaceAtSurpress<T>(this List<T> l, int i, T v)
		{
			ReplaceAtSurpress(l, i, v, default(T));
		}

		public static void ReplaceAtSurpress<T>(this List<T> l, int i, T v, T padding)
		{
			if (l == null || i < 0) return;
			while (l.Count <= i) l.Add(padding);
			l[i] = v;
		}

		public static void ReplaceAtSurpress<T>(this IList<T> l, int i, T v, Util.DelegateParam<T> paddingGen)
		{
			if (l == null || i < 0) return;
			while (l.Count <= i) l.Add(paddingGen != null ? paddingGen() : default(T));
			l[i] = v;
		}

		public static List<T> Clone<T>(this List<T> l)
		{
			// A null list clones to an empty list, not null.
			return l == null ? new List<T>() : new List<T>(l);
		}

		// dst becomes a copy of src.
		public static void CloneTo<T>(this List<T> src, List<T> dst)
		{
			// Without the same-reference check, Clear would empty the source before it is copied.
			if (dst == null || ReferenceEquals(src, dst)) return;
			dst.Clear();
			if (src != null) dst.AddRange(src);
		}

		public static void CopyListFrom<T>(this List<T> dst, List<T> src)
		{
			CloneTo(src, dst);
		}

		public static T GetRandomElem<T>(this List<T> l)
		{
			if (l == null || l.Count == 0) return default(T);
			return l[Util.GetRandomNumberIntInclusive(0, l.Count - 1)];
		}

		public static T GetFirst<T>(this List<T> l)
		{
			if (l == null || l.Count == 0) return default(T);
			return l[0];
		}

		public static T GetLast<T>(this List<T> l)
		{
			if (l == null || l.Count == 0) return default(T);
			return l[l.Count - 1];
		}

		// The first element with the smallest key, or default when empty.
		public static T ArgMin<T, K>(this List<T> l, Util.DelegateParam<K, T> key)
		{
			return ArgBest(l, key, -1);
		}

		public static T ArgMax<T, K>(this List<T> l, Util.DelegateParam<K, T> key)
		{
			return ArgBest(l, key, 1);
		}

		static T ArgBest<T, K>(List<T> l, Util.DelegateParam<K, T> key, int sign)
		{
			if (l == null || l.Count == 0) return default(T);
			var cmp = Comparer<K>.Default;
			T best = l[0];
			K bestKey = key(best);
			for (int i = 1; i < l.Count; i++) {
				K k = key(l[i]);
				// The comparison is strict, so ties keep the earlier element; sign -1 turns it
				// into a minimum, e.g. keys [3, 1, 1] give index 1.
				if (cmp.Compare(k, bestKey) * sign > 0) {
					best = l[i];
					bestKey = k;
				}
			}
			return best;
		}

		public static void Shuffle_WriteToOriginal<T>(this List<T> l)
		{
			if (l == null) return;
			// Fisher–Yates shuffle: j ranges over 0..i inclusive, so an element may stay in place.
			for (int i = l.Count - 1; i > 0; i--) {
				int j = Util.GetRandomNumberIntInclusive(0, i);
				T t = l[i];
				l[i] = l[j];
				l[j] = t;
			}
		}

		// ---- dictionaries ----

		// The value for key, or default for a missing key or a null dictionary.
		public static V GetValue<K, V>(this Dictionary<K, V> d, K key)
		{
			V v;
			// The null-key check avoids the ArgumentNullException that TryGetValue throws for a
			// null reference key.
			if (d == null || key == null || !d.TryGetValue(key, out v)) return default(V);
			return v;
		}

		public static V GetValue<K, V>(this Dictionary<K, V> d, K key, V def)
		{
			V v;
			if (d == null || key == null || !d.TryGetValue(key, out v)) return def;
			return v;
		}

		// Kept on IDictionary on purpose: a Dictionary form would make GetValue(key, null) ambiguous.
		public static V GetValue<K, V>(this IDictionary<K, V> d, K key, Util.DelegateParam<V> gen)
		{
			V v;
			if (d == null || key == null || !d.TryGetValue(key, out v)) return gen != null ? gen() : default(V);
			return v;
		}

		public static V GetOrCreate<K, V>(this Dictionary<K, V> d, K key, Util.DelegateParam<V> gen)
		{
			V v;
			// The generated value is stored, so later calls return the same instance; a null gen
			// stores default(V).
			if (d.TryGetValue(key, out v)) return v;
			v = gen != null ? gen() : default(V);
			d.Add(key, v);
			return v;
		}

		// Adds or replaces.
		public static void ReplaceAtSurpress<K, V>(this Dictionary<K, V> d, K key, V v)
		{
			if (d == null) return;
			// The indexer replaces an existing key where Add would throw.
			d[key] = v;
		}

		// ---- Unity objects ----

		// Sets the object's active flag only when it changes; null-safe.
		public static void SetActiveSmart(this GameObject go, bool active)
		{
			if (go == null) return;
			if (go.activeSelf != active) go.SetActive(active);
		}

		public static void SetActiveSmart(this Component c, bool active)
		{
			if (c == null) return;
			SetActiveSmart(c.gameObject, active);
		}

		// Alive, active in the hierarchy and (for a Behaviour) enabled.
		public static bool IsActiveSmart(this Component c)
		{
			if (c == null) return false;
			// activeInHierarchy is false when any parent is inactive, even if the object's own
			// flag is set.
			if (!c.gameObject.activeInHierarchy) return false;
			var b = c as Behaviour;
			// Components that are not Behaviours, such as Transform, have no enabled flag and
			// count as active.
			return ReferenceEquals(b, null) || b.enabled;
		}

		public static void SetActive(this Component c, bool active)
		{
			if (c == null) return;
			c.gameObject.SetActive(active);
		}

		public static void DestroyGameObject(this Component c)
		{
			if (c == null) return;
			UnityEngine.Object.Destroy(c.gameObject);
		}

		public static void DestroyGameObject(this GameObject go)
		{
			if (go == null) return;
			UnityEngine.Object.Destroy(go);
		}

		// The direct children, in order.
		public static List<Transform> ToList(this Transform t)
		{
			var list = new List<Transform>();
			if (t == null) return list;
			int n = t.childCount;
			for (int i = 0; i < n; i++) list.Add(t.GetChild(i));
			return list;
		}

		// Instantiates prefab under parent with a local identity transform and returns the new component.
		public static T CreateChild<T>(this Component parent, T prefab) where T : Component
		{
			// The new object is parented in local space; the lines below then discard the prefab's
			// own position, scale and rotation.
			T created = UnityEngine.Object.Instantiate(prefab, parent.transform);
			Transform t = created.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			t.localEulerAngles = Vector3.zero;
			return created;
		}

		// Resets and plays every UITweener on go and below it (inactive ones included).
		public static void ResetAllTweensAndPlay(this GameObject go)
		{
			if (go == null) return;
			foreach (var tw in go.GetComponentsInChildren<UITweener>(true)) {
				// Resetting first makes each tween restart from its start value instead of
				// continuing from where it stopped.
				tw.ResetToBeginning();
				tw.PlayForward();
			}
		}

		public static void ResetAllTweensAndPlay(this Component c)
		{
			if (c == null) return;
			ResetAllTweensAndPlay(c.gameObject);
		}

		public static T GetOrCreateComponent<T>(this GameObject go) where T : Component
		{
			T c = go.GetComponent<T>();
			// AddComponent runs only when GetComponent finds nothing, so an existing component is
			// reused.
			if (c == null) c = go.AddComponent<T>();
			return c;
		}

		// Every T on c's object and below it, inactive ones included.
		public static List<T> FindAllInHierarchyRecuvely<T>(this Component c) where T : Component
		{
			var list = new List<T>();
			if (c == null) return list;
			list.AddRange(c.GetComponentsInChildren<T>(true));
			return list;
		}

		// "Root/Parent/Name"
		public static string GetHierarchyName(this Component c)
		{
			if (c == null) return string.Empty;
			var sb = new StringBuilder(c.gameObject.name);
			// Each parent's name is inserted at the front while walking up, e.g. Button under
			// Panel under Root gives "Root/Panel/Button".
			for (Transform p = c.transform.parent; p != null; p = p.parent)
				sb.Insert(0, p.gameObject.name + "/");
			return sb.ToString();
		}
	}
}
