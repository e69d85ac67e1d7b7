// Stands in for UnityEngine.Physics2D (Unity's Box2D module): a plain step of bodies, circle contacts and queries.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		private const float CONTACT_SLOP = 0.01f;

		public static bool autoSimulation { get; set; } = true;
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		private static readonly uint[] s_layerIgnored = new uint[32];
		private static readonly HashSet<(Collider2D, Collider2D)> s_ignored = new HashSet<(Collider2D, Collider2D)>();
		private static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
			s_ignored.Add((collider1, collider2));
			s_ignored.Add((collider2, collider1));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore)
			{
				s_layerIgnored[layer1] |= 1u << layer2;
				s_layerIgnored[layer2] |= 1u << layer1;
			}
			else
			{
				s_layerIgnored[layer1] &= ~(1u << layer2);
				s_layerIgnored[layer2] &= ~(1u << layer1);
			}
		}

		internal static void ResetSettings()
		{
			autoSimulation = true;
			gravity = new Vector2(0f, -9.81f);
			System.Array.Clear(s_layerIgnored);
			s_ignored.Clear();
			s_touching.Clear();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			List<Collider2D> hits = new List<Collider2D>();
			foreach (Collider2D collider in LiveColliders())
			{
				if (Touch(point, radius, collider, 0f, out _, out _, out _))
				{
					hits.Add(collider);
				}
			}
			return hits.ToArray();
		}

		public static void Simulate(float step)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				body.Integrate(step);
			}

			List<Collider2D> colliders = LiveColliders();
			List<bool> dynamic = colliders.ConvertAll(c => IsDynamic(c.m_body));
			List<(string, Collider2D, object)> messages = new List<(string, Collider2D, object)>();
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; ++i)
			{
				for (int j = i + 1; j < colliders.Count; ++j)
				{
					// Box2D only makes contacts where a dynamic body takes part.
					if (!(dynamic[i] || dynamic[j]))
					{
						continue;
					}
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					Rigidbody2D bodyA = a.m_body;
					Rigidbody2D bodyB = b.m_body;
					if (bodyA == bodyB || s_ignored.Contains((a, b))
						|| (s_layerIgnored[a.gameObject.layer] & (1u << b.gameObject.layer)) != 0
						|| !Contact(a, b, out Vector2 normal, out float depth, out Vector2 point))
					{
						continue;
					}

					touching.Add((a, b));
					bool isNew = !s_touching.Contains((a, b));
					if (a.m_IsTrigger || b.m_IsTrigger)
					{
						if (isNew)
						{
							messages.Add(("OnTriggerEnter2D", a, b));
							messages.Add(("OnTriggerEnter2D", b, a));
						}
						continue;
					}

					Resolve(a, bodyA, b, bodyB, normal, depth);
					if (isNew)
					{
						messages.Add(("OnCollisionEnter2D", a, new Collision2D(b, new ContactPoint2D(point, -normal))));
						messages.Add(("OnCollisionEnter2D", b, new Collision2D(a, new ContactPoint2D(point, normal))));
					}
				}
			}

			// Only trigger exits are reported here; Unity also sends OnCollisionExit2D and the
			// Stay messages, which this stub never sends.
			foreach ((Collider2D a, Collider2D b) in s_touching)
			{
				// Box2D reports a trigger leaving also when a collider is disabled; a destroyed one is gone.
				if (!touching.Contains((a, b)) && a != null && b != null && (a.m_IsTrigger || b.m_IsTrigger))
				{
					messages.Add(("OnTriggerExit2D", a, b));
					messages.Add(("OnTriggerExit2D", b, a));
				}
			}
			s_touching = touching;

			foreach ((string message, Collider2D receiver, object argument) in messages)
			{
				receiver.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
				Rigidbody2D body = receiver.m_body;
				if (body != null && body.gameObject != receiver.gameObject)
				{
					body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		private static List<Collider2D> LiveColliders()
		{
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
			{
				if (collider.enabled)
				{
					collider.m_body = collider.Body();
					collider.UpdateWorldShape();
					colliders.Add(collider);
				}
			}
			// A fixed order keeps each pair's key the same from step to step.
			colliders.Sort((x, y) => x.GetInstanceID().CompareTo(y.GetInstanceID()));
			return colliders;
		}

		private static bool IsDynamic(Rigidbody2D body)
		{
			return body != null && body.bodyType == RigidbodyType2D.Dynamic;
		}

		private static float InverseMass(Rigidbody2D body)
		{
			return IsDynamic(body) ? 1f / body.m_Mass : 0f;
		}

		private static Vector2 Velocity(Rigidbody2D body)
		{
			return body != null && body.bodyType != RigidbodyType2D.Static ? body.velocity : Vector2.zero;
		}

		private static float Bounciness(Collider2D collider, Rigidbody2D body)
		{
			PhysicsMaterial2D material = collider.m_Material != null ? collider.m_Material : body != null ? body.m_Material : null;
			return material != null ? material.bounciness : 0f;
		}

		// Separates the pair along the normal (from a to b) and reflects their approach with the larger bounciness, as Box2D mixes it.
		private static void Resolve(Collider2D a, Rigidbody2D bodyA, Collider2D b, Rigidbody2D bodyB, Vector2 normal, float depth)
		{
			float inverseA = InverseMass(bodyA);
			float inverseB = InverseMass(bodyB);
			float inverseSum = inverseA + inverseB;
			if (depth > 0f)
			{
				Move(bodyA, normal * (-depth * inverseA / inverseSum));
				Move(bodyB, normal * (depth * inverseB / inverseSum));
			}

			// No friction is applied to the pair in this stub, while Box2D also applies friction
			// along the contact tangent.
			float approach = Vector2.Dot(Velocity(bodyB) - Velocity(bodyA), normal);
			if (approach < 0f)
			{
				float bounciness = Mathf.Max(Bounciness(a, bodyA), Bounciness(b, bodyB));
				float impulse = -(1f + bounciness) * approach / inverseSum;
				if (inverseA > 0f)
				{
					bodyA.velocity -= normal * (impulse * inverseA);
				}
				if (inverseB > 0f)
				{
					bodyB.velocity += normal * (impulse * inverseB);
				}
			}
		}

		private static void Move(Rigidbody2D body, Vector2 delta)
		{
			if (body != null && delta != Vector2.zero)
			{
				body.transform.position += (Vector3)delta;
			}
		}

		// Only pairs with a circle in them touch; the normal points from a to b.
		private static bool Contact(Collider2D a, Collider2D b, out Vector2 normal, out float depth, out Vector2 point)
		{
			if (a.m_worldPoints == null)
			{
				return Touch(a.m_worldCenter, a.m_worldRadius, b, CONTACT_SLOP, out normal, out depth, out point);
			}
			// Two shapes that both have world points never touch in this stub, while Unity's Box2D
			// collides box and polygon colliders with each other.
			if (b.m_worldPoints != null)
			{
				normal = point = Vector2.zero;
				depth = 0f;
				return false;
			}
			bool touches = Touch(b.m_worldCenter, b.m_worldRadius, a, CONTACT_SLOP, out normal, out depth, out point);
			normal = -normal;
			return touches;
		}

		// A circle against a collider's world shape; the normal points from the circle toward the collider.
		private static bool Touch(Vector2 center, float radius, Collider2D collider, float slop, out Vector2 normal, out float depth, out Vector2 point)
		{
			Vector2[] points = collider.m_worldPoints;
			if (points == null)
			{
				Vector2 apart = collider.m_worldCenter - center;
				float distance = apart.magnitude;
				normal = distance > 0f ? apart / distance : Vector2.up;
				depth = radius + collider.m_worldRadius - distance;
				point = center + normal * (radius - depth * 0.5f);
				return depth > -slop;
			}

			point = center;
			float nearest = float.MaxValue;
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 edge = points[i] - points[j];
				Vector2 onEdge = points[j] + edge * Mathf.Clamp01(Vector2.Dot(center - points[j], edge) / edge.sqrMagnitude);
				float squared = (center - onEdge).sqrMagnitude;
				if (squared < nearest)
				{
					nearest = squared;
					point = onEdge;
				}
				if ((points[i].y > center.y) != (points[j].y > center.y)
					&& center.x < (points[j].x - points[i].x) * (center.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
				{
					inside = !inside;
				}
			}
			float gap = Mathf.Sqrt(nearest);
			Vector2 toSurface = gap > 0f ? (point - center) / gap : Vector2.up;
			normal = inside ? -toSurface : toSurface;
			depth = inside ? radius + gap : radius - gap;
			return depth > -slop;
		}
	}
}
