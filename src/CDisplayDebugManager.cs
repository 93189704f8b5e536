/*
 * Shows debug text in a UI Text child named "debug" under the scene object "Canvas", found once in
 * Awake; print replaces the text and print_next_line appends a line.
 */
using UnityEngine;
using UnityEngine.UI;

public class CDisplayDebugManager : CSingletonMonobehaviour<CDisplayDebugManager>
{
    Text debug_label;

    void Awake()
    {
        GameObject canvas = GameObject.Find("Canvas");
        debug_label = canvas.transform.Find("debug").GetComponent<Text>();
    }

    public void set_color(Color color)
    {
        debug_label.color = color;
    }

    public void print(string text)
    {
        debug_label.text = text;
    }

	public void print_next_line(string text)
	{
		debug_label.text += "\n" + text;
	}
}
