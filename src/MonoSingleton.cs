/*
 * Creates one GameObject per type T on first access, under a shared "SingletonObjects" parent,
 * then adds T to it and calls Init.
 */
using UnityEngine;

public class MonoSingleton<T> : SingletonBehaviour where T : SingletonBehaviour
{
	protected static T instance;
	public static T Instance
	{
		get
		{
			// Unity treats a destroyed component as null here, so in that case a new instance is
			// built.
			if (MonoSingleton<T>.instance == null)
			{
				//为单例对象创建一个统一的父节点object
				GameObject singleton = GameObject.Find("SingletonObjects");
				if (singleton == null)
				{
					singleton = new GameObject("SingletonObjects");
				}

				MonoSingleton<T>.instance = (new GameObject(typeof(T).Name)).AddComponent<T>();
				MonoSingleton<T>.instance.transform.SetParent(singleton.transform);
				MonoSingleton<T>.instance.Init();
			}
			return MonoSingleton<T>.instance;
		}
	}
}
