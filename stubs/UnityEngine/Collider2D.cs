// Stands in for UnityEngine.Collider2D, its circle, box and polygon shapes, Collision2D and ContactPoint2D (Unity's 2D physics module).
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		[SerializeField] internal bool m_IsTrigger;
		[SerializeField] internal PhysicsMaterial2D m_Material;
		internal Rigidbody2D m_body;
		internal Vector2 m_worldCenter;
		internal float m_worldRadius;
		internal Vector2[] m_worldPoints;

		internal Rigidbody2D Body()
		{
			return GetComponentInParent<Rigidbody2D>();
		}

		internal abstract void UpdateWorldShape();

		protected void SetWorldPolygon(Vector2[] points)
		{
			m_worldPoints = new Vector2[points.Length];
			for (int i = 0; i < points.Length; ++i)
			{
				m_worldPoints[i] = transform.TransformPoint(points[i]);
			}
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_Radius = 0.5f;

		/// <summary>
		/// Get only here; Unity's radius can also be set.
		/// </summary>
		public float radius
		{
			get { return m_Radius; }
		}

		internal override void UpdateWorldShape()
		{
			Vector3 scale = transform.lossyScale;
			m_worldCenter = transform.position;
			m_worldRadius = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Size = Vector2.one;

		internal override void UpdateWorldShape()
		{
			// There is no offset here, so the box stays centred on the transform, while Unity's
			// BoxCollider2D shifts it by its offset.
			Vector2 half = m_Size * 0.5f;
			SetWorldPolygon(new[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), half, new Vector2(-half.x, half.y) });
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		[SerializeField] private Vector2[] m_Points;

		internal override void UpdateWorldShape()
		{
			SetWorldPolygon(m_Points);
		}
	}

	public struct ContactPoint2D
	{
		private Vector2 m_Point;
		private Vector2 m_Normal;

		internal ContactPoint2D(Vector2 point, Vector2 normal)
		{
			m_Point = point;
			m_Normal = normal;
		}

		public Vector2 point
		{
			get { return m_Point; }
		}

		// Points from the other collider toward the one the message is sent to, as Unity's does.
		public Vector2 normal
		{
			get { return m_Normal; }
		}
	}

	public class Collision2D
	{
		private readonly Collider2D m_Collider;
		private readonly ContactPoint2D[] m_Contacts;

		internal Collision2D(Collider2D collider, ContactPoint2D contact)
		{
			m_Collider = collider;
			// Always exactly one contact; Unity's Collision2D can hold several.
			m_Contacts = new[] { contact };
		}

		public GameObject gameObject
		{
			get
			{
				return m_Collider.m_body != null ? m_Collider.m_body.gameObject : m_Collider.gameObject;
			}
		}

		public ContactPoint2D[] contacts
		{
			get { return m_Contacts; }
		}
	}
}
