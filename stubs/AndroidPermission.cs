// Stand-in for the aoneg Android PermissionCheck plug-in (AndroidPermission, ResultEventArgs).
// No runtime permissions here: nothing is ever denied; a dialog, if asked for, is answered.
using System;

public class ResultEventArgs : EventArgs { }

public class AndroidPermission
{
	public Action<ResultEventArgs> OnResultAction;

	public void Init() { }

	public string[] DeninedPermissions(string[] permissions)
	{
		return new string[0];
	}

	public void ShowDialog(string permission, int requestCode, string title, string message)
	{
		if (OnResultAction != null)
			OnResultAction(new ResultEventArgs());
	}
}
