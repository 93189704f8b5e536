// The start: does Unity's part for the game's one scene and no more.
// It builds the scene's objects with their components, runs frames at a fixed step,
// and turns typed commands (one a line on standard input) into what a player does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const float STEP = 1f / 60f;

	public static int Main(string[] args)
	{
		if (args.Length > 1 && args[0] == "--game-server")
			return game_server(args);
		if (args.Length > 1 && args[0] == "--photon-relay")
			return photon_relay(args);
		string data = Environment.GetEnvironmentVariable("HOMERUNKING_DATA");
		string api = Environment.GetEnvironmentVariable("HOMERUNKING_API_URL");
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--data") data = args[i + 1];
			if (args[i] == "--api") api = args[i + 1];
			if (args[i] == "--photon") PhotonNetwork.server_address = args[i + 1];
		}
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".homerunking");
		Directory.CreateDirectory(data);

		UnityHost.Setup(null, data);
		// CMirotraApiManager의 API_SERVER_URL (씬에서 정하는 값)
		if (!string.IsNullOrEmpty(api)) CSingletonMonobehaviour<CMirotraApiManager>.Instance.API_SERVER_URL = api;
		create_scene();
		frames(STEP);

		string line;
		while (!UnityHost.quit_requested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
			case "screen": print_screen(); break;
			case "click": click(arg); break;
			case "tap":
				UnityHost.set_mouse_button(0, true);
				frames(STEP);
				UnityHost.set_mouse_button(0, false);
				frames(STEP);
				break;
			case "back":
				UnityHost.press_key(KeyCode.Escape);
				frames(STEP * 2);
				break;
			case "wait" when number(arg, out float seconds): frames(seconds); break;
			case "drag" when number(arg.Substring(arg.LastIndexOf(' ') + 1), out float amount): drag(arg.Substring(0, Math.Max(0, arg.LastIndexOf(' '))).Trim(), amount); break;
			case "quit": return 0;
			default: Console.WriteLine("unknown command: " + words[0]); break;
			}
			Console.Out.Flush();
		}
		return 0;
	}

	// a typed number (1.5); anything else is answered as an unknown command
	static bool number(string s, out float value)
	{
		return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
	}

	// The game's API server stand-in on 127.0.0.1: --game-server PORT [gm_rewards.json]
	static int game_server(string[] args)
	{
		var server = new GameServer { log = true };
		if (args.Length > 2) server.load_gm_rewards(args[2]);
		Console.WriteLine("game server: " + server.start(int.Parse(args[1])).url);
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		return 0;
	}

	// Photon's cloud stand-in on 127.0.0.1: --photon-relay PORT
	static int photon_relay(string[] args)
	{
		Console.WriteLine("photon relay: " + new PhotonRelay { log = true }.start(int.Parse(args[1])).address);
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		return 0;
	}

	// 씬이 가진 오브젝트들 (장면 데이터는 프리팹 대역으로 채운다)
	static void create_scene()
	{
		GameObject camera = scene_object("Main Camera");
		camera.tag = "MainCamera";
		camera.GetComponent<Camera>();
		camera.GetComponent<CHitCameraWorking>();

		scene_object("aim").GetComponent<CHitPointArea>();
		scene_object("UI_3D").GetComponent<CCameraRoot_UI_3D>();
		scene_object("UI_BACK").GetComponent<CCameraRoot_UI_BACK>();
		scene_object("CameraViewer").GetComponent<CCameraViewer>();
		scene_object("EffectManager").GetComponent<CEffectManager>();
		scene_object("QualityManager").GetComponent<CQualityManager>();
		scene_object("HittingManager").GetComponent<CHittingManager>();
		scene_object("PlayManager").AddComponent<CPlayManager>();
		scene_object("PhotonNetworkManager").GetComponent<CPhotonNetworkManager>();

		GameObject game = scene_object("GameManager");
		game.GetComponent<CCameraShake>();
		game.GetComponent<CCameraAnimation>();
		game.AddComponent<CGameManager>();
	}

	static GameObject scene_object(string name)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("scene/" + name));
		obj.name = name;
		return obj;
	}

	static void frames(float seconds)
	{
		int count = Math.Max(1, (int)Math.Round(seconds / STEP));
		for (int i = 0; i < count && !UnityHost.quit_requested; i++)
			UnityHost.Frame(STEP);
	}

	// 열린 화면: UI 루트 아래 켜진 패널들
	static IEnumerable<GameObject> open_panels()
	{
		foreach (GameObject root in UnityHost.root_objects())
		{
			if (!root.activeInHierarchy || root.GetComponent<UIRoot>() == null) continue;
			Transform anchor = root.transform.Find("Anchor_center");
			if (anchor == null) continue;
			foreach (Transform panel in anchor.Cast<Transform>().OrderBy(t => UnityHost.shown_order(t.gameObject)))
				if (panel.gameObject.activeInHierarchy)
					yield return panel.gameObject;
		}
	}

	static bool is_button(GameObject obj)
	{
		return obj.GetComponents<UIButtonMessage>().Length > 0 || obj.GetComponents<UIButton>().Length > 0;
	}

	static void print_screen()
	{
		foreach (GameObject panel in open_panels())
		{
			Console.WriteLine("[" + panel.name + "]");
			foreach (UILabel label in panel.GetComponentsInChildren<UILabel>())
				if (label.enabled && !string.IsNullOrEmpty(label.text))
					Console.WriteLine("  " + label.gameObject.name + ": " + label.text.Replace("\n", " "));
			var sprites = panel.GetComponentsInChildren<UISprite>().Where(s => s.enabled && !string.IsNullOrEmpty(s.spriteName));
			if (sprites.Any())
				Console.WriteLine("  sprites: " + string.Join(" ", sprites.Select(s => s.gameObject.name + "=" + s.spriteName)));
			var buttons = panel.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(is_button).Select(g => g.name).Distinct();
			Console.WriteLine("  buttons: " + string.Join(" ", buttons));
		}
		Console.WriteLine();
	}

	// NAME, or PANEL/NAME, or PANEL/PARENT/NAME when a panel has several of one name: the object of an open panel (top first) that passes the test
	static GameObject find(string name, Func<GameObject, bool> test)
	{
		string[] path = name.Split('/');
		foreach (GameObject panel in open_panels().Reverse())
		{
			if (path.Length > 1 && panel.name != path[0]) continue;
			foreach (Transform t in panel.GetComponentsInChildren<Transform>())
				if (t.gameObject.name == path[path.Length - 1] && test(t.gameObject)
					&& (path.Length < 3 || t.parent.name == path[path.Length - 2]))
					return t.gameObject;
		}
		return null;
	}

	// NGUI가 버튼 탭에 하는 일: OnClick 메시지
	static void click(string name)
	{
		GameObject button = find(name, is_button);
		if (button == null) { Console.WriteLine("no button: " + name); return; }
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		frames(STEP * 2);
	}

	// NGUI가 손가락 드래그에 하는 일: 스크롤 뷰는 그만큼 옆으로 움직이고 놓으면 onDragFinished,
	// 슬라이더는 손가락 자리의 값 (0..1, onChange) 그리고 onDragFinished
	static void drag(string name, float amount)
	{
		GameObject obj = find(name, g => g.GetComponents<UIScrollView>().Length > 0 || g.GetComponents<UISlider>().Length > 0);
		if (obj == null) { Console.WriteLine("nothing to drag: " + name); return; }
		UIScrollView view = obj.GetComponents<UIScrollView>().FirstOrDefault();
		UISlider slider = obj.GetComponents<UISlider>().FirstOrDefault();
		if (view != null) view.MoveRelative(new Vector3(amount, 0f, 0f));
		else slider.value = amount;
		frames(STEP);
		if (view != null) view.onDragFinished?.Invoke();
		else slider.onDragFinished?.Invoke();
		frames(STEP * 2);
	}
}
