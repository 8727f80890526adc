// Boot, scene change behind the loading screen, language, save game.
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootLoadsHomeWithTheDataManagerAndTheMenu()
	{
		using (Harness game = new Harness())
		{
			Assert.Equal("Home", Engine.ActiveSceneName);
			DataManager data = DataManager.GetInstance();
			Assert.True(data.IsLoadingOver());
			Assert.NotNull(data.GetLevelLoader());
			Assert.Equal("Jouer", game.Text("MainMenu/Hud/PlayButton/Label"));
			Assert.Contains("MainMenu/Hud/BallsText: 0", Game.Show());
			game.Run("quit");
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void LoadingScreenFadesInLoadsTheSceneFadesOutAndHomeKeepsOneDataManager()
	{
		using (Harness game = new Harness())
		{
			LevelLoader loader = DataManager.GetInstance().GetLevelLoader();
			game.Run("click MainMenu/Hud/PlayButton", "frames 15", "click MainMenu/ModeChoiceBox/AdventureButton", "wait 0.5");
			Assert.True(loader.IsLoading());
			Assert.Equal("Home", Engine.ActiveSceneName);
			Assert.InRange(loader.whiteBackground.color.a, 0.2f, 0.9f);
			game.Run("wait 1");
			Assert.Equal("Map", Engine.ActiveSceneName);
			game.Run("wait 2");
			Assert.False(loader.IsLoading());
			Assert.Equal(0f, loader.whiteBackground.color.a, 2);

			game.Run("click MapCanvas/Hud/HomeButton", "wait 4");
			Assert.Equal("Home", Engine.ActiveSceneName);
			Assert.Single(Engine.RootObjects(), o => o.GetComponent<DataManager>() != null);
			Assert.Same(loader, DataManager.GetInstance().GetLevelLoader());
		}
	}

	[Fact]
	public void TextsComeFromTheSavedLanguageAndAMissingKeyShowsItself()
	{
		using (Harness game = new Harness())
		{
			game.Run("click MainMenu/Hud/OptionsButton", "frames 15", "click MainMenu/OptionsPanel/LanguageButton");
			Assert.Equal("Play", game.Text("MainMenu/Hud/PlayButton/Label"));
			Assert.Equal("Yes", game.Text("MainMenu/OptionsPanel/SoundButton/State"));
			game.Start();
			Assert.Equal("Play", game.Text("MainMenu/Hud/PlayButton/Label"));
			Assert.Equal("[NO-SUCH-KEY]", DataManager.GetInstance().getLocalizationManager().GetText("[NO-SUCH-KEY]"));
		}
	}

	[Fact]
	public void WhatOneStartSavesTheNextReadsBack()
	{
		using (Harness game = new Harness())
		{
			game.Cheat();
			game.Start();
			Assert.Equal(50, game.Save.currentBalls);
			Assert.Equal(500, game.Save.currentMoney);
			Assert.Equal("50", game.Text("MainMenu/Hud/BallsText"));
		}
	}
}
