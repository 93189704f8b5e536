// Stand-in for Stan's iOS Native plug-in, Game Center part (GameCenterManager, GK_*, ISN_Result).
// This build is not iOS: the player is never authenticated and a signature request fails.
using System;

public class ISN_Result
{
	public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }

	public bool IsSucceeded { get; private set; }
}

public class GK_Player
{
	public string Id { get; private set; }
	public string Alias { get; private set; }
}

public class GK_PlayerSignatureResult : ISN_Result
{
	public GK_PlayerSignatureResult() : base(false) { }

	public string PublicKeyUrl { get; private set; }
	public byte[] Signature { get; private set; }
	public byte[] Salt { get; private set; }
	public long Timestamp { get; private set; }
}

public static class GameCenterManager
{
	public static event Action<ISN_Result> OnAuthFinished = delegate { };
	public static event Action<GK_PlayerSignatureResult> OnPlayerSignatureRetrieveResult = delegate { };

	public static GK_Player Player { get; private set; }

	public static void RetrievePlayerSignature()
	{
		OnPlayerSignatureRetrieveResult(new GK_PlayerSignatureResult());
	}
}
