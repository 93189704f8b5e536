/*
 * Detection callbacks each set their own flag and record the local time. A repeat call overwrites
 * the earlier time, so only the latest detection time of each kind is kept.
 */
using UnityEngine;
using System;

public class CCheatDetectionManager : MonoBehaviour
{
	bool obscuredTypeCheatDetected;
	bool injectionDetected;
	bool speedHackDetected;

	DateTime timestamp_1 	= new DateTime();
	DateTime timestamp_2 	= new DateTime();
	DateTime timestamp_3	= new DateTime();

	public void OnObscuredTypeCheatingDetected()
	{
		obscuredTypeCheatDetected = true;
		timestamp_1 = DateTime.Now;
	}

	public void OnInjectionDetected()
	{
		injectionDetected = true;
		timestamp_2 = DateTime.Now;
	}

	public void OnSpeedHackDetected()
	{
		speedHackDetected = true;
		timestamp_3 = DateTime.Now;
	}
}
