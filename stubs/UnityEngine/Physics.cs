// Stand-in for the engine's physics (UnityEngine): a flat ground at y = 0, round colliders that
// report overlaps, and rigidbodies with gravity, forces and ground friction.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum RigidbodyConstraints { FreezeRotation = 112 }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<string> touching = new HashSet<string>();

		internal static void Reset() { touching.Clear(); }

		/// <summary>Hits the ground plane y = 0 when the ray goes down from above it within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			// Only the ground plane y = 0 can be hit and layerMask is ignored; Unity tests every
			// collider in the masked layers.
			if (ray.direction.y >= 0 || ray.origin.y < 0) return false;
			float distance = ray.origin.y / -ray.direction.y;
			if (distance > maxDistance) return false;
			hitInfo.point = ray.origin + ray.direction * distance;
			return true;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, -1);
		}

		/// <summary>One physics step: moves the bodies, then sends the overlap messages.</summary>
		internal static void Step(float dt)
		{
			foreach (Behaviour b in Engine.behaviours.ToArray())
			{
				Rigidbody body = b as Rigidbody;
				if (body != null && body.gameObject.activeInHierarchy) body.Simulate(dt);
			}

			List<Collider> colliders = new List<Collider>();
			foreach (Behaviour b in Engine.behaviours)
			{
				Collider c = b as Collider;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy) colliders.Add(c);
			}
			HashSet<string> now = new HashSet<string>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], c = colliders[j];
					if (Root(a) == Root(c) || Vector3.Distance(a.transform.position, c.transform.position) > a.radius + c.radius) continue;
					string key = a.order + "/" + c.order;
					now.Add(key);
					bool trigger = a.isTrigger || c.isTrigger;
					// Colliders are spheres of the given radius. No exit messages and no
					// OnCollisionStay are ever sent, though Unity sends them.
					if (touching.Contains(key))
					{
						if (trigger) { a.gameObject.SendMessage("OnTriggerStay", c); c.gameObject.SendMessage("OnTriggerStay", a); }
					}
					else if (trigger)
					{
						a.gameObject.SendMessage("OnTriggerEnter", c);
						c.gameObject.SendMessage("OnTriggerEnter", a);
					}
					else
					{
						a.gameObject.SendMessage("OnCollisionEnter", new Collision(c));
						c.gameObject.SendMessage("OnCollisionEnter", new Collision(a));
					}
				}
			}
			touching = now;
		}

		static Transform Root(Component c)
		{
			Transform t = c.transform;
			while (t.parent != null) t = t.parent;
			return t;
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Behaviour
	{
		public float radius = 0.5f;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }

		internal Collision(Collider other)
		{
			collider = other;
		}
	}

	public class Rigidbody : Behaviour
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		/// <summary>How fast the ground slows a slide, per second.</summary>
		public float groundFriction = 5;
		public RigidbodyConstraints constraints;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

		internal void Simulate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			Vector3 p = transform.position + velocity * dt;
			if (p.y <= 0)
			{
				// The ground stops the fall, and its friction slows a slide until it stops.
				p.y = 0;
				if (velocity.y < 0) velocity.y = 0;
				Vector3 slide = new Vector3(velocity.x, 0, velocity.z) * Mathf.Max(0, 1 - groundFriction * dt);
				if (slide.magnitude < 0.05f) slide = Vector3.zero;
				velocity = new Vector3(slide.x, velocity.y, slide.z);
			}
			transform.position = p;
		}
	}
}
