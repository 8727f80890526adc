// Choosing a character on the map (board, preview, buying, freeing), starting a level, the quick selection.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelectionTests
{
	const string Board = "MapCanvas/PlayerSelection/PlayerBoard/";

	static CharacterData Character(string firstname)
	{
		return GameContent.Characters.First(c => c.firstname == firstname);
	}

	// Set-up: hurt that many minutes ago, saved as the end of a lost run does (AvatarController), as if a previous run did it.
	static void Hurt(string firstname, double minutesAgo)
	{
		CharacterData c = Character(firstname);
		c.Hurt(DateTime.Now.AddMinutes(-minutesAgo));
		DataManager.GetInstance().getPlayerDataManager().SavePlayerHurt(c);
	}

	static void Money(Harness game, int balls, int gold)
	{
		DataManager.GetInstance().getPlayerDataManager().SaveCheatValues(balls, gold);
		game.Start();
	}

	// The 3D preview: the character's gabarit with its head put on, raised when locked.
	static Transform Preview()
	{
		GameObject avatar = Engine.RootObjects().Single(o => o.name.StartsWith("Gabarit_"));
		Assert.NotNull(avatar.transform.Find("HeadMesh"));
		Assert.Null(avatar.transform.Find("Head"));
		return avatar.transform;
	}

	// Runs into the barrier of the first obstacles section (RunTests.EnterLevel with seed 3), declines the continue: the results.
	static void FallOnTheBarrier(Harness game)
	{
		RunTests.PassTutorial(game);
		RunTests.RunUpTo(game, Engine.FindPath("Straight_Obstacles(Clone)001/Barrier"), 3f);
		game.Run("wait 1.5", "click HUD/GameOver/confirmBox/NoButton", "wait 6");
		Assert.True(MapTests.Shown("HUD/GameOver/popup"));
	}

	[Fact]
	public void TheBoardShowsTheLevelsTypeASwipeBrowsesItsCharactersWithCardAndPreview()
	{
		using (Harness game = new Harness())
		{
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level1", "frames 10", "click MapCanvas/LevelBox/ChooseCharacterButton", "frames 15");
			Assert.Equal("Force", game.Text(Board + "TypeTitle"));
			Assert.Equal("Hugo Bastien", game.Text(Board + "PlayerName"));
			Assert.Equal(438.063f, Preview().position.y, 3);
			Assert.True(Engine.FindPath(Board + "PanelSelect").activeSelf);

			// the preview turns while a rotate button is held, and stops when it is released
			float facing = Preview().eulerAngles.y;
			game.Run("hold " + Board + "RotateLeftButton 0.5");
			float turned = Preview().eulerAngles.y;
			Assert.NotEqual(facing, turned, 1);
			game.Run("wait 0.5");
			Assert.Equal(turned, Preview().eulerAngles.y, 3);

			// the level asks for strength: no other tab, by button or by swipe
			game.Run("click " + Board + "NextTypeButton", "swipe left", "frames 15");
			Assert.Equal("Force", game.Text(Board + "TypeTitle"));
			game.Run("swipe up", "frames 15");
			Assert.Equal("Max Colosse", game.Text(Board + "PlayerName"));
			Assert.Equal(438.463f, Preview().position.y, 3);
			Assert.True(Engine.FindPath(Board + "PanelBuy").activeSelf);
			Assert.Equal("15", game.Text(Board + "PanelBuy/GoldButtonOnly/Price"));
		}
	}

	[Fact]
	public void ACharacterIsBoughtWithBallsOrGoldAndWithoutEnoughTheBoxSaysSo()
	{
		using (Harness game = new Harness())
		{
			MapTests.Clear(game, 0, 1, 1);
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level2", "frames 10", "click MapCanvas/LevelBox/ChooseCharacterButton", "frames 15");
			Assert.Equal("Résistance", game.Text(Board + "TypeTitle"));
			Assert.Equal("Clara Roche", game.Text(Board + "PlayerName"));
			game.Run("click " + Board + "PanelBuy/BallsButton", "click " + Board + "PanelBuy/GoldButton", "frames 15");
			Assert.Contains(game.Lines, l => l.Contains("BallsButton takes no click"));
			Assert.True(MapTests.Shown("MapCanvas/PlayerSelection/SingleConfirmBox"));
			Assert.Equal("Tu n'as pas assez de boyards.", game.Text("MapCanvas/PlayerSelection/SingleConfirmBox/Text"));
			Assert.False(Character("Clara").playerCharacterData.possessed);

			Money(game, 500, 10);
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level2", "frames 10", "click MapCanvas/LevelBox/ChooseCharacterButton", "frames 15",
				"click " + Board + "PanelBuy/BallsButton", "frames 5");
			Assert.True(Engine.FindPath(Board + "PanelSelect").activeSelf);
			Assert.Equal("0", game.Text("MapCanvas/Hud/BallsText"));
			game.Run("key Escape", "frames 15", "key Escape", "frames 15", "tap Map/District1/Level3", "frames 10",
				"click MapCanvas/LevelBox/ChooseCharacterButton", "frames 15", "click " + Board + "PanelBuy/GoldButton", "frames 5");
			Assert.Equal("Ines Aimant", game.Text(Board + "PlayerName"));
			Assert.True(Engine.FindPath(Board + "PanelSelect").activeSelf);

			game.Start();
			Assert.True(Character("Clara").playerCharacterData.possessed);
			Assert.True(Character("Ines").playerCharacterData.possessed);
			Assert.Equal(0, game.Save.currentBalls);
			Assert.Equal(0, game.Save.currentMoney);
		}
	}

	[Fact]
	public void AnInjuredCharacterWaitsOrIsFreedWithGoldThenPlaysAgain()
	{
		using (Harness game = new Harness())
		{
			Hurt("Hugo", 10);
			Money(game, 0, 20);
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level1", "frames 10", "click MapCanvas/LevelBox/PlayButton", "frames 15");
			Assert.Equal("Hugo Bastien", game.Text(Board + "PlayerName"));
			Assert.StartsWith("00h 49m", game.Text(Board + "PanelRecup/TimeLeft"));
			Assert.StartsWith("00:49:", game.Text(Board + "Players/Player1/Clock"));
			Assert.Equal("25", game.Text(Board + "PanelRecup/GoldPanel/Price"));
			game.Run("click " + Board + "PanelSelect/SelectButton", "click " + Board + "PanelRecup/GoldPanel", "frames 15");
			Assert.Contains(game.Lines, l => l.Contains("SelectButton takes no click"));
			Assert.Equal("Tu n'as pas assez de boyards.", game.Text("MapCanvas/PlayerSelection/SingleConfirmBox/Text"));
			Assert.Equal("Map", Engine.ActiveSceneName);

			Money(game, 0, 10);
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level1", "frames 10", "click MapCanvas/LevelBox/PlayButton", "frames 15",
				"click " + Board + "PanelRecup/GoldPanel", "frames 5");
			Assert.True(Engine.FindPath(Board + "PanelSelect").activeSelf);
			Assert.Equal(5, game.Save.currentMoney);
			game.Start();
			Assert.True(Character("Hugo").playerCharacterData.playable);

			// the cooldown is over: playable again without paying
			Hurt("Hugo", 61);
			game.Start();
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level1", "frames 10", "click MapCanvas/LevelBox/PlayButton", "frames 15");
			Assert.True(Engine.FindPath(Board + "PanelSelect").activeSelf);
			Assert.Equal(5, game.Save.currentMoney);
		}
	}

	[Fact]
	public void PlayTheLevelWithTheChosenCharacterOfItsType()
	{
		using (Harness game = new Harness())
		{
			MapTests.Clear(game, 0, 1);
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level1", "frames 10", "click MapCanvas/LevelBox/PlayButton", "frames 15",
				"click " + Board + "PanelSelect/SelectButton", "wait 5");
			Assert.Equal("Runner-Aventure", Engine.ActiveSceneName);
			DataManager data = DataManager.GetInstance();
			Assert.Same(data.districts[0].levels[0], data.GetCurrentLevelData());
			Assert.Same(data.districts[0], data.GetCurrentDistrictData());
			Assert.Same(Character("Hugo"), data.usedCharacterForStory);

			// back on the map, Hugo does not fit the shield level: the board opens on its type instead of the run
			game.Run("click HUD/Score/PauseButton", "click HUD/Score/pausePanel/QuitButton", "click HUD/Score/confirmQuitBox/ConfirmQuitButton",
				"wait 5", "tap Map/District1/Level2", "frames 10", "click MapCanvas/LevelBox/PlayButton", "wait 2");
			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.Equal("Résistance", game.Text(Board + "TypeTitle"));
		}
	}

	[Fact]
	public void TheRunAndItsInjuryAreTheChosenCharactersAfterALostRunTheQuickSelectionOffersTheOthersOrSendsToTheMap()
	{
		using (Harness game = new Harness())
		{
			const string Quick = "HUD/GameOver/popup/QuickSelect/QuickSelectBox/";
			Money(game, 0, 15);
			DataManager.GetInstance().getPlayerDataManager().BuyPlayer(Character("Max"), MoneyType.GOLD, null);
			game.Start();
			DataManager data = DataManager.GetInstance();
			RunTests.EnterLevel(game, 1, 3, "swipe up", "frames 15");
			Assert.Same(Character("Max"), data.chosen_CharacterData);
			FallOnTheBarrier(game);
			Assert.Equal("Sprite_Max", Engine.FindPath("HUD/GameOver/popup/playerIcon").GetComponent<Image>().sprite.name);
			Assert.False(Character("Max").playerCharacterData.playable);
			Assert.True(Character("Hugo").playerCharacterData.playable);

			// Retry: the quick selection offers Hugo, the level again with him
			UnityEngine.Random.InitState(3);
			game.Run("click HUD/GameOver/jailTutoBox/OkButton", "click HUD/GameOver/popup/RetryButton", "frames 15",
				"click " + Quick + "Players/Player_1", "click " + Quick + "PlayButton", "wait 7");
			Assert.Equal("Runner-Aventure", Engine.ActiveSceneName);
			Assert.Same(Character("Hugo"), data.usedCharacterForStory);

			// Hugo hurt too: no playable strength character, the map opens on the level and the board
			FallOnTheBarrier(game);
			game.Run("click HUD/GameOver/popup/RetryButton", "frames 15", "click " + Quick + "Players/Player_2", "wait 5");
			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.True(MapTests.Shown("MapCanvas/LevelBox"));
			Assert.Equal("Max Colosse", game.Text(Board + "PlayerName"));
			Assert.True(Engine.FindPath(Board + "PanelRecup").activeSelf);
		}
	}

	[Fact]
	public void TheBackKeyClosesTheQuickSelectionsFreeRunBox()
	{
		using (Harness game = new Harness())
		{
			EndlessTests.OpenSlot(game);
			Assert.True(MapTests.Shown("MainMenu/QuickSelect/FreeRunBox"));
			game.Run("key Escape", "frames 20");
			Assert.False(MapTests.Shown("MainMenu/QuickSelect/FreeRunBox"));
		}
	}
}
