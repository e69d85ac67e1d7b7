// Stands in for UnityEngine.Rigidbody2D, RigidbodyType2D and PhysicsMaterial2D (Unity's 2D physics module).
namespace UnityEngine
{
	public enum RigidbodyType2D
	{
		Dynamic,
		Kinematic,
		Static
	}

	// A ScriptableObject here (an Object in Unity), so that a resource file can carry its values.
	public class PhysicsMaterial2D : ScriptableObject
	{
		public float bounciness;
	}

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] private RigidbodyType2D m_BodyType;
		[SerializeField] internal float m_Mass = 1f;
		[SerializeField] private float m_GravityScale = 1f;
		[SerializeField] internal PhysicsMaterial2D m_Material;
		private Vector2 m_velocity;
		private Vector2 m_force;

		public Vector2 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		public RigidbodyType2D bodyType
		{
			get { return m_BodyType; }
			set
			{
				m_BodyType = value;
				if (value == RigidbodyType2D.Static)
				{
					m_velocity = Vector2.zero;
				}
			}
		}

		public void AddForce(Vector2 force)
		{
			m_force += force;
		}

		internal void Integrate(float step)
		{
			if (m_BodyType == RigidbodyType2D.Static)
			{
				return;
			}
			if (m_BodyType == RigidbodyType2D.Dynamic)
			{
				m_velocity += (Physics2D.gravity * m_GravityScale + m_force / m_Mass) * step;
			}
			m_force = Vector2.zero;
			transform.position += (Vector3)(m_velocity * step);
		}
	}
}
