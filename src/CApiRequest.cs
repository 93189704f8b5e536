/*
 * Plain data holders for server calls: CApiRequest bundles a URI, a Unity WWWForm and an
 * OnApiSuccessCallback, all set once by its constructor, and the RequestParam classes carry game
 * result fields.
 */
using UnityEngine;

public class CApiRequest
{
	public string uri { get; private set; }

	public WWWForm form { get; private set; }

	public OnApiSuccessCallback callback { get; private set; }

	public CApiRequest(string uri, WWWForm form, OnApiSuccessCallback callback)
	{
		this.uri = uri;
		this.form = form;
		this.callback = callback;
	}
}
public class RequestParam_MultiplayResult_v2
{
	public short homerun_count;

	public byte rank;

	public long multiplay_rank;
}
public class RequestParam_MultiplayResult
{
	public SERVER_GAME_MODE mode;

	public short homerun_count;

	public byte rank;
}
public class RequestParam_SingleplayResult
{
	public SINGLEPLAY_SERVER_GAME_MODE mode;

	public long score;
}
