// The inspector values that the UI scene gives its panels (lists, counts, settings the code reads).
// Issue 8: the shop (its two tabs and their purchase entries), the offers, and the purchase buttons.
using System.Collections.Generic;
using System.Reflection;
using UIManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using static Host.Inspector;

namespace Host
{
	public static class UiShop
	{
		public static void Setup(Transform root)
		{
			Shop(Panel<ShopPanel>(root));
			Offer(Panel<StaticOfferPanel>(root));
			Offer(Panel<WelcomeOfferPanel>(root));
			Carousel(Panel<CarouselOfferPanel>(root));
			FullScreenOfferPanel boots = Panel<FullScreenOfferPanel>(root);
			Set(boots, "musicID", new List<MusicID> { MusicID.None });
			Button(boots.transform, "ProBootsButton", GameStats.expensiveBootsOfferID, GameStats.expensiveBootsOfferID, GameStats.bootsOfferID);
		}

		/// <summary>Tab 0 holds the one-time offers, tab 1 the respect packs (ShopPanel logs them so).</summary>
		static void Shop(ShopPanel shop)
		{
			CanvasGroup offers = EngineHook.CreateUI("OffersTab", shop.transform).AddComponent<CanvasGroup>();
			CanvasGroup respect = EngineHook.CreateUI("RespectTab", shop.transform).AddComponent<CanvasGroup>();
			var tabs = new List<ShopsSubPanels>();
			foreach (CanvasGroup area in new[] { offers, respect })
				tabs.Add(new ShopsSubPanels { area = area, button = EngineHook.CreateUI(area.name + "Button", shop.transform).AddComponent<Animator>() });
			Set(shop, "shopsSubPanels", tabs);

			Entry<OfferNonConsumableSubPanel>(offers, "Vip", GameStats.VipID, GameStats.VipID);
			Entry<NoAdsNonConsumableSubPanel>(offers, "NoAds", GameStats.noAdsID, GameStats.noAdsID, GameStats.VipID);
			Entry<FullScreenOfferNonConsumableSubPanel>(offers, "Boots", GameStats.bootsOfferID, GameStats.bootsOfferID, GameStats.expensiveBootsOfferID);
			Entry<NonConsumableSubPanel>(offers, "ProBoots", GameStats.expensiveBootsOfferID, GameStats.expensiveBootsOfferID, GameStats.bootsOfferID);
			Entry<ConsumableSubPanel>(respect, "SmallPack", GameStats.small_gold_packID);
			Entry<MediumPackConsumableSubPanel>(respect, "MediumPack", GameStats.medium_gold_packID);
			Entry<LargePackConsumableSubPanel>(respect, "LargePack", GameStats.large_gold_packID);
		}

		/// <summary>A shop entry: its purchase id, the ids that make it owned, and named parts for `look`.</summary>
		static void Entry<T>(CanvasGroup tab, string name, string id, params string[] owned) where T : ConsumableSubPanel
		{
			T entry = Blanks.Create<T>(name, tab.transform);
			entry.purchaseID = id;
			entry.callPlace = "ShopPanel";
			Parts(name, entry.TryBuy, entry.purchaseButton, entry.purchasePrice, entry.notAvailableSign);
			foreach (Text text in entry.GetComponentsInChildren<Text>(true))
				if (text.gameObject.name == "bonusText" || text.gameObject.name == "purchaseButtonText" || text.gameObject.name.StartsWith("more"))
					text.gameObject.name = name + "." + text.gameObject.name;
			NonConsumableSubPanel once = entry as NonConsumableSubPanel;
			if (once != null)
			{
				once.purchaseIDForSuccess = new List<string>(owned);
				Label(once.successSign, name + "Owned", "owned");
			}
		}

		/// <summary>A PurchaseButton: its buy button calls TryBuy; OnShow/OnHide follow its panel (ShowWithPanel).</summary>
		static void Button(Transform parent, string name, string id, params string[] owned)
		{
			PurchaseButton button = Blanks.Create<PurchaseButton>(name, parent);
			button.purchaseType = PurchaseType.money;
			button.purchaseID = id;
			button.callPlace = "ShopPanel";
			button.purchaseIDForSuccess = new List<string>(owned);
			Parts(name, button.TryBuy, button.purchaseButton, button.purchasePrice, button.notAvailableSign);
			Label(button.successSign, name + "Owned", "owned");
			// Nothing shows until the panel shows and ShowWithPanel calls OnShow.
			button.purchaseButton.SetActive(false);
			button.successSign.SetActive(false);
			button.notAvailableSign.SetActive(false);
			button.gameObject.AddComponent<ShowWithPanel>();
		}

		static void Parts(string name, UnityAction buyAction, GameObject buy, Text price, GameObject notAvailable)
		{
			buy.name = name + "Buy";
			buy.AddComponent<Button>().onClick.AddListener(buyAction);
			price.gameObject.name = name + "Price";
			Label(notAvailable, name + "NotAvailable", "not available");
		}

		static void Label(GameObject sign, string name, string text)
		{
			sign.name = name;
			(sign.GetComponent<Text>() ?? sign.AddComponent<Text>()).text = text;
		}

		/// <summary>The offers' close cross is a button; its countdown shows as text.</summary>
		static void Offer(Component panel)
		{
			GameObject cross = Get<GameObject>(panel, "offerCrossObj");
			cross.name = "closeCross";
			cross.AddComponent<Button>();
			Get<GameObject>(panel, "offerTimerCrossObj").name = "crossTimer";
			Get<Text>(panel, "offerTimerCrossText").gameObject.name = "crossCountdown";
			Get<Text>(panel, "price").gameObject.name = "price";
		}

		/// <summary>Four pages; the last one (the no-ads page) is left out of the rotation when ads are off.</summary>
		static void Carousel(CarouselOfferPanel panel)
		{
			Offer(panel);
			GameObject[] pages = new GameObject[4];
			string[] names = { "depo", "modes", "characters", "noads" };
			for (int i = 0; i < pages.Length; i++)
				pages[i] = EngineHook.CreateUI("page." + names[i], panel.transform);
			Set(panel, "Pages", pages);
		}
	}

	/// <summary>The scene's wiring of a PurchaseButton to the panel it sits on: OnShow when the panel shows,
	/// OnHide when it hides.</summary>
	public class ShowWithPanel : SubPanel
	{
		public override void ShowPanel()
		{
			GetComponent<PurchaseButton>().OnShow();
		}

		public override void HidePanel()
		{
			GetComponent<PurchaseButton>().OnHide();
		}
	}
}
