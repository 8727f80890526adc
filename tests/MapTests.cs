// The map: progress from the save, districts, levels, hints, the world riddle, the pack shop (back to Home: BootTests).
using System;
using UnityEngine;
using Xunit;

public class MapTests
{
	const string Riddle = "MapCanvas/RiddleWorld/RiddleBoard/";

	// Ends levels of the first district as the end of a run does (DataManager's level, PlayerDataManager.SaveLevelCleared),
	// the first ones perfect (a perfect gives gold), then starts again.
	internal static void Clear(Harness game, int perfects, params int[] stars)
	{
		DataManager data = DataManager.GetInstance();
		PlayerDataManager player = data.getPlayerDataManager();
		for (int i = 0; i < stars.Length; i++)
		{
			data.SetNewLevelToRun(data.districts[0].levels[i], player.GetPlayerLevelDataByIndex(i, 0), data.districts[0]);
			player.SaveLevelCleared(stars[i], i < perfects);
		}
		game.Start();
	}

	internal static void ToMap(Harness game)
	{
		game.Run("click MainMenu/Hud/PlayButton", "wait 1", "click MainMenu/ModeChoiceBox/AdventureButton", "wait 4");
		Assert.Equal("Map", Engine.ActiveSceneName);
	}

	internal static bool Shown(string path)
	{
		GameObject go = Engine.FindPath(path);
		return go.activeInHierarchy && go.transform.localScale != Vector3.zero;
	}

	[Fact]
	public void TheMapShowsEachLevelsProgressFromTheSave()
	{
		using (Harness game = new Harness())
		{
			Clear(game, 2, 3, 3, 2);
			ToMap(game);
			Transform level1 = Engine.FindPath("Map/District1/Level1").transform;
			Assert.True(level1.Find("Key").gameObject.activeSelf);
			Assert.True(level1.Find("Perfect").gameObject.activeSelf);
			Assert.True(level1.Find("Star3").gameObject.activeSelf);
			Transform level3 = Engine.FindPath("Map/District1/Level3").transform;
			Assert.False(level3.Find("Key").gameObject.activeSelf);
			Assert.True(level3.Find("Star2").gameObject.activeSelf);
			Assert.False(level3.Find("Star3").gameObject.activeSelf);
			Assert.Equal("openedTexture", Engine.FindPath("Map/District1/Level4").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("lockedTexture", Engine.FindPath("Map/District1/Level5").GetComponent<SpriteRenderer>().sprite.name);
			Assert.True(Engine.FindPath("Map/District1/Level5/Case").GetComponent<SpriteRenderer>().enabled);
			Assert.Equal("2/9", Engine.FindPath("Map/District1/KeysText").GetComponent<TextMesh>().text);
			Assert.Equal("2", Engine.FindPath("Map/District1/IndicesText").GetComponent<TextMesh>().text);
			Assert.Equal("8", game.Text("MapCanvas/Hud/StarsText"));
		}
	}

	[Fact]
	public void AnOpenLevelShowsItsObjectivesAndIsSavedALockedOneDoesNotOpen()
	{
		using (Harness game = new Harness())
		{
			Clear(game, 0, 2);
			ToMap(game);
			game.Run("tap Map/District1/Level3", "frames 10");
			Assert.False(Shown("MapCanvas/LevelBox"));

			game.Run("tap Map/District1/Level2", "frames 10");
			Assert.True(Shown("MapCanvas/LevelBox"));
			Assert.Equal("NIVEAU 2", game.Text("MapCanvas/LevelBox/Title"));
			Assert.Equal("6", game.Text("MapCanvas/LevelBox/Objective2"));
			Assert.Equal(1, game.Save.lastLevelLoaded);
			game.Start();
			Assert.Equal(1, game.Save.lastLevelLoaded);
			Assert.Equal(0, game.Save.lastDistrictLoaded);
		}
	}

	[Fact]
	public void TheHintsListTheAnswersOfTheLevelsFinishedPerfect()
	{
		using (Harness game = new Harness())
		{
			Clear(game, 2, 3, 1, 1);
			ToMap(game);
			game.Run("click MapCanvas/HintsButton", "frames 10");
			Transform grid = Engine.FindPath("MapCanvas/HintsBox/Grid").transform;
			Assert.Equal("CLE", grid.GetChild(0).Find("Hint").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("PORTE", grid.GetChild(1).Find("Hint").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("???", grid.GetChild(2).Find("Hint").GetComponent<UnityEngine.UI.Text>().text);
			game.Run("key Escape", "frames 10");
			Assert.False(Engine.FindPath("MapCanvas/HintsBox").activeSelf);
		}
	}

	[Fact]
	public void TheWorldRiddleNeedsItsKeysAndOpensTheNextDistrict()
	{
		using (Harness game = new Harness())
		{
			Clear(game, 0, 3, 3, 3, 3, 3, 3, 3, 3, 2);
			ToMap(game);
			game.Run("tap Map/District1/AccessBloc/PereFouras", "frames 10");
			Assert.Equal("8 / 9", game.Text(Riddle + "PanelNotEnoughKeys/KeysQty"));
			Assert.False(Engine.FindPath(Riddle + "PanelAnswer").activeSelf);
			game.Run("key Escape", "frames 10");

			Clear(game, 0, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			ToMap(game);
			// the next district is closed: swipe and the greyed button stay here
			game.Run("swipe left", "frames 5", "click MapCanvas/NextDistrictButton", "frames 5");
			Assert.Equal("Le Fort", game.Text("MapCanvas/DistrictName"));

			game.Run("tap Map/District1/AccessBloc/PereFouras", "frames 10",
				"type " + Riddle + "PanelAnswer/AnswerInput  Coffre ", "click " + Riddle + "PanelAnswer/ValidateButton", "frames 10");
			Assert.Equal("Bravo ! Le mot était COFFRE.", game.Text("MapCanvas/RiddleResultBox/Text"));
			game.Run("click MapCanvas/RiddleResultBox/CloseButton", "frames 10");
			Assert.Equal("L'Armurerie", game.Text("MapCanvas/DistrictName"));
			Assert.False(Engine.FindPath("Map/District1/AccessBloc").activeSelf);
			game.Run("tap Map/District2/Level1", "frames 10");
			Assert.True(Shown("MapCanvas/LevelBox"));

			game.Start();
			Assert.True(game.Save.districts[0].foundRiddle);
			ToMap(game);
			game.Run("swipe right", "frames 5");
			Assert.Equal("Le Fort", game.Text("MapCanvas/DistrictName"));
			game.Run("swipe left", "frames 5");
			Assert.Equal("L'Armurerie", game.Text("MapCanvas/DistrictName"));
		}
	}

	[Fact]
	public void AWrongAnswerStartsTheWaitANewTryCostsGoldSkippingToo()
	{
		using (Harness game = new Harness())
		{
			Clear(game, 0, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			ToMap(game);
			game.Run("tap Map/District1/AccessBloc/PereFouras", "frames 10",
				"type " + Riddle + "PanelAnswer/AnswerInput ARMURE", "click " + Riddle + "PanelAnswer/ValidateButton", "frames 10");
			Assert.Equal("Ce n'est pas le bon mot.", game.Text("MapCanvas/RiddleResultBox/Text"));
			Assert.False(game.Save.districts[0].foundRiddle);
			game.Run("click MapCanvas/RiddleResultBox/CloseButton", "frames 10");

			// the wait: without gold the new try and the skip are greyed out
			game.Run("tap Map/District1/AccessBloc/PereFouras", "frames 10");
			Assert.True(Engine.FindPath(Riddle + "PanelNewChance").activeSelf);
			Assert.Equal("23h59", game.Text(Riddle + "PanelNewChance/RemainingTime"));
			Assert.Equal("144", game.Text(Riddle + "PanelNewChance/NewChanceButton/Price"));
			game.Run("click " + Riddle + "PanelNewChance/NewChanceButton", "click " + Riddle + "PanelNewChance/SkipButton", "frames 5");
			Assert.Contains(game.Lines, l => l.Contains("NewChanceButton takes no click"));
			Assert.Contains(game.Lines, l => l.Contains("PanelNewChance/SkipButton takes no click"));
			Assert.True(Engine.FindPath(Riddle + "PanelNewChance").activeSelf);
			game.Run("key Escape", "frames 10");

			// with gold: a new try, paid
			DataManager.GetInstance().getPlayerDataManager().SaveCheatValues(0, 160);
			game.Start();
			ToMap(game);
			game.Run("tap Map/District1/AccessBloc/PereFouras", "frames 10", "click " + Riddle + "PanelNewChance/NewChanceButton", "frames 5");
			Assert.True(Engine.FindPath(Riddle + "PanelAnswer").activeSelf);
			Assert.Equal(16, game.Save.currentMoney);
			Assert.Equal(DateTime.MinValue, game.Save.districts[0].lastRiddleTry_DateTime);

			// skip: pays the district's price and opens the next district
			game.Run("click " + Riddle + "PanelAnswer/SkipButton", "frames 10");
			Assert.Equal(6, game.Save.currentMoney);
			Assert.True(game.Save.districts[0].foundRiddle);
			Assert.Equal("L'Armurerie", game.Text("MapCanvas/DistrictName"));
			Assert.Equal("6", game.Text("MapCanvas/Hud/MoneyText"));
		}
	}

	[Fact]
	public void BuyGoldenBallsOpensThePackShopOnItsBoyardsTab()
	{
		using (Harness game = new Harness())
		{
			ToMap(game);
			game.Run("click MapCanvas/Hud/ShopButton", "wait 4");
			Assert.Equal("Home", Engine.ActiveSceneName);
			Assert.Equal(-1, DataManager.GetInstance().ExternTabPanel);
			// the pack shop on its boyards tab, not the upgrade shop
			Assert.True(Shown("MainMenu/ShopPacksPanel"));
			Assert.True(Engine.FindPath("MainMenu/ShopPacksPanel/GoldPanel").activeSelf);
			Assert.False(Shown("MainMenu/ShopPanel"));
		}
	}
}
