/// <summary>
/// Singleton that creates one CUser and exposes it as owner.
/// </summary>
public class CUserManager : CSingleton<CUserManager>
{
	public CUser owner {  get; private set; }

	public CUserManager()
	{
		owner = new CUser ();
	}
}
