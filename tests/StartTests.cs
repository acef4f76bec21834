/*
 * Checks a fresh start: the menu scene loads with its saved coins and background, and the app
 * tries to connect.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void J1_StartLoadsTheMenuWithItsBackgroundAndConnects()
	{
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		// Console output is captured only during the start, so the connect message is read from
		// it.
		Console.SetOut(log);
		try
		{
			Session.Start(() => PlayerPrefs.SetInt("UserCoins", 321));
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("321", Session.Text("menu/dailyBonus/money/label"));
		GameObject scene = SceneManager.Instance().sceneCurrent;
		Assert.NotNull(scene);
		Assert.Equal("scene" + SceneManager.Instance().GetSceneIndex() + "(Clone)", scene.name);
		Assert.Contains("try to connect to server", log.ToString());
	}
}
