// Stand-in for Unity's 2D physics (UnityEngine: Rigidbody2D, Collider2D, CircleCollider2D, Collision2D,
// Physics2D, RaycastHit2D). Not Unity (not Box2D): bodies integrate gravity, forces and drag; circles that
// start to overlap send OnTriggerEnter2D or OnCollisionEnter2D; there is no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f, drag, mass = 1f, angularVelocity, rotation;
		public bool isKinematic, fixedAngle;
		bool sleeping;
		internal Vector2 force;

		public void AddForce(Vector2 f) { force += f; sleeping = false; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() => sleeping;
		public bool IsAwake() => !sleeping;

		/// <summary>
		/// Unlike Unity, angularVelocity, rotation and fixedAngle are never read here, so a body
		/// never turns, and a kinematic body stays still instead of moving by its velocity.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (sleeping || isKinematic) { force = Vector2.zero; return; }
			velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
			velocity *= 1f / (1f + drag * dt);
			force = Vector2.zero;
			if (velocity.x != 0 || velocity.y != 0)
				transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		/// <summary>
		/// Every collider here is a circle of this radius, whereas in Unity only CircleCollider2D
		/// has a radius.
		/// </summary>
		public float radius = 0.5f;
		public Rigidbody2D attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
		}
		internal Vector2 Center => transform.TransformPoint(offset);
		internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal bool Live => enabled && !destroyed && gameObject.InScene && gameObject.activeInHierarchy;
	}

	public class CircleCollider2D : Collider2D { }

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
	}

	/// <summary>
	/// Only the collider is filled in, while Unity's hit also gives the point, normal and distance.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		const int IgnoreRaycastLayer = 2;

		internal static void Simulate(float dt)
		{
			var scene = Host.SceneObjects().Where(g => g.activeInHierarchy).ToList();
			foreach (var rb in scene.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList()) rb.Integrate(dt);
			var cols = scene.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();
			contacts.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live || !Overlap(p.Item1, p.Item2));
			var started = new List<(Collider2D a, Collider2D b)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					if (contacts.Contains((a, b)) || contacts.Contains((b, a))) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (Overlap(a, b)) { contacts.Add((a, b)); started.Add((a, b)); }
				}
			// triggers first, then collisions
			foreach (var (a, b) in started.Where(p => p.a.isTrigger || p.b.isTrigger))
			{
				if (a.Live && b.Live) Host.SendMessage(a.gameObject, "OnTriggerEnter2D", b);
				if (a.Live && b.Live) Host.SendMessage(b.gameObject, "OnTriggerEnter2D", a);
			}
			foreach (var (a, b) in started.Where(p => !p.a.isTrigger && !p.b.isTrigger))
			{
				if (a.Live && b.Live) Host.SendMessage(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
				if (a.Live && b.Live) Host.SendMessage(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
			}
		}

		static bool Overlap(Collider2D a, Collider2D b) => Vector2.Distance(a.Center, b.Center) < a.WorldRadius + b.WorldRadius;

		/// <summary>The first collider the ray meets; one it starts inside comes first. Ignore Raycast (layer 2) is passed over.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			var best = new RaycastHit2D();
			float bestDist = float.MaxValue;
			Vector2 d = direction.normalized;
			foreach (var c in Host.SceneObjects().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live && c.gameObject.layer != IgnoreRaycastLayer))
			{
				Vector2 m = origin - c.Center;
				float r = c.WorldRadius, b = m.x * d.x + m.y * d.y, cc = m.x * m.x + m.y * m.y - r * r;
				float dist;
				if (cc <= 0) dist = 0;
				else
				{
					float disc = b * b - cc;
					if (b > 0 || disc < 0) continue;
					dist = -b - Mathf.Sqrt(disc);
				}
				if (dist < bestDist) { bestDist = dist; best = new RaycastHit2D { collider = c }; }
			}
			return best;
		}
	}
}
