using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// The first instance to wake becomes the singleton and runs Init; Instance creates one on a
	/// GameObject kept across screens when none exists yet.
	/// </summary>
	public abstract class MonoSingleton<T> : BaseBehaviour where T : MonoBehaviour
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					Create<T>();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Creates the subclass U as the instance of T, unless an instance exists already.
		/// </summary>
		public static U GetTypedInstance<U>() where U : T
		{
			if (s_instance == null)
			{
				Create<U>();
			}
			return s_instance as U;
		}

		private static void Create<U>() where U : T
		{
			GameObject go = new GameObject(typeof(U).Name);
			DontDestroyOnLoad(go);
			go.AddComponent<U>();
		}

		public void Touch()
		{
		}

		protected override void Awake()
		{
			base.Awake();
			if (s_instance == null)
			{
				s_instance = this as T;
				Init();
			}
		}

		protected virtual void Init()
		{
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (s_instance == this)
			{
				s_instance = null;
			}
		}
	}
}
