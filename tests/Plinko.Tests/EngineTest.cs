using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Base of the tests: a fresh engine and a fresh persistent data folder for each test.
public abstract class EngineTest
{
	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PLINKO_DATA_PATH", Path.Combine(Path.GetTempPath(), "plinko-test-" + Guid.NewGuid().ToString("N")));
		EngineHost.Reset();
		// Nobody is logged in to Facebook, login answers cancelled until a test names a user, and no score is posted.
		Environment.SetEnvironmentVariable("PLINKO_FB_USER", null);
		Facebook.Unity.FB.LogOut();
		Environment.SetEnvironmentVariable("PLINKO_FB_SCORES", Path.Combine(Path.GetTempPath(), "plinko-test-fbscores-" + Guid.NewGuid().ToString("N") + ".json"));
		ResetStatics();
	}

	// A run starts with the game's static counters as at launch (another test's ads must not count here).
	protected static void ResetStatics()
	{
		foreach (FieldInfo f in typeof(Evrario.AnalyticUAEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			if (!f.IsLiteral)
			{
				f.SetValue(null, f.FieldType == typeof(HashSet<string>) ? new HashSet<string>() : null);
			}
		}
	}

	// Steps frames until done, failing after the given number of frames.
	public static void StepUntil(Func<bool> done, int frames = 600)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < frames, "gave up waiting");
			EngineHost.Step();
		}
	}

	// The text of the Text at the path under root.
	public static string Text(Component root, string path)
	{
		return root.transform.Find(path).GetComponent<Text>().text;
	}
}
