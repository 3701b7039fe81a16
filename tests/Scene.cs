using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Makes objects as a scene would and drives the engine stand-in's frames. The engine's state is
/// shared, so each test begins with a reset.
/// </summary>
public abstract class Scene
{
	protected const float Frame = 1 / 30f;

	protected Scene()
	{
		EngineHost.Reset();
		new GameObject("Main Camera").AddComponent<Camera>();
	}

	protected static T Make<T>(string name, float x = 0) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, 0);
		return go.AddComponent<T>();
	}

	/// <summary>An object that a tap hits: a 1 x 1 box collider around (x, 0).</summary>
	protected static T Tappable<T>(string name, float x = 0) where T : Component, new()
	{
		T script = Make<T>(name, x);
		script.gameObject.AddComponent<BoxCollider2D>();
		return script;
	}

	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
			EngineHost.Step(Frame);
	}

	/// <summary>A touch that begins and ends on the world point (x, 0), seen from a camera at 0.</summary>
	protected static void Tap(float x)
	{
		Vector2 screen = new Vector2(EngineHost.screenWidth / 2f + x * 100, EngineHost.screenHeight / 2f);
		EngineHost.touches = new[] { new Touch { position = screen, phase = TouchPhase.Began } };
		EngineHost.Step(Frame);
		EngineHost.touches = new[] { new Touch { position = screen, phase = TouchPhase.Ended } };
		EngineHost.Step(Frame);
	}

	/// <summary>Escape held for two frames, as a press lasts, then a frame for what that started.</summary>
	protected static void Escape()
	{
		EngineHost.keys.Add(KeyCode.Escape);
		EngineHost.Step(Frame);
		EngineHost.keys.Add(KeyCode.Escape);
		EngineHost.Step(Frame);
		EngineHost.Step(Frame);
	}

	protected static Sprite Blank(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	protected static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

	/// <summary>What Unity's serializer does for a private [SerializeField].</summary>
	protected static void SetField(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

	protected static string Printed(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			act();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
