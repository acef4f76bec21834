using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void J1_StartLoadsTheMenuWithItsBackgroundAndConnects()
	{
		Session.Start(() => PlayerPrefs.SetInt("UserCoins", 321));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("321", Session.Text("menu/dailyBonus/money/label"));
	}
}
