// The shops of "Home": upgrades with balls, timed upgrades, packs, real-money billing, the suggested item.
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class ShopTests
{
	const string Skills = "MainMenu/ShopPanel/SkillsPanel/";
	const string Items = "MainMenu/ShopPanel/ItemsPanel/";

	static bool Shown(string panel)
	{
		return Game.Show().Contains("[panel] " + panel + "\n");
	}

	[Fact]
	public void UpgradingASkillCostsBallsAndIsSavedWithoutEnoughBallsTheBoxSaysSo()
	{
		using (Harness game = new Harness())
		{
			game.Cheat(3);
			game.Run("click MainMenu/Hud/ShopButton", "frames 15", "click " + Skills + "Skill_1/BuyButton");
			Assert.Equal(0, game.Save.currentBalls);
			Assert.Equal("300", game.Text(Skills + "Skill_1/Price"));
			Assert.Equal("Bonus actuel : +10 %", game.Text(Skills + "Skill_1/Value"));

			// 150 balls: the other skills (150) can be bought, the magnet's next level (300) can't
			game.Cheat(3);
			Assert.Equal("4", game.Text("MainMenu/ShopPanel/Tab_1/CapsuleSkills/NbSkillsToBuy"));
			game.Run("click " + Skills + "Skill_1/BuyButton", "frames 15");
			Assert.True(Shown("MainMenu/SingleConfirmBox"));
			Assert.Equal("Tu n'as pas assez de balles.", game.Text("MainMenu/SingleConfirmBox/Text"));
			Assert.Equal(150, game.Save.currentBalls);

			game.Run("click MainMenu/SingleConfirmBox/OkButton", "frames 15", "click MainMenu/ShopPanel/Tab_2",
				"click " + Items + "Item_1/BuyButton");
			Assert.False(game.Active("MainMenu/ShopPanel/SkillsPanel"));
			Assert.Equal("1", game.Text(Items + "Item_1/Quantity"));

			game.Start();
			Assert.Equal(0, DataManager.GetInstance().getPlayerDataManager().GetPlayerShopItemLevel(GameContent.Skills[0].id));
			Assert.Equal(1, game.Save.nbSuperStarts);
			Assert.Equal(3000 - 2, game.Save.currentMoney);
		}
	}

	[Fact]
	public void ATimedUpgradeShowsItsTimeEndsByItselfOrAtOnceForGold()
	{
		using (Harness game = new Harness())
		{
			game.Cheat(15);
			game.Run("click MainMenu/Hud/ShopButton", "frames 15",
				"click " + Skills + "Skill_1/BuyButton", "click " + Skills + "Skill_1/BuyButton", "frames 2");
			Assert.False(game.Active(Skills + "Skill_1/BuyButton"));
			Assert.StartsWith("00:01:5", game.Text(Skills + "Skill_1/CompleteButton/TimeLeft"));
			game.Run("click " + Skills + "Skill_1/CompleteButton");
			Assert.Equal(7500 - 1, game.Save.currentMoney);
			Assert.True(game.Active(Skills + "Skill_1/BuyButton"));
			Assert.Equal("600", game.Text(Skills + "Skill_1/Price"));

			// 5 s on the device's clock: the saved end date moved back as if they had run
			game.Run("click MainMenu/ShopPanel/Tab_2", "click " + Items + "ItemSkill_3/BuyButton",
				"click " + Items + "ItemSkill_3/BuyButton", "frames 2");
			Assert.True(game.Active(Items + "ItemSkill_3/CompleteButton"));
			ES2.Save<long>(System.DateTime.Now.ToBinary(), PlayerDataManager.GlobalSavePath + "/player.txt?tag=ShopItem_" + GameContent.DefiChanceSkill.id + "_upgradeEnd");
			game.Start();
			game.Run("click MainMenu/Hud/ShopButton", "frames 15", "click MainMenu/ShopPanel/Tab_2");
			Assert.False(game.Active(Items + "ItemSkill_3/CompleteButton"));
			Assert.Equal(7500 - 1, game.Save.currentMoney);
			Assert.True(DataManager.GetInstance().getPlayerDataManager().HasPlayerCompletedLevel(GameContent.DefiChanceSkill.id));
		}
	}

	[Fact]
	public void PacksForGoldAreGivenRealMoneyOnlyWhenBillingSells()
	{
		using (Harness game = new Harness())
		{
			game.Cheat();
			game.Run("click MainMenu/Hud/ShopButton", "frames 15", "click MainMenu/ShopPanel/Tab_3",
				"click MainMenu/ShopPanel/LocalPacksPanel/Pack_2/BuyButton");
			Assert.Equal(490, game.Save.currentMoney);
			Assert.Equal(550, game.Save.currentBalls);
			Assert.Equal(3, game.Save.nbSuperStarts);
			Assert.False(Engine.FindPath("MainMenu/ShopPanel/LocalPacksPanel/Pack_2/BuyButton").GetComponent<Button>().interactable);

			// billing answers unpaid; restore finds nothing
			game.Run("click MainMenu/ShopPanel/CloseButton", "frames 15", "click MainMenu/Hud/ShopPacksButton", "frames 15");
			Assert.Equal("0.99 €", game.Text("MainMenu/ShopPacksPanel/GoldPanel/GoldPack_1/RealPrice"));
			game.Run("click MainMenu/ShopPacksPanel/GoldPanel/GoldPack_3/BuyButton", "frames 5", "click MainMenu/ShopPacksPanel/Tab_1",
				"click MainMenu/ShopPacksPanel/PacksPanel/Premium/BuyButton", "frames 5",
				"click MainMenu/ShopPacksPanel/PacksPanel/RestorePremiumButton", "frames 5");
			Assert.Equal(490, game.Save.currentMoney);
			Assert.Equal(550, game.Save.currentBalls);
			Assert.False(DataManager.GetInstance().getPlayerDataManager().HasPremium());
			Assert.False(game.Active("InAppManager/WaitingForPurchase"));

			Billing.SellForTest = true;
			try
			{
				game.Run("click MainMenu/ShopPacksPanel/PacksPanel/Premium/BuyButton", "frames 5", "click MainMenu/ShopPacksPanel/Tab_2",
					"click MainMenu/ShopPacksPanel/GoldPanel/GoldPack_3/BuyButton", "wait 3");
			}
			finally
			{
				Billing.SellForTest = false;
			}
			Assert.Equal(490 + 50 + 100, game.Save.currentMoney);
			Assert.Equal(550 + 5000, game.Save.currentBalls);
			Assert.True(DataManager.GetInstance().getPlayerDataManager().HasPremium());
			Assert.Equal("640", game.Text("MainMenu/Hud/MoneyText"));
		}
	}

	[Fact]
	public void AtTheMenusStartAnAffordableItemIsSuggestedAndBoughtFromThePopup()
	{
		using (Harness game = new Harness())
		{
			// no suggestion before the second level is open
			game.Run("wait 2");
			Assert.False(Shown("MainMenu/PotentialItemBox"));
			MapTests.Clear(game, 0, 1);
			game.Cheat();
			game.Start();
			game.Run("wait 2");
			Assert.True(Shown("MainMenu/PotentialItemBox"));
			Assert.StartsWith("Tu peux maintenant acheter", game.Text("MainMenu/PotentialItemBox/Text"));
			game.Run("click MainMenu/PotentialItemBox/YesButton", "frames 15");
			Assert.False(Shown("MainMenu/PotentialItemBox"));
			Assert.True(game.Save.currentMoney < 500);
			Assert.Equal(game.Save.currentMoney.ToString(), game.Text("MainMenu/Hud/MoneyText"));
		}
	}
}
