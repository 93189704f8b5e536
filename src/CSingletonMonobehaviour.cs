using UnityEngine;

/// <summary>
/// MonoBehaviour 싱글톤. 씬에 있는 컴포넌트를 찾고, 없으면 새 오브젝트에 붙인다.
/// </summary>
public class CSingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T> ();

				if (instance == null)
					instance = new GameObject (typeof(T).Name).AddComponent<T> ();
			}

			return instance;
		}
	}
}
