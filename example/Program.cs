// The start: does the host's part that Unity does for the game. It builds the scenes that the
// scripts load out of placeholder objects and blank textures, wiring the scripts' fields as a scene
// file would, loads "Init", and runs frames at a fixed time step on the player's typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	const float Step = 1 / 60f;
	static readonly string[] Weathers = { "Rain", "Snow", "Sun", "Storm" };
	/// <summary>The handler that each slider's change calls, as its scene wires it.</summary>
	static readonly Dictionary<string, string> OnSlide = new Dictionary<string, string> { ["FOV"] = "SlidersFOV", ["Volume"] = "SlidersVolume" };

	public static void Main() => Run(Console.In, Console.Out);

	public static void Run(TextReader input, TextWriter output)
	{
		Host.Scenes["Init"] = Init;
		Host.Scenes["MainMenu"] = MainMenu;
		Host.Scenes["LevelSelect"] = LevelSelect;
		Host.Scenes["Level1"] = () => Level(false);
		Host.Scenes["Endless"] = () => Level(true);
		Host.Scenes["Credits"] = Credits;
		Host.Start("Init");
		string line;
		while (!Host.Quitting && (line = input.ReadLine()) != null)
		{
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (word[0])
				{
					case "wait":
						for (float t = float.Parse(word[1]); t > Step / 2 && !Host.Quitting; t -= Step) Host.Frame(Step);
						break;
					case "press":
						Input.down.Add(word[1]);
						break;
					case "axis":
						Input.axes[word[1]] = float.Parse(word[2]);
						break;
					case "click":
						var button = Find(word[1]);
						// A disabled button takes no click.
						if (button.GetComponent<RawImage>()?.enabled == false) throw new InvalidOperationException(word[1] + " is disabled");
						button.SendMessage(word[2], word.ElementAtOrDefault(3));
						break;
					case "slide":
						var slider = Find(word[1]);
						slider.GetComponent<Slider>().value = float.Parse(word[2]);
						slider.SendMessage(OnSlide[word[1]]);
						break;
					case "show":
						output.WriteLine($"Scene {Host.Scene}, volume {AudioListener.volume}");
						foreach (var root in Host.Live.Where(g => g.transform.parent == null)) Show(root, output, "");
						break;
					default:
						throw new FormatException("no such command");
				}
				// The frame that takes the press, click or slide, then one with it let go, so that its result shows.
				if (word[0] is "press" or "click" or "slide")
				{
					Host.Frame(Step);
					Input.down.Clear();
					Host.Frame(Step);
				}
			}
			catch (Exception e)
			{
				output.WriteLine($"can't read \"{line}\": {e.Message}");
			}
		}
	}

	static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object named " + name);

	static void Show(GameObject obj, TextWriter output, string indent)
	{
		var shown = obj.GetComponents<Component>().Skip(1).Select(c => Show(c) + (c is Behaviour b && !b.enabled ? " disabled" : ""));
		output.WriteLine($"{indent}{obj.name} {obj.transform.position} scale {obj.transform.localScale}: {string.Join(", ", shown)}");
		foreach (var child in Host.Live.Where(g => g.transform.parent == obj.transform)) Show(child, output, indent + "  ");
	}

	static string Show(Component c) => c switch
	{
		Text t => $"Text \"{t.text}\"",
		Slider s => $"Slider {s.value}",
		RawImage r => $"RawImage {r.texture?.name} alpha {r.alpha:F2}",
		TextMesh m => $"TextMesh \"{m.text}\"",
		Camera k => $"Camera fov {k.fieldOfView}",
		ParticleSystem p => $"Particles rate {p.emission.rate}",
		_ => c.GetType().Name,
	};

	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
	{
		var obj = new GameObject(name);
		obj.transform.localPosition = new Vector3(x, y, z);
		if (parent != null) obj.transform.SetParent(parent.transform, false);
		return obj;
	}

	/// <summary>Adds a component and sets its fields by name, as a scene file does.</summary>
	static T Add<T>(GameObject obj, params object[] fields) where T : Component, new()
	{
		var c = obj.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
		return c;
	}

	static Text Label(GameObject obj, string text = "") => Add<Text>(obj, "text", text);

	static Texture[] Blank(string suffix) => Weathers.Select(w => new Texture { name = w + suffix }).ToArray();

	static void Init()
	{
		Make("Main Camera").AddComponent<Camera>();
		var master = Host.Prefab(Make("GameMasterPrefab"));
		master.AddComponent<GameMaster>();
		Add<InitScript>(Make("Init"), "GMPrefab", master.transform);
	}

	static void MainMenu()
	{
		Make("Main Camera").AddComponent<Camera>();
		Add<RawImage>(Make("Title", 0, 200), "texture", new Texture { name = "Logo" }).gameObject.AddComponent<Pulse>();
		foreach (var name in new[] { "Play", "Credits", "Quit" }) Make(name).AddComponent<ButtonLevel>();
		var settings = Make("Settings", 300);
		settings.AddComponent<PanelController>();
		foreach (var (name, type, value) in new[] { ("Volume", 0, 1f), ("FOV", 1, 60f) })
		{
			var slider = Make(name, 0, 100 * type, 0, settings);
			Add<ButtonLevel>(slider, "slidey", Add<Slider>(slider, "value", value));
			var label = Make(name + "Label", 100, 100 * type, 0, settings);
			Add<DisplayOption>(label, "type", type, "display", Label(label));
		}
		var news = new[] { "Heatwave grips the coast", "Farmers pray for rain", "Snow day declared" }.Select(text =>
		{
			var ticker = Make("News");
			Add<TickerBawx>(ticker, "TheText", text, "textfield", Label(ticker));
			return Host.Prefab(ticker).transform;
		});
		Add<TickerScroll>(Make("Ticker"), "StartBox", Label(Make("StartBox", 0, -200), "Weather news"), "Tickers", news.ToArray());
	}

	static void LevelSelect()
	{
		Make("Main Camera").AddComponent<Camera>();
		foreach (var (number, level, title) in new[] { (1, "Level1", "Harbour Run"), (2, "Endless", "Endless Skies") })
		{
			var token = Make("Token" + number, 0, 200 - 150 * number);
			Add<LevelTokenController>(token, "LevelNombre", number, "LevelName", level, "ActualName", title,
				"button", new Behaviour[] { Add<RawImage>(token, "texture", new Texture { name = "TokenButton" }) },
				"namebox", Label(Make("Name", 0, 20, 0, token)), "timebox", Label(Make("Time", 0, -20, 0, token)));
		}
		var record = Make("Record", 0, -250);
		Add<TimeDisplay>(record, "timeDisp", Label(record), "time", 1.5);
	}

	static City Town(string name, float x, float z, bool showNameOnMap) =>
		new City { name = name, node = Make(name, x, 0, z).transform, showNameOnMap = showNameOnMap };

	static void Level(bool endless)
	{
		Make("Main Camera", 0, 80, -60).AddComponent<Camera>();
		var canvas = Make("Canvas");
		var timer = Label(Make("Timer", 0, 250, 0, canvas));
		var win = Add<RawImage>(Make("Win", 0, 600, 0, canvas), "texture", new Texture { name = "YouWin" }).gameObject;
		var lose = Add<RawImage>(Make("Lose", 0, -600, 0, canvas), "texture", new Texture { name = "YouLose" }).gameObject;
		var cities = new[] { Town("Northport", 0, 60, true), Town("Eastham", 90, -40, true), Town("Southvale", -80, -150, false) };
		Make("Marker", 0, 14, 60).AddComponent<Popup>();
		Add<LightGen>(Make("Lights"), "prefabLight", Host.Prefab(Make("Light", 0, 1, 0)).transform, "radius", 40f);

		var plane = Make("Plane", 0, 12, 0);
		var cloud = Make("Cloud", 0, 2, 0, plane);
		cloud.transform.localScale = new Vector3(3, 1, 3);
		var sun = Make("Sun", 0, 8, 0, plane);
		sun.transform.localScale = new Vector3(2, 2, 2);
		Make("Shadow", 0, -12, 0, plane).AddComponent<Projector>();
		var player = Add<PlayerMotor>(plane, "cloud", cloud, "sun", sun, "audioDrops", Weathers.Select(w => Host.Prefab(Make(w + "Sound"))).ToArray(),
			"rain", Make("Rain", 0, -2, 0, plane).AddComponent<ParticleSystem>(),
			"snow", Make("Snow", 0, -2, 0, plane).AddComponent<ParticleSystem>(),
			"lightning", Make("Lightning", 0, -2, 0, plane).AddComponent<ParticleSystem>());

		if (endless)
			Add<RandomOrderGenerator>(Make("Orders"), "orders", new List<Order>(), "cities", cities, "conditions", Enum.GetValues<Order.Weather>());
		else
			Add<SetOrderList>(Make("Orders"), "orders", new List<Order>
			{
				new Order { city = cities[0], weather = Order.Weather.Rain },
				new Order { city = cities[1], weather = Order.Weather.Lightning },
				new Order { city = cities[2], weather = Order.Weather.Snow },
			});

		var slip = Make("Slip", 500, 300);
		Add<WeatherSlipController>(slip, "icons", Blank("Icon"), "buttons", Blank("Button"), "cityText", Label(Make("City", 0, 30, 0, slip)),
			"iconImage", Make("Icon", -50, 0, 0, slip).AddComponent<RawImage>(), "buttonImage", Make("Button", 50, 0, 0, slip).AddComponent<RawImage>());
		var cityLabel = Make("CityLabel");
		cityLabel.AddComponent<TextMesh>();
		cityLabel.AddComponent<CityLabel>();
		Add<GameController>(Make("Controller"), "player", player, "timerText", timer, "endless", endless, "time", endless ? 30f : 60f,
			"weatherSlipPrefab", Host.Prefab(slip), "cityLabelPrefab", Host.Prefab(cityLabel), "winImage", win, "loseImage", lose);
	}

	static void Credits()
	{
		var stops = new[] { ("Code", 0f, 50f, 0f), ("Art", 60f, 0f, 90f), ("Music", 0f, -50f, 180f) }.Select(stop =>
		{
			var obj = Make(stop.Item1, stop.Item2, 0, stop.Item3);
			obj.transform.rotation = Quaternion.Euler(0, stop.Item4, 0);
			Add<TextMesh>(obj, "text", stop.Item1 + " by the weather team");
			return obj;
		});
		var camera = Make("Main Camera", 0, 0, -30);
		camera.AddComponent<Camera>();
		Add<CreditTweener>(camera, "stops", stops.ToArray());
	}
}
