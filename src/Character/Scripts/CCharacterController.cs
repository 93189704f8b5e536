using UnityEngine;

/// <summary>
/// Update has an empty body, so this component does nothing each frame.
/// </summary>
public class CCharacterController : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
	}
}
