using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test plays the example as a player does: typed commands, read back from "show" and the log.
// The engine's state is static, so the tests stay in one class, which runs them one at a time.
public class GameTests
{
	readonly StringWriter screen = new StringWriter(), log = new StringWriter();

	public GameTests()
	{
		GameMaster.LevelsComplete = 0;
		GameMaster.CompletionTime = new double[10];
		GameMaster.FOV = 60;
		GameMaster.MasterVolume = 1;
		Console.SetError(log);
	}

	// Hands the commands over one at a time, so that a session can look between them.
	class Commands(IEnumerator<string> lines) : TextReader
	{
		public override string ReadLine() => lines.MoveNext() ? lines.Current : null;
	}

	void Play(IEnumerable<string> session) => Game.Run(new Commands(session.GetEnumerator()), screen);

	// What a "show" printed (the last by default), and its line for the named object.
	string Screen(int show = -1) => screen.ToString().Split("Scene ")[show < 0 ? ^1 : show + 1];
	string Line(string name, int show = -1) => Screen(show).Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(name + " "));
	// The named object's position (0 to 2) and scale (3 to 5).
	float Number(string name, int i, int show = -1) => float.Parse(Regex.Matches(Line(name, show), @"-?\d+\.\d")[i].Value);

	static readonly string[] OpenLevel = { "click Play Level LevelSelect", "click Token1 Level" };
	static readonly string[] OpenEndless = { "click Play Level LevelSelect", "click Token2 Level" };
	static GameController Controller => UnityEngine.Object.FindObjectOfType<GameController>();
	static List<Order> Orders => UnityEngine.Object.FindObjectOfType<SetOrderList>().orders;

	// Waits out the input lock, flies the point 7 ahead of the plane over the order's city, and presses its weather.
	static IEnumerable<string> Deliver(Order order)
	{
		yield return "wait 2.05";
		Vector3 plane = UnityEngine.Object.FindObjectOfType<PlayerMotor>().transform.position, city = order.city.node.position;
		yield return $"axis Horizontal {Math.Sign(city.x - plane.x)}";
		yield return $"wait {Math.Abs(city.x - plane.x) / 30}";
		yield return "axis Horizontal 0";
		yield return $"axis Vertical {Math.Sign(city.z - 7 - plane.z)}";
		yield return $"wait {Math.Abs(city.z - 7 - plane.z) / 30}";
		yield return "axis Vertical 0";
		yield return "press " + (order.weather == Order.Weather.Lightning ? "Storm" : order.weather);
	}

	[Fact]
	public void StartUpKeepsOneGameMasterAcrossScenes()
	{
		Play(new[] { "show", "click Play Level LevelSelect", "show" });
		Assert.StartsWith("MainMenu", Screen(0));
		Assert.StartsWith("LevelSelect", Screen());
		Assert.Single(Regex.Matches(Screen(), "\nGameMaster "));
	}

	[Fact]
	public void SettingsAreAppliedEveryFrame()
	{
		GameMaster.FOV = 75;
		GameMaster.MasterVolume = 0.25f;
		Play(new[] { "click Play Level LevelSelect", "show" });
		Assert.StartsWith("LevelSelect, volume 0.25", Screen());
		Assert.Contains("Camera fov 75", Screen());
	}

	[Fact]
	public void EscapeGoesBackToTheMenu()
	{
		Play(OpenLevel.Concat(new[] { "press Escape", "show" }));
		Assert.StartsWith("MainMenu", Screen());
	}

	[Fact]
	public void MMutesUntilPressedAgainAndKeepsTheVolumeSetting()
	{
		Play(new[] { "slide Volume 0.5", "press M", "wait 1", "show", "press M", "show" });
		Assert.StartsWith("MainMenu, volume 0\n", Screen(0));
		Assert.Contains("Text \"50\"", Line("VolumeLabel", 0));
		Assert.StartsWith("MainMenu, volume 0.5\n", Screen());
	}

	[Fact]
	public void MenuButtonsOpenScenesAndQuit()
	{
		Play(new[] { "click Credits Level Credits", "show", "press Escape", "click Quit End", "show" });
		Assert.StartsWith("Credits", Screen());
		Assert.Contains("Ello", log.ToString());
		Assert.True(Host.Quitting);
	}

	[Fact]
	public void SlidersChangeTheSettingsAndTheLabelsFollow()
	{
		Play(new[] { "slide FOV 90", "slide Volume 0.25", "show" });
		Assert.Contains("Text \"90\"", Line("FOVLabel"));
		Assert.Contains("Text \"25\"", Line("VolumeLabel"));
		Assert.Contains("Camera fov 90", Screen());
		Assert.StartsWith("MainMenu, volume 0.25", Screen());
	}

	[Fact]
	public void TickersComeOneAtATimeUnderTheStartBoxAndScrollAway()
	{
		// Each ticker waits Interval (200) frames, then lives LifeTime (200) frames.
		Play(new[] { "wait 3", "show", "wait 0.5", "show", "wait 3.3", "show", "wait 3.4", "show", "wait 3.3", "show" });
		for (int show = 0; show < 5; show += 2) Assert.DoesNotContain("News", Screen(show));
		Assert.True(Number("News(Clone)", 0, 1) < 0 && Number("News(Clone)", 1, 1) == -230);
		Assert.NotEqual(Line("News(Clone)", 1).Split('"')[1], Line("News(Clone)", 3).Split('"')[1]);
	}

	[Fact]
	public void LevelTokensUnlockInTurnAndShowBestTimes()
	{
		Play(new[] { "click Play Level LevelSelect", "show", "click Token2 Level" });
		Assert.Contains("Text \"Harbour Run\"", Screen());
		Assert.Contains("Text \"00:01:30\", TimeDisplay", Screen());
		Assert.Contains("disabled", Line("Token2"));
		Assert.EndsWith("Token2 is disabled\n", screen.ToString());
		GameMaster.LevelsComplete = 1;
		GameMaster.CompletionTime[1] = 45.4;
		Play(new[] { "click Play Level LevelSelect", "show", "click Token2 Level", "show" });
		Assert.DoesNotContain("disabled", Line("Token2", 1));
		Assert.Contains("Text \"00:00:45\"", Screen(1));
		Assert.StartsWith("Endless", Screen());
		Assert.Equal(2, GameMaster.LevelIndex);
	}

	[Fact]
	public void DeliveringEveryOrderWinsTheSetLevel()
	{
		IEnumerable<string> Session()
		{
			foreach (var line in OpenLevel.Append("wait 0.1").Append("show")) yield return line;
			Assert.Contains("Text \"60\"", Line("Timer"));
			Assert.Matches("Slip.*\n.*Text \"Northport\"\n.*RainIcon.*\n.*RainButton", Screen());
			var label = UnityEngine.Object.FindObjectOfType<CityLabel>().transform;
			Assert.Equal("TextMesh \"Northport\", CityLabel", Line("CityLabel(Clone)").Split(": ")[1]);
			Assert.Equal(Quaternion.LookRotation(label.position - Camera.main.transform.position), label.rotation);
			while (Orders.Count > 0)
			{
				string city = Orders[0].city.name;
				foreach (var line in Deliver(Orders[0]).Append("wait 1.5").Append("show")) yield return line;
				Assert.DoesNotContain($"Text \"{city}\"", Screen());
			}
			Assert.True(Number("Win", 1) < 600);
			yield return "wait 1.6";
			yield return "show";
		}
		Play(Session());
		Assert.Equal(1, GameMaster.LevelsComplete);
		Assert.InRange(GameMaster.CompletionTime[0], 1, 59);
		Assert.DoesNotContain("disabled", Line("Token2"));
	}

	[Fact]
	public void EndlessModeAddsTimeAndKeepsTheSurvivalTime()
	{
		GameMaster.LevelsComplete = 1;
		IEnumerable<string> Session()
		{
			foreach (var line in OpenEndless) yield return line;
			var delivery = Deliver(UnityEngine.Object.FindObjectOfType<RandomOrderGenerator>().orders[0]).ToList();
			foreach (var line in delivery.SkipLast(1)) yield return line;
			float before = Controller.time;
			yield return delivery.Last();
			Assert.Equal(before + 3 - 2 / 60f, Controller.time, 3);
			yield return "wait 40";
			yield return "show";
		}
		Play(Session());
		Assert.StartsWith("LevelSelect", Screen());
		Assert.InRange(GameMaster.CompletionTime[1], 32.9, 40);
	}

	[Fact]
	public void WeatherPressesPlayTheirEffectsDuringTheLock()
	{
		var presses = new[] { ("Rain", "Rain", 8), ("Snow", "Snow", 5), ("Storm", "Lightning", 4) };
		Play(OpenLevel.Concat(presses.SelectMany(p => new[] { "press " + p.Item1, "show", "wait 2.05", "show" })).Concat(new[] { "press Sun", "wait 1", "show" }));
		foreach (var ((button, particles, rate), i) in presses.Select((p, i) => (p, i)))
		{
			Assert.EndsWith("rate " + rate, Line(particles, 2 * i));
			Assert.Contains(button + "Sound(Clone)", Screen(2 * i));
			Assert.EndsWith("rate 0", Line(particles, 2 * i + 1));
		}
		Assert.True(Number("Sun", 3) > 1.5f && Number("Cloud", 3) < 1);
		Assert.EndsWith("Projector disabled", Line("Shadow"));
		Assert.Contains("SunSound(Clone)", Screen());
	}

	[Fact]
	public void PopupScalesWithItsDistanceToTheSun()
	{
		// The sun is 8 above the plane: 60, 16.2, then 10.8 away from the marker.
		Play(OpenLevel.Concat(new[] { "show", "axis Vertical 1", "wait 1.5", "show", "wait 0.2", "show" }));
		Assert.Equal(new[] { 0, 0.9f, 1 }, new[] { 0, 1, 2 }.Select(show => Number("Marker", 3, show)));
	}

	[Fact]
	public void LightGenScattersScaledLights()
	{
		Play(OpenLevel.Append("show"));
		var lights = Regex.Matches(Screen(), @"Light\(Clone\) \((.*), (.*), (.*)\) scale \((.*?),").Select(m => m.Groups.Values.Skip(1).Select(g => float.Parse(g.Value)).ToArray()).ToList();
		Assert.Equal(5, lights.Count);
		Assert.All(lights, l => Assert.True(Math.Abs(l[0]) <= 40 && l[1] == 0 && Math.Abs(l[2]) <= 40 && l[3] >= 0.4f && l[3] <= 1.2f));
	}

	[Fact]
	public void PulseSweepsTheAlpha()
	{
		Play(new[] { "wait 0.5", "show", "wait 0.6", "show" });
		Assert.Contains("RawImage Logo alpha 0.90", screen.ToString());
		Assert.Contains("RawImage Logo alpha 0.50", Screen());
	}

	[Fact]
	public void CreditsTourTheStopsInALoopUntilAKey()
	{
		Play(new[] { "click Credits Level Credits" }.Concat(Enumerable.Repeat(new[] { "wait 5.1", "show" }, 4).SelectMany(c => c)).Concat(new[] { "press Space", "show" }));
		var stops = new[] { 0, 1, 2, 3 }.Select(show => Line("Main Camera", show).Split(" scale")[0]);
		Assert.Equal(new[] { "(0.0, 0.0, 38.0)", "(48.0, 0.0, 0.0)", "(0.0, 0.0, -38.0)", "(0.0, 0.0, 38.0)" }, stops.Select(s => s[12..]));
		Assert.StartsWith("MainMenu", Screen());
	}

	[Fact]
	public void OnlyTheRightWeatherNearTheFrontCityDelivers()
	{
		IEnumerable<string> Session()
		{
			foreach (var line in OpenLevel.Append("press Rain")) yield return line;
			Assert.Equal(3, Orders.Count);
			foreach (var line in Deliver(new Order { city = Orders[0].city, weather = Order.Weather.Snow })) yield return line;
			Assert.Equal(3, Orders.Count);
			Assert.NotEqual(1, Camera.main.transform.rotation.w);
			yield return "wait 1";
			Assert.Equal(1, Camera.main.transform.rotation.w);
			yield return "wait 1.05";
			yield return "press Rain";
		}
		Play(Session());
		Assert.Equal(2, Orders.Count);
	}

	[Fact]
	public void ThePlaneStaysInsideTheMapAtHoverHeight()
	{
		Play(OpenLevel.Concat(new[] { "axis Horizontal 1", "axis Vertical -1", "wait 12", "show" }));
		Assert.StartsWith("Plane (170.0, 12.0, -260.0)", Line("Plane"));
	}

	[Fact]
	public void RunningOutOfTimeSlidesSlipsOffAndLoses()
	{
		Play(OpenLevel.Concat(new[] { "wait 11", "show", "wait 50", "show", "wait 3", "show" }));
		Assert.Equal(1200, Number("Slip(Clone)", 0, 0));
		Assert.True(Number("Lose", 1, 1) > -600);
		Assert.StartsWith("LevelSelect", Screen());
		Assert.Equal(0, GameMaster.LevelsComplete);
		Assert.Equal(0, GameMaster.CompletionTime[0]);
	}

	[Fact]
	public void AWrongEndlessDeliveryCostsFiveSecondsAndBringsANewBatch()
	{
		GameMaster.LevelsComplete = 1;
		GameObject slip = null;
		float before = 0;
		IEnumerable<string> Session()
		{
			foreach (var line in OpenEndless) yield return line;
			slip = GameObject.Find("Slip(Clone)");
			before = Controller.time;
			yield return "press Rain";
			Assert.Equal(before - 5 - 2 / 60f, Controller.time, 3);
			Assert.True(slip == null && GameObject.Find("Slip(Clone)") != null);
			Assert.Single(UnityEngine.Object.FindObjectOfType<RandomOrderGenerator>().orders);
		}
		Play(Session());
	}

	[Fact]
	public void EndlessBatchesGrowAndOrderTimeShrinks()
	{
		GameMaster.LevelsComplete = 1;
		var batches = new List<int>();
		var durations = new List<double>();
		IEnumerable<string> Session()
		{
			foreach (var line in OpenEndless) yield return line;
			Controller.time = 1000;
			var orders = UnityEngine.Object.FindObjectOfType<RandomOrderGenerator>().orders;
			for (int left = 0; batches.Count < 6; )
			{
				// A delivery that empties the batch brings the next one at once.
				if (orders.Count != left)
				{
					batches.Add(orders.Count);
					durations.Add(Math.Round(Controller.orderDuration, 2));
				}
				left = orders.Count - 1;
				foreach (var line in Deliver(orders[0])) yield return line;
			}
		}
		Play(Session());
		Assert.Equal(new[] { 1, 1, 2, 2, 2, 3 }, batches);
		Assert.Equal(new[] { 10, 8.5, 8.5, 8.5, 7.23, 7.23 }, durations);
	}
}
