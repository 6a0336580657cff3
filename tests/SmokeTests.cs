using UnityEngine;
using Xunit;

public class SmokeTests : Salon {
	[Fact]
	public void IntroFillsTheBarAndLoadsSplash () {
		EngineHost.LoadScene (Scenes.First);
		EngineHost.Run (4);
		Assert.InRange (StartInterstitialIntro.Instance.progressBar.fillAmount, 0.4f, 0.5f);
		EngineHost.Run (6);
		Assert.Equal ("Splash", Application.loadedLevelName);
		Assert.Empty (EngineHost.Errors);
	}
}
