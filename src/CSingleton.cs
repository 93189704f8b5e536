/// <summary>
/// 일반 클래스 싱글톤. 처음 부를 때 만든다.
/// </summary>
public class CSingleton<T> where T : class, new()
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = new T ();

			return instance;
		}
	}
}
