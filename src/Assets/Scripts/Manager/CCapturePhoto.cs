using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 경기장 전광판용 사진 찍기
/// </summary>
public class CCapturePhoto : MonoBehaviour
{
	public static Action OnCapturePhotoFinished;

	const int PHOTO_WIDTH = 256;
	const int PHOTO_HEIGHT = 256;

	Texture2D photo;

	public void capture()
	{
		StartCoroutine(routine_capture());
	}

	IEnumerator routine_capture()
	{
		yield return new WaitForEndOfFrame();

		photo = new Texture2D(PHOTO_WIDTH, PHOTO_HEIGHT);
		photo.ReadPixels(new Rect(0, 0, PHOTO_WIDTH, PHOTO_HEIGHT), 0, 0);
		photo.Apply();

		if (OnCapturePhotoFinished != null)
			OnCapturePhotoFinished();
	}

	public Texture2D get_photo()
	{
		return photo;
	}
}
