/*
 * Gives each subclass a static Instance: set in Awake during play, otherwise found in the scene on
 * first access or created on a new empty GameObject.
 */
using UnityEngine;

namespace  MoreMountains.Tools  
{
	public class Singleton<T> : MonoBehaviour where T : Component
	{
		protected static T _instance;

		public static T Instance
		{
			get
			{

				if (_instance == null)
				{
					_instance = FindObjectOfType <T>(); 
					if(_instance == null)
					{
						var _singleton = new GameObject();
						_instance = _singleton.AddComponent<T>();
					}
				}

				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (!Application.isPlaying)
			{
				return;
			}
			_instance = this as T;
		}
	}
}
