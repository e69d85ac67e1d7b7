// Stand-in for UnityEngine.EventSystems: the current EventSystem, pointer event data and handler interfaces (no raycasting).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		[SerializeField] private int m_DragThreshold = 10;

		public static EventSystem current { get; set; }

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		protected void OnEnable()
		{
			if (current == null)
			{
				current = this;
			}
		}

		protected void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}
	}

	public class PointerEventData
	{
		/// <summary>
		/// Ignores its argument and holds no data; Unity's PointerEventData carries position,
		/// delta, button and more.
		/// </summary>
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public interface IEventSystemHandler
	{
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}
}
