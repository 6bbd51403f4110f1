using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace WELRIRIO
{
	// The maker's general helpers: delegate types, a pair, random picks, time stamps, and a few scene/transform helpers.
	public static partial class Util
	{
		public delegate R DelegateParam<R>();
		public delegate R DelegateParam<R, P>(P p);             // result first
		public delegate R DelegateParam<P1, P2, R>(P1 a, P2 b); // result last (SlackLog, VMapDictionary_Indexed)
		public delegate void DelegateVoid0Param();
		public delegate void DelegateVoidParam<P>(P p);
		public delegate void DelegateVoidParam<P1, P2>(P1 a, P2 b);

		public class Struct<T1, T2>
		{
			public T1 v1;
			public T2 v2;

			public Struct(T1 a, T2 b)
			{
				v1 = a;
				v2 = b;
			}

			public override string ToString()
			{
				return "(" + v1 + ", " + v2 + ")";
			}
		}

		public static Struct<T1, T2> MakeTuple<T1, T2>(T1 a, T2 b)
		{
			return new Struct<T1, T2>(a, b);
		}

		// ---- random ----

		public static T RandomGet<T>(params T[] items)
		{
			if (items == null || items.Length == 0) return default(T);
			return items[GetRandomNumberIntInclusive(0, items.Length - 1)];
		}

		public static int GetRandomNumberIntInclusive(int min, int max)
		{
			if (max < min) { int t = min; min = max; max = t; }
			long span = (long)max - min + 1;
			long r = (long)(UnityEngine.Random.value * span);
			if (r >= span) r = span - 1;
			return (int)(min + r);
		}

		public static float GetRandomNumberFloatInclusive(float min, float max)
		{
			return min + UnityEngine.Random.value * (max - min);
		}

		// ---- time stamps ----

		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// Unix seconds (UTC) as text. A Local DateTime is converted to UTC first; others are taken as UTC.
		public static string DatetimeToTimestamp(DateTime t)
		{
			if (t.Kind == DateTimeKind.Local) t = t.ToUniversalTime();
			long sec = (long)Math.Floor((t.Ticks - Epoch.Ticks) / (double)TimeSpan.TicksPerSecond);
			return sec.ToString(CultureInfo.InvariantCulture);
		}

		// Reads what DatetimeToTimestamp writes (Unix seconds), and also DateTime.ToString() text
		// (MiniJSON stores DateTime values that way). Unreadable text gives DateTime.MinValue.
		public static DateTime DateTimeFromTimestamp(string s)
		{
			if (string.IsNullOrEmpty(s)) return DateTime.MinValue;
			s = s.Trim();
			long sec;
			if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out sec)) {
				try {
					return Epoch.AddSeconds(sec);
				} catch (ArgumentOutOfRangeException) {
					return DateTime.MinValue;
				}
			}
			DateTime parsed;
			if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed)
				|| DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)) {
				if (parsed.Kind == DateTimeKind.Local) parsed = parsed.ToUniversalTime();
				return DateTime.SpecifyKind(parsed, DateTimeKind.Utc);
			}
			return DateTime.MinValue;
		}

		// ---- conversions ----

		public static string MergeListToString<T>(List<T> list, string sep)
		{
			if (list == null) return string.Empty;
			var parts = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
				parts[i] = System.Convert.ToString(list[i], CultureInfo.InvariantCulture);
			return string.Join(sep, parts);
		}

		// A JSON key or value (string, long, double, bool ...) as T: numbers, enums (name or number), strings.
		public static T Convert<T>(object o)
		{
			if (o is T) return (T)o;
			Type t = typeof(T);
			Type u = Nullable.GetUnderlyingType(t);
			if (u != null) {
				if (o == null) return default(T);
				t = u;
			}
			if (o == null) return default(T);
			if (t == typeof(string)) return (T)(object)System.Convert.ToString(o, CultureInfo.InvariantCulture);
			if (t.IsEnum) {
				string s = o as string;
				if (s != null) return (T)Enum.Parse(t, s.Trim(), true);
				return (T)Enum.ToObject(t, System.Convert.ToInt64(o, CultureInfo.InvariantCulture));
			}
			if (t == typeof(DateTime)) return (T)(object)DateTimeFromTimestamp(o.ToString());
			return (T)System.Convert.ChangeType(o, t, CultureInfo.InvariantCulture);
		}

		// ---- scene ----

		// Every T in the loaded scenes, inactive ones included.
		public static List<T> FindAllInCurrentScene<T>() where T : Component
		{
			var found = UnityEngine.Object.FindObjectsOfType<T>(true);
			var list = new List<T>();
			if (found != null) {
				foreach (var c in found)
					if (c != null) list.Add(c);
			}
			return list;
		}

		// Tweens go's localScale to toScale in `time` seconds; `lerp` is the easing power (1 = linear, 2, 3 = ease out).
		// The last flag is kept for the callers (always true); it has no effect here.
		public static IEnumerator ScaleLocalTo(GameObject go, Vector3 toScale, float time, int lerp, bool flag)
		{
			if (go == null) yield break;
			Vector3 from = go.transform.localScale;
			float elapsed = 0f;
			while (elapsed < time) {
				if (go == null) yield break;
				float r = Ease(elapsed / time, lerp);
				go.transform.localScale = from + (toScale - from) * r;
				yield return null;
				elapsed += Time.deltaTime;
			}
			if (go != null) go.transform.localScale = toScale;
		}

		// 1 - (1 - r)^power for r in 0..1 (clamped); power 1 or less is linear. scMover uses it too.
		internal static float Ease(float r, int power)
		{
			if (r <= 0f) return 0f;
			if (r >= 1f) return 1f;
			if (power <= 1) return r;
			return 1f - (float)Math.Pow(1f - r, power);
		}

		// Colour of a block value (2, 4, 8 ... 131072). bright=true gives the plain colour, false a darker one.
		public static Color ScoreColor(int blockNumber, bool bright)
		{
			Color[] palette = {
				new Color(0.93f, 0.89f, 0.85f), // 2
				new Color(0.93f, 0.88f, 0.78f), // 4
				new Color(0.95f, 0.69f, 0.47f), // 8
				new Color(0.96f, 0.58f, 0.39f), // 16
				new Color(0.96f, 0.49f, 0.37f), // 32
				new Color(0.96f, 0.37f, 0.23f), // 64
				new Color(0.93f, 0.81f, 0.45f), // 128
				new Color(0.93f, 0.80f, 0.38f), // 256
				new Color(0.93f, 0.78f, 0.31f), // 512
				new Color(0.93f, 0.77f, 0.25f), // 1024
				new Color(0.93f, 0.76f, 0.18f), // 2048
				new Color(0.60f, 0.85f, 0.35f), // 4096
				new Color(0.35f, 0.75f, 0.90f), // 8192
				new Color(0.55f, 0.45f, 0.90f), // 16384
				new Color(0.90f, 0.40f, 0.80f), // 32768
				new Color(0.95f, 0.30f, 0.50f), // 65536
				new Color(1.00f, 0.95f, 0.30f), // 131072
			};
			int idx = 0;
			int n = blockNumber;
			while (n > 2) { n >>= 1; idx++; }
			if (idx >= palette.Length) idx = palette.Length - 1;
			Color c = palette[idx];
			if (!bright) c = new Color(c.r * 0.7f, c.g * 0.7f, c.b * 0.7f, 1f);
			return c;
		}

		// ---- transforms ----

		// Puts t at pos (x and y only; t keeps its own z). Space.World moves position, Space.Self localPosition.
		public static Transform Put2DOnly(this Transform t, Vector3 pos, Space space = Space.World)
		{
			if (t == null) return t;
			if (space == Space.World) {
				Vector3 cur = t.position;
				t.position = new Vector3(pos.x, pos.y, cur.z);
			} else {
				Vector3 cur = t.localPosition;
				t.localPosition = new Vector3(pos.x, pos.y, cur.z);
			}
			return t;
		}

		// Moves c to target's x and y (c keeps its z) and returns c.
		public static T Put2DOnly<T>(this T c, Component target, Space space = Space.World) where T : Component
		{
			if (c == null || target == null) return c;
			Transform tt = target.transform;
			Put2DOnly(c.transform, space == Space.World ? tt.position : tt.localPosition, space);
			return c;
		}

		public static T Put2DOnly<T>(this T c, GameObject target, Space space = Space.World) where T : Component
		{
			if (c == null || target == null) return c;
			return Put2DOnly(c, target.transform, space);
		}

		// The nearest T on a parent of c (c's own object excluded), or null.
		public static T GetNearestParent<T>(this Component c) where T : Component
		{
			if (c == null) return null;
			Transform p = c.transform.parent;
			while (p != null) {
				T found = p.GetComponent<T>();
				if (found != null) return found;
				p = p.parent;
			}
			return null;
		}

		// e.g. "2d 03:04:05", "03:04:05", "04:05". Negative spans read as zero.
		public static string ToReadableString(this TimeSpan span)
		{
			if (span < TimeSpan.Zero) span = TimeSpan.Zero;
			if (span.Days > 0)
				return string.Format(CultureInfo.InvariantCulture, "{0}d {1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds);
			if (span.Hours > 0)
				return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
			return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", span.Minutes, span.Seconds);
		}
	}
}
