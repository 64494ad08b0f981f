// Stand-in for the Unity engine: plain physics - axis-aligned box colliders, raycasts, trigger messages, 2D spin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// A world axis-aligned box from the position, the lossy scale, center and size.
		internal override bool Bounds(out Vector3 min, out Vector3 max)
		{
			// Rotation is ignored, whereas Unity's box colliders turn with their transform.
			var s = transform.lossyScale;
			var c = transform.position + Vector3.Scale(center, s);
			var half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
			min = c - half; max = c + half;
			return true;
		}
	}

	/// <summary>
	/// This only marks an object for the trigger checks below and never moves it, unlike Unity's
	/// Rigidbody, which the physics engine moves under gravity and forces.
	/// </summary>
	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Collider collider;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public enum ForceMode2D { Force, Impulse }

	public class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual bool Bounds(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = Vector2.one;

		internal override bool Bounds(out Vector2 min, out Vector2 max)
		{
			var s = transform.lossyScale;
			var p = transform.position;
			var c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			var half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
			min = c - half; max = c + half;
			return true;
		}
	}

	public class Rigidbody2D : Component
	{
		public float angularVelocity;   // degrees a second
		public float angularDrag = 0.05f;
		public float inertia = 1;

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
			angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Clear() => touching.Clear();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
			Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

		// The nearest hit among enabled box colliders on active objects in the mask (a ray starting inside a box misses it).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			var dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (var c in EngineHost.FindAll<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Bounds(out var min, out var max)) continue;
				if (Slab(origin, dir, min, max, out float t) && t <= maxDistance && t < best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
		{
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) { tEnter = 0; return false; }
					continue;
				}
				float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
			}
			tEnter = t0;
			return t0 <= t1 && t0 >= 0;
		}

		static bool HasBody(Component c)
		{
			for (var t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		static void SendAll(GameObject go, string message, object arg)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) MessageSender.Send(mb, message, arg, true);
		}

		// Once a frame: Rigidbody2D spin, then trigger messages.
		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (var rb in EngineHost.FindAll<Rigidbody2D>())
			{
				rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward) * rb.transform.rotation;
				rb.angularVelocity *= 1 / (1 + rb.angularDrag * dt);
			}

			var cols = EngineHost.FindAll<Collider>().FindAll(c => c.enabled);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (!(a.isTrigger || b.isTrigger) || !(HasBody(a) || HasBody(b))) continue;
					if (!a.Bounds(out var amin, out var amax) || !b.Bounds(out var bmin, out var bmax)) continue;
					if (!(amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z)) continue;
					now.Add((a, b));
					// Only OnTriggerEnter is sent for 3D overlaps, whereas Unity also sends
					// OnTriggerStay while they last and OnTriggerExit when they end.
					if (touching.Contains((a, b))) continue;
					SendAll(a.gameObject, "OnTriggerEnter", b);
					SendAll(b.gameObject, "OnTriggerEnter", a);
				}
			touching = now;

			var cols2 = EngineHost.FindAll<Collider2D>().FindAll(c => c.enabled);
			for (int i = 0; i < cols2.Count; i++)
				for (int j = i + 1; j < cols2.Count; j++)
				{
					Collider2D a = cols2[i], b = cols2[j];
					// 2D pairs need no Rigidbody2D here and get only OnTriggerStay2D every frame,
					// whereas Unity requires a Rigidbody2D on one side and also sends
					// OnTriggerEnter2D and OnTriggerExit2D.
					if (!(a.isTrigger || b.isTrigger)) continue;
					if (!a.Bounds(out var amin, out var amax) || !b.Bounds(out var bmin, out var bmax)) continue;
					if (!(amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y)) continue;
					SendAll(a.gameObject, "OnTriggerStay2D", b);
					SendAll(b.gameObject, "OnTriggerStay2D", a);
				}
		}
	}
}
