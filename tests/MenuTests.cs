// The main menu ("Home"): modes, options, daily challenge, promo codes, back key, deep links.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	static bool Shown(string panel)
	{
		return Game.Show().Contains("[panel] " + panel + "\n");
	}

	[Fact]
	public void OptionsAreSavedShownAndErasingGivesANewSave()
	{
		using (Harness game = new Harness())
		{
			game.Cheat();
			game.Run("click MainMenu/Hud/OptionsButton", "frames 15",
				"click MainMenu/OptionsPanel/SoundButton", "click MainMenu/OptionsPanel/SoundFXButton",
				"click MainMenu/OptionsPanel/NotificationsButton", "click MainMenu/OptionsPanel/SupportButton",
				"click MainMenu/OptionsPanel/CreditsButton");
			Assert.Equal("Non", game.Text("MainMenu/OptionsPanel/SoundButton/State"));
			Assert.Equal("Désactivées", game.Text("MainMenu/OptionsPanel/NotificationsButton/State"));
			Assert.False(UrbanAirship.UAirship.Shared.UserNotificationsEnabled);
			Assert.Contains("OpenURL: http://www.galvevel.example/fr/contactez-nous", game.Lines);
			game.Run("click MainMenu/Hud/MoreGamesButton", "click MainMenu/OptionsPanel/CloudButton", "frames 15");
			Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Sample+Publisher", game.Lines);
			Assert.True(Shown("MainMenu/CloudBox"));
			game.Run("click MainMenu/CloudBox/YesButton", "frames 15");
			Assert.False(Shown("MainMenu/CloudBox"));
			Assert.Equal(50, game.Save.currentBalls);
			Assert.True(game.Active("MainMenu/OptionsPanel/CreditsPanel"));
			game.Run("click MainMenu/OptionsPanel/CreditsPanel/CloseButton");
			Assert.False(game.Active("MainMenu/OptionsPanel/CreditsPanel"));

			game.Start();
			Assert.Equal("Non", game.Text("MainMenu/OptionsPanel/SoundButton/State"));
			Assert.Equal("Non", game.Text("MainMenu/OptionsPanel/SoundFXButton/State"));
			Assert.True(DataManager.GetInstance().musicController.GetComponent<AudioSource>().mute);

			game.Run("click MainMenu/Hud/OptionsButton", "frames 15", "click MainMenu/OptionsPanel/EraseButton", "frames 15");
			Assert.Equal(50, game.Save.currentBalls);
			game.Run("click MainMenu/ConfirmBox/YesButton", "frames 15");
			Assert.Equal(0, game.Save.currentBalls);
			Assert.False(Shown("MainMenu/ConfirmBox"));
			Assert.Equal("0", game.Text("MainMenu/Hud/BallsText"));
			Assert.Equal("0", game.Text("MainMenu/Hud/MoneyText"));
		}
	}

	[Fact]
	public void TheDefiGivesItsRewardOnceADayEvenAfterTheEndlessPanel()
	{
		using (Harness game = new Harness())
		{
			// the endless panel opened and closed once
			game.Run("click MainMenu/Hud/PlayButton", "frames 15", "click MainMenu/ModeChoiceBox/EndlessButton", "wait 2",
				"click MainMenu/EndlessModePanel/BackButton", "wait 1");
			game.Run("click MainMenu/Hud/DailyRewardButton", "wait 3");
			Assert.False(game.Active("MainMenu/EndlessModePanel"));
			Assert.True(Shown("MainMenu/DailyRewardPanel/ColorChoiceBox"));

			game.Run("click MainMenu/DailyRewardPanel/ColorChoiceBox/BlueButton", "wait 10");
			Assert.StartsWith("+ ", game.Text("MainMenu/DailyRewardPanel/RewardQuantity"));
			Assert.True(game.Save.currentBalls + game.Save.currentMoney > 0);
			game.Run("wait 5");
			Assert.False(game.Active("MainMenu/DailyRewardPanel"));
			Assert.True(game.Active("MainMenu/Hud"));

			// saved; the next try waits for the next day
			game.Start();
			Assert.InRange((DateTime.Now - game.Save.lastDailyReward).TotalMinutes, 0, 1);
			Assert.StartsWith("23:59:", game.Text("MainMenu/Hud/DailyRewardButton/DailyRewardButtonText"));
			game.Run("click MainMenu/Hud/DailyRewardButton", "wait 3");
			Assert.False(game.Active("MainMenu/DailyRewardPanel"));
			game.Save.lastDailyReward = DateTime.Now.AddHours(-25);
			game.Run("wait 1.1");
			Assert.True(Engine.FindPath("MainMenu/Hud/DailyRewardButton").GetComponent<Button>().interactable);
		}
	}

	[Fact]
	public void APromoCodeGivesItsRewardOnce()
	{
		using (Harness game = new Harness())
		{
			game.Run("click MainMenu/Hud/OptionsButton", "frames 15", "click MainMenu/OptionsPanel/CodeButton", "frames 10",
				"click MainMenu/CodeBoard/ValidateButton");
			Assert.Equal("", game.Text("MainMenu/CodeBoard/ResultText"));
			game.Run("type MainMenu/CodeBoard/CodeInput nope", "click MainMenu/CodeBoard/ValidateButton");
			Assert.Equal("Ce code est incorrect.", game.Text("MainMenu/CodeBoard/ResultText"));
			game.Run("type MainMenu/CodeBoard/CodeInput fort2016", "click MainMenu/CodeBoard/ValidateButton", "wait 6");
			Assert.Equal("Code validé !", game.Text("MainMenu/CodeBoard/ResultText"));
			Assert.Equal(500, game.Save.currentBalls);
			Assert.Equal(2, game.Save.nbSuperStarts);
			Assert.Equal("500", game.Text("MainMenu/Hud/BallsText"));

			game.Start();
			game.Run("click MainMenu/Hud/OptionsButton", "frames 15", "click MainMenu/OptionsPanel/CodeButton", "frames 10",
				"type MainMenu/CodeBoard/CodeInput FORT2016", "click MainMenu/CodeBoard/ValidateButton", "wait 6");
			Assert.Equal("Ce code a déjà été utilisé ou n'est plus valable.", game.Text("MainMenu/CodeBoard/ResultText"));
			Assert.Equal(500, game.Save.currentBalls);
		}
	}

	[Fact]
	public void BackKeyClosesThePopupThenAsksToQuit()
	{
		using (Harness game = new Harness())
		{
			game.Run("key Escape", "frames 15");
			Assert.True(Shown("MainMenuAndroid/QuitAppBox"));
			game.Run("key Escape", "frames 15", "click MainMenu/Hud/ShopButton", "frames 15");
			Assert.False(Shown("MainMenuAndroid/QuitAppBox"));
			Assert.True(Shown("MainMenu/ShopPanel"));
			game.Run("key Escape", "frames 15");
			Assert.False(Shown("MainMenu/ShopPanel"));
			Assert.False(Shown("MainMenuAndroid/QuitAppBox"));
			game.Run("key Escape", "frames 15", "click MainMenuAndroid/QuitAppBox/YesButton");
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void DeepLinksOpenTheirScreen()
	{
		using (Harness game = new Harness())
		{
			game.Run("push fortboyard://cadeau", "frames 15");
			Assert.True(Shown("MainMenu/CodeBoard"));
			game.Run("push fortboyard://infini", "wait 2");
			Assert.True(game.Active("MainMenu/EndlessModePanel"));
			game.Run("push fortboyard://aventure", "wait 4");
			Assert.Equal("Map", Engine.ActiveSceneName);
		}
	}

	[Fact]
	public void TeamButtonLoadsTheBus()
	{
		using (Harness game = new Harness())
		{
			game.Run("click MainMenu/Hud/TeamButton", "wait 4");
			Assert.Equal("Bus", Engine.ActiveSceneName);
		}
	}
}
