// The inspector values that the level UI gives its panels: the map markers that GamePanel and BigMapGenerator
// take from their pools, and the extra-time offer's buttons.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UIManager;

namespace Host
{
	public static class UiGame
	{
		public static void Setup(Transform root)
		{
			GamePanel game = root.GetComponentInChildren<GamePanel>(true);
			object miniMap = typeof(GamePanel).GetField("miniMapPanelInfo", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(game);
			foreach (string field in new[] { "targetPointPrefab", "enemyPointPrefab" })
				miniMap.GetType().GetField(field).SetValue(miniMap, Marker(field, root));
			AddTime(root.GetComponentInChildren<AddTimePanel>(true));
			BigMapGenerator bigMap = root.GetComponentInChildren<BigMapGenerator>(true);
			if (bigMap != null)
				bigMap.mapPanelInfo.targetPointPrefab = Marker("bigMapTargetPoint", root);
		}

		/// <summary>The extra-time offer's buttons: take (a rewarded ad; once it is watched the level's extra time
		/// is added and the offer closes) and close (declines).</summary>
		static void AddTime(AddTimePanel panel)
		{
			Inspector.Button(panel.transform, "addTimeButton", () => InterstitialManager.Instance.ShowReward("AddTimePanel", null, () =>
			{
				ModelManager.CallAddTimePanelEvent();
				PanelManager.Instance.ClosePanel(typeof(AddTimePanel));
			}));
			Inspector.Button(panel.transform, "closeButton", panel.Close);
		}

		/// <summary>A map marker prefab: an image that its pool hands out (Employment).</summary>
		static GameObject Marker(string name, Transform root)
		{
			GameObject marker = EngineHook.CreateUI(name, root);
			marker.AddComponent<Image>();
			marker.AddComponent<Employment>();
			marker.SetActive(false);
			return marker;
		}
	}
}
