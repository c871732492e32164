// Issue 8: the shop, in-app purchases, offers, ads and the internet check, each job driven as a button would.
// The billing stand-in refuses every purchase; only TestStore.ApproveNextPurchase() here makes one pay.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Host;
using UIManager;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	public class ShopTests : IDisposable
	{
		/// <summary>
		/// Online and Offline are the two addresses Boot hands to InternetManager.SetURL to make
		/// the internet check pass or fail.
		/// </summary>
		static readonly string online = GameHost.Online;
		static readonly string offline = GameHost.Offline;
		/// <summary>
		/// Every Command call writes into this one writer, so Command takes only the text added
		/// since its own start.
		/// </summary>
		readonly StringWriter output = new StringWriter();

		/// <summary>Starts on the menu (tutorial done), with no offer due yet and the ad SDK's run flag cleared.</summary>
		static string Boot(string save = null, bool internet = true)
		{
			if (save == null)
			{
				// Each boot without a save gets a fresh temporary directory, and its prefs mark
				// the tutorial done so the start lands on the menu.
				save = Directory.CreateTempSubdirectory("game-save").FullName;
				File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"TutorialComplete\":1}}");
			}
			// The all-banner timer is moved an hour ahead and fullScreenFromButton is cleared
			// before the start, so the host reads these values when it runs.
			GameStats.TimerForAllBanner = DateTime.UtcNow.AddHours(1);
			GameStats.fullScreenFromButton = false;
			AdsAllowed();
			GameHost.Start(save, 3f);
			// Until keeps polling until the panel manager exists, the menu is open and the store
			// reports initialised, so clicks only begin once purchases can be attempted.
			Until(() => PanelManager.Instance != null && Open(typeof(MenuPanel)) && StoreManager.Instance.isInitialized);
			// The URL is set after the start, so it decides what every later internet check
			// reaches.
			InternetManager.Instance.SetURL(internet ? online : offline);
			return save;
		}

		/// <summary>The settings asset outlives a boot (Resources.Load keeps it): the values tests change go back.</summary>
		public void Dispose()
		{
			AdsAllowed();
			GccParser gcc = GccParser.Instance;
			// With no settings instance, nothing was loaded and there is nothing to restore.
			if (gcc == null)
				return;
			gcc.AdsSettings.activity = gcc.SmallBannerSettings.activity = true;
			gcc.AdsSettings.period = 45f;
			gcc.OfferSettings.staticOfferSettings.activity = gcc.OfferSettings.carouselOfferSettings.activity = true;
			gcc.WelcomeOfferSettings.staticOfferSettings.activity = true;
		}

		/// <summary>The ad SDK stand-in keeps a bought "no ads" for the whole process run; a new start clears it.</summary>
		static void AdsAllowed()
		{
			typeof(AMEvents.Ad.Banner).GetField("adDisabled", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}

		/// <summary>Runs a host command and returns what it printed.</summary>
		string Command(string line)
		{
			// The writer's length is taken first, so the substring holds only this command's
			// output.
			int before = output.GetStringBuilder().Length;
			new Commands(output).Run(line);
			return output.ToString().Substring(before);
		}

		void Click(string line)
		{
			Assert.Equal("", Command("click " + line)); // "X is not on screen" says which step failed
		}

		void Tap(string name)
		{
			Assert.Equal("", Command("tap " + name));
		}

		static bool Settled()
		{
			// A purchase counts as finished only when the store has none in progress, the waiting
			// panel is closed and no internet check is pending.
			return !StoreManager.Instance.m_PurchaseInProgress && !Open(typeof(WaitingPanel)) && AMEvents.Internet.PendingChecks == 0;
		}

		static T Entry<T>(string id) where T : ConsumableSubPanel
		{
			// Inactive children are searched too, so entries on a hidden tab are found, and First
			// throws when no entry carries the id.
			return PanelManager.Instance.GetPanel(typeof(ShopPanel)).GetComponentsInChildren<T>(true).First(e => e.purchaseID == id);
		}

		static bool Owned()
		{
			GameInfoParser g = GameInfoParser.instance;
			// Owned means every character with every skin, and every stage of every location, is
			// bought.
			return Enumerable.Range(0, g.GetCharacterCount()).All(i => GameStats.GetBoughtCharacter(i)
				&& Enumerable.Range(0, g.GetSkinCount()).All(j => GameStats.GetBoughtSkin(i, j)))
				&& Enumerable.Range(0, g.Locations.Count).All(i => Enumerable.Range(0, g.Locations[i].missionsInfo.Count).All(j => GameStats.GetBoughtStage(i, j)));
		}

		[Fact]
		public void ShopOpensOnItsTabWithCataloguePricesSwitchesTabsAndCloses()
		{
			Boot();
			Click("MenuPanel.OpenShopScreen");
			// The tab list is private, so it is read by reflection, and a tab's alpha of 1 marks
			// the one shown.
			var tabs = (System.Collections.Generic.List<ShopsSubPanels>)typeof(ShopPanel).GetField("shopsSubPanels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PanelManager.Instance.GetPanel(typeof(ShopPanel)));
			Assert.True(Open(typeof(ShopPanel)));
			// OpenShopScreen shows tab 1, while the left-panel route and ActiveSubPanel 0 show tab
			// 0.
			Assert.Equal(new[] { 0f, 1f }, tabs.Select(t => t.area.alpha));
			Assert.Equal("$4.99", Entry<LargePackConsumableSubPanel>(GameStats.large_gold_packID).purchasePrice.text);
			Assert.Equal("$9.99", Entry<OfferNonConsumableSubPanel>(GameStats.VipID).purchasePrice.text);
			Click("ShopPanel.ActiveSubPanel 0");
			Assert.Equal(new[] { 1f, 0f }, tabs.Select(t => t.area.alpha));
			Click("ShopPanel.CloseShopScreen");
			Assert.False(Open(typeof(ShopPanel)));
			Click("MenuPanel.OpenFromLeftPanelShopScreen");
			Assert.Equal(new[] { 1f, 0f }, tabs.Select(t => t.area.alpha));
			PanelManager.Instance.Escape();
			Assert.False(Open(typeof(ShopPanel)));

			// With the store marked uninitialised, opening the shop is refused and the no-internet
			// panel opens instead.
			StoreManager.Instance.isInitialized = false;
			Click("MenuPanel.OpenShopScreen");
			Assert.False(Open(typeof(ShopPanel)));
			Assert.True(Open(typeof(NoInternetPanel)));
		}

		[Theory]
		[InlineData("ConsumableSubPanel", "small_gold_pack", 5000)]
		[InlineData("MediumPackConsumableSubPanel", "medium_gold_pack", 10000)]
		[InlineData("LargePackConsumableSubPanel", "large_gold_pack", 25000)]
		public void RespectPackRefusedGrantsNothingPaidAddsItsRespect(string entry, string id, int pack)
		{
			Boot();
			// The expected pack size must match the value in the in-app settings for that id.
			Assert.Equal(pack, id == "small_gold_pack" ? GccParser.Instance.InappSettings.smallPack : id == "medium_gold_pack" ? GccParser.Instance.InappSettings.mediumPack : GccParser.Instance.InappSettings.largePack);
			GameStats.SetRespect(500);
			Click("MenuPanel.OpenShopScreen");
			Click(entry + ".TryBuy");
			Assert.True(Open(typeof(WaitingPanel)));
			Until(Settled);
			Assert.Equal("buyFail", AudioManager.Instance.LastPlayed.name);
			Assert.Equal(500, GameStats.GetRespect());
			Assert.Equal(0, GameStats.GetBoughtPurchase(id));

			int reviewed = 0;
			GameStats.ReviewRespectInformationDelegate review = m => reviewed = m;
			GameStats.ReviewRespectInformationEvent += review;
			TestStore.ApproveNextPurchase();
			Click(entry + ".TryBuy");
			Until(Settled);
			GameStats.ReviewRespectInformationEvent -= review;
			// For the small pack, 500 + 5000 = 5500, and the review event must carry just the pack
			// amount.
			Assert.Equal(500 + pack, GameStats.GetRespect());
			Assert.Equal(pack, reviewed);
			Assert.Equal(1, GameStats.GetBoughtPurchase(id));
		}

		[Fact]
		public void NoAdsPaidStopsBannerAndInterstitialsAndStaysOffAfterARestart()
		{
			// The save directory is kept so the restart below reads the same prefs.
			string save = Boot();
			Click("MenuPanel.OpenFromLeftPanelShopScreen");
			Click("NoAdsNonConsumableSubPanel.TryBuy");
			Until(Settled);
			Assert.False(GameStats.GetBoughtNoAds());
			Assert.False(InterstitialManager.Instance.IsAdDisabled);

			TestStore.ApproveNextPurchase();
			Click("NoAdsNonConsumableSubPanel.TryBuy");
			Until(Settled);
			Assert.True(InterstitialManager.Instance.IsAdDisabled);
			Assert.False(AMEvents.Ad.Banner.IsVisible);
			Assert.True(Entry<NoAdsNonConsumableSubPanel>(GameStats.noAdsID).successSign.activeSelf);
			GameHost.Quit();

			// Boot(save) skips writing fresh prefs, so the no-ads purchase must come from what was
			// saved.
			Boot(save);
			Assert.True(GameStats.GetBoughtNoAds());
			Assert.False(InterstitialManager.Instance.AdsCanShow);
			// The bottom-banner timer is set almost due, the sleep lets real time pass it, and one
			// engine run gives the banner its chance, yet it must stay hidden.
			InterstitialManager.Instance.AddTimeForBottomBanner(0.01f);
			Thread.Sleep(20);
			EngineHook.Run(0.1f);
			Assert.False(InterstitialManager.Instance.BottomBannerVisible);
		}

		[Fact]
		public void VipRefusedFromEachOfferChangesNothingPaidFromTheAdCrossOwnsEverything()
		{
			Boot();
			// VIP is tried from three places, and each attempt is refused because no approval was
			// queued.
			foreach (string buy in new[] { "MenuPanel.BuyClick", "StaticOfferPanel.OnBuyButtonClick", "CarouselOfferPanel.OnBuyButtonClick" })
			{
				string panel = buy.Split('.')[0];
				if (panel != "MenuPanel")
					PanelManager.Instance.OpenCooperativePanel(Type.GetType(panel + ", Game"), PanelPosition.Last);
				Click(buy);
				Until(Settled);
				Assert.Equal(0, GameStats.GetBoughtPurchase(GameStats.VipID));
				Assert.False(Open(typeof(StaticOfferPanel)) || Open(typeof(CarouselOfferPanel)));
			}
			Assert.False(Owned());

			TestStore.ApproveNextPurchase();
			AMEvents.Ad.EnableCross(true);
			// The paid VIP comes from the ad SDK's cross click rather than from a shop button.
			AMEvents.Ad.HostClickCross();
			Until(Settled);
			Assert.True(Owned());
			Assert.True(GameStats.GetBoughtNoAds() && GameStats.GetBoughtSkins());
			Assert.True(InterstitialManager.Instance.IsAdDisabled);
			Assert.Equal(1, GameStats.GetBoughtPurchase(GameStats.VipID));
		}

		[Fact]
		public void BootsPaidRaiseEveryCharacterAndHideTheOfferButton()
		{
			Boot();
			Click("MenuPanel.OpenFullScreenOffer");
			Click("FullScreenOfferPanel.OnBuyButtonClick");
			Until(Settled);
			Assert.False(GameStats.BoughtBoots);
			Assert.False(Open(typeof(FullScreenOfferPanel))); // any in-app review event closes the offer, a refusal too

			Click("MenuPanel.OpenFullScreenOffer");
			TestStore.ApproveNextPurchase();
			Click("FullScreenOfferPanel.OnBuyButtonClick");
			Until(Settled);
			Assert.True(GameStats.BoughtBoots);
			Assert.False(Open(typeof(FullScreenOfferPanel)));
			for (int i = 0; i < GameInfoParser.instance.GetCharacterCount(); i++)
				Assert.Equal(10, GameStats.GetUpdateData(i, CharacterData.Speed));
			// The offer button field is private, so reflection reads it.
			GameObject button = (GameObject)typeof(MenuPanel).GetField("fullScreenButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PanelManager.Instance.GetPanel(typeof(MenuPanel)));
			Assert.False(button.activeSelf);

			// A fresh boot proves the boots can also be bought through the shop entry, recorded
			// under the expensive boots id.
			Boot();
			TestStore.ApproveNextPurchase();
			Click("MenuPanel.OpenFromLeftPanelShopScreen");
			Click("NonConsumableSubPanel.TryBuy");
			Until(Settled);
			Assert.True(GameStats.BoughtBoots);
			Assert.Equal(10, GameStats.GetUpdateData(0, CharacterData.Mastery));
			Assert.Equal(1, GameStats.GetBoughtPurchase(GameStats.expensiveBootsOfferID));
		}

		[Fact]
		public void WelcomeOfferShowsWhenItsSettingsSayCountsDownToItsCrossAndBuys()
		{
			Boot();
			// WelcomeOfferReady follows the activity flag both ways without a restart.
			GccParser.Instance.WelcomeOfferSettings.staticOfferSettings.activity = false;
			Assert.False(InterstitialManager.Instance.WelcomeOfferReady);
			GccParser.Instance.WelcomeOfferSettings.staticOfferSettings.activity = true;
			Assert.True(InterstitialManager.Instance.WelcomeOfferReady);
			InterstitialManager.Instance.OpenStartOffer();
			Panel offer = PanelManager.Instance.GetPanel(typeof(WelcomeOfferPanel));
			GameObject cross = offer.transform.Find("closeCross").gameObject;
			EngineHook.Run(1f);
			Assert.False(cross.activeSelf);
			// One second after the offer opens, the cross is hidden and the countdown reads 2, and
			// by 3.5 seconds in total the cross shows.
			Assert.Equal("2", offer.transform.Find("crossCountdown").GetComponent<UnityEngine.UI.Text>().text);
			EngineHook.Run(2.5f);
			Assert.True(cross.activeSelf);
			Click("WelcomeOfferPanel.Close");
			Assert.False(Open(typeof(WelcomeOfferPanel)));

			InterstitialManager.Instance.OpenStartOffer();
			TestStore.ApproveNextPurchase();
			Click("WelcomeOfferPanel.OnBuyButtonClick");
			Until(Settled);
			Assert.False(Open(typeof(WelcomeOfferPanel)));
			Assert.Equal(5, GameStats.GetUpdateData(0, CharacterData.Tricks));
			Assert.True(GameStats.GetBoughtSkin(0, GameInfoParser.instance.GetSkinCount() - 1));
			// Once bought, the welcome offer is no longer ready, and the last skin of character 0
			// is owned.
			Assert.False(InterstitialManager.Instance.WelcomeOfferReady);
		}

		[Fact]
		public void OffersTakeTurnsBetweenScreensCarouselPagesAndEachLogsItsEvent()
		{
			Boot();
			GccParser.Instance.AdsSettings.activity = false;
			// With ads off and a period of 0.2 s, the 250 ms sleep lets each loop's settings click
			// become due for an offer.
			GccParser.Instance.AdsSettings.period = 0.2f;
			InterstitialManager.Instance.CloseOffer();
			AnalytiAll.EventManager.LastEvents.Clear();
			string[] seen = new string[4];
			for (int i = 0; i < 4; i++)
			{
				Thread.Sleep(250);
				Click("MenuPanel.OpenSettingsScreen");
				Panel offer = PanelManager.Instance.OpenPanels.Last();
				seen[i] = offer.GetType().Name;
				// Only the carousel is checked for page motion, and its modes page starts parked
				// at x -2500.
				if (offer is CarouselOfferPanel)
				{
					Transform second = offer.transform.Find("page.modes");
					EngineHook.Run(1f);
					Assert.Equal(-2500f, second.localPosition.x, 1); // parked left until its turn
					EngineHook.Run(2f);
					Assert.InRange(second.localPosition.x, 1f, 2499f); // sliding in from the right on its own
				}
				Click(seen[i] + ".Close");
				Click("OptionsPanel.CloseSettingsScreen");
				Click("MenuPanel.OpenSettingsScreen");
				// A second settings click right after must open the options panel with no offer,
				// and the message shows the loop index and the offers seen so far.
				Assert.True(PanelManager.Instance.OpenPanels.Last() is OptionsPanel, i + string.Join(",", seen));
				Click("OptionsPanel.CloseSettingsScreen");
			}
			Assert.Equal(new[] { "FullScreenOfferPanel", "StaticOfferPanel", "FullScreenOfferPanel", "CarouselOfferPanel" }, seen);
			// Full-screen offers log lower-case offerShow and offerClose while the other two log
			// capitalised names, so the filter lower-cases each name to keep both.
			Assert.Equal(new[] { "offerShow", "offerClose", "OfferShow", "OfferClose", "offerShow", "offerClose", "OfferShow", "OfferClose" },
				AnalytiAll.EventManager.LastEvents.Select(e => e.name).Where(n => n.ToLower().StartsWith("offer")));
		}

		[Fact]
		public void InterstitialWaitsForItsPeriodBannerFollowsSettingsRewardedVideoPays()
		{
			Boot();
			// With boots marked bought and both offer kinds switched off, the settings click below
			// is left to the interstitial.
			GameStats.BoughtBoots = true;
			GccParser.Instance.OfferSettings.staticOfferSettings.activity = false;
			GccParser.Instance.OfferSettings.carouselOfferSettings.activity = false;
			GccParser.Instance.AdsSettings.period = 1f;
			int shown = 0;
			Action count = () => shown++;
			AMEvents.Ad.Interstitial.Impression += count;
			InterstitialManager.Instance.CloseOffer();
			// Sleeping past the 1 s period makes the interstitial due, and reopening settings
			// right after must not show a second one.
			Thread.Sleep(1100);
			Click("MenuPanel.OpenSettingsScreen");
			Until(() => shown == 1);
			Click("OptionsPanel.CloseSettingsScreen");
			Click("MenuPanel.OpenSettingsScreen");
			EngineHook.Run(0.5f);
			AMEvents.Ad.Interstitial.Impression -= count;
			Assert.Equal(1, shown);

			InterstitialManager.Instance.AddTimeForBottomBanner(0.01f);
			Thread.Sleep(20);
			EngineHook.Run(3.5f);
			// After the bottom-banner timer runs out, the banner shows, then the welcome offer
			// hides it, and switching the small-banner setting off keeps it hidden.
			Assert.True(AMEvents.Ad.Banner.IsVisible);
			InterstitialManager.Instance.OpenStartOffer();
			EngineHook.Run(0.1f);
			Assert.False(AMEvents.Ad.Banner.IsVisible);
			Click("WelcomeOfferPanel.Close");
			GccParser.Instance.SmallBannerSettings.activity = false;
			EngineHook.Run(0.1f);
			Assert.False(AMEvents.Ad.Banner.IsVisible);

			bool paid = false;
			// The third argument is the callback that marks the reward paid, and Until waits for
			// it.
			InterstitialManager.Instance.ShowReward("test", null, () => paid = true, null);
			Until(() => paid);
		}

		[Fact]
		public void APaidGameShowsNoOfferOrAdEvenTheFirstTimeOneIsDue()
		{
			Boot();
			// The loaded game info is marked paid, and the full-screen offer is closed before the
			// snapshot of open panels.
			GameInfoParser.instance.gameInfo.paid = true;
			PanelManager.Instance.ClosePanel(typeof(FullScreenOfferPanel));
			InterstitialManager.Instance.AddTimeForAllBanner(0.01f);
			Thread.Sleep(20);
			string[] open = PanelManager.Instance.OpenPanels.Select(p => p.GetType().Name).ToArray();
			InterstitialManager.Instance.ShowInterstitial();
			EngineHook.Run(0.5f);
			// Even with the all-banner timer passed and an interstitial asked for, the set of open
			// panels must not change.
			Assert.Equal(open, PanelManager.Instance.OpenPanels.Select(p => p.GetType().Name));
		}

		[Fact]
		public void TappedBuyButtonsOfTheShopAndTheOfferAreRefusedOrMeetNoInternet()
		{
			Boot();
			Click("MenuPanel.OpenShopScreen");
			Tap("SmallPackBuy");
			Assert.True(Open(typeof(WaitingPanel)));
			Until(Settled);
			Assert.Equal("buyFail", AudioManager.Instance.LastPlayed.name);
			// The save is fresh, so a refused tap leaves respect at 0.
			Assert.Equal(0, GameStats.GetRespect());

			Click("ShopPanel.CloseShopScreen");
			Click("MenuPanel.OpenFullScreenOffer");
			Tap("ProBootsButtonBuy");
			Until(Settled);
			Assert.False(Open(typeof(FullScreenOfferPanel))); // the store's refusal closes the offer
			Assert.Equal(0, GameStats.GetBoughtPurchase(GameStats.expensiveBootsOfferID));

			GameStats.AddBoughtPurchase(GameStats.expensiveBootsOfferID);
			Click("MenuPanel.OpenFullScreenOffer");
			// Once the expensive boots are owned, the offer has no buy button left to tap.
			Assert.Contains("no button ProBootsButtonBuy", Command("tap ProBootsButtonBuy"));

			// Booting offline makes the offer's buy tap end on the no-internet panel without ever
			// showing the waiting panel.
			Boot(internet: false);
			Click("MenuPanel.OpenFullScreenOffer");
			Tap("ProBootsButtonBuy");
			Until(() => Open(typeof(NoInternetPanel)));
			Assert.False(Open(typeof(WaitingPanel)));
		}

		[Fact]
		public void WithTheServerDownNothingIsBoughtOrRewarded()
		{
			Boot(internet: false);
			Click("MenuPanel.BuyClick");
			Until(() => Open(typeof(NoInternetPanel)));
			Click("NoInternetPanel.Close");
			Click("MenuPanel.OpenRouletteScreen");
			Until(() => Open(typeof(NoInternetPanel)));
			// The roulette route also stops at the no-internet panel, so no bonus panel opens.
			Assert.False(Open(typeof(BonusPanel)));
			Assert.False(Open(typeof(WaitingPanel)));
			Assert.Equal(0, GameStats.GetBoughtPurchase(GameStats.VipID));
		}

		[Fact]
		public void EntriesShowPriceOwnedOrNotAvailableAndRefreshOnTheReviewEvent()
		{
			Boot();
			Click("MenuPanel.OpenShopScreen");
			NonConsumableSubPanel boots = Entry<FullScreenOfferNonConsumableSubPanel>(GameStats.bootsOfferID);
			Assert.True(boots.purchaseButton.activeSelf && !boots.successSign.activeSelf && !boots.notAvailableSign.activeSelf);
			// Owning the expensive boots, once ReviewInformation runs, also marks the plain boots
			// entry owned.
			GameStats.AddBoughtPurchase(GameStats.expensiveBootsOfferID);
			InAppHandler.ReviewInformation();
			Assert.True(boots.successSign.activeSelf);
			Assert.False(boots.notAvailableSign.activeSelf);

			Click("MenuPanel.OpenFullScreenOffer");
			PurchaseButton button = PanelManager.Instance.GetPanel(typeof(FullScreenOfferPanel)).GetComponentInChildren<PurchaseButton>(true);
			Assert.True(button.successSign.activeSelf);
			StoreManager.Instance.isInitialized = false;
			PlayerPrefsHelper.SetInt("BoughtPurchase" + GameStats.expensiveBootsOfferID, 0);
			InAppHandler.ReviewInformation();
			// With the store uninitialised and the purchase count reset, both the offer's button
			// and the shop entry show not-available instead of a buy button.
			Assert.True(button.notAvailableSign.activeSelf && !button.purchaseButton.activeSelf);
			Assert.True(boots.notAvailableSign.activeSelf && !boots.purchaseButton.activeSelf);
		}
	}
}
