// The inspector values that the level UI gives its panels: the map markers that GamePanel and BigMapGenerator
// take from their pools, and the extra-time offer's sub-panel.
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
			object miniMap = Inspector.Get<object>(game, "miniMapPanelInfo");
			foreach (string field in new[] { "targetPointPrefab", "enemyPointPrefab" })
				miniMap.GetType().GetField(field).SetValue(miniMap, Marker(field, root));
			AddTime(root.GetComponentInChildren<AddTimePanel>(true));
			BigMapGenerator bigMap = root.GetComponentInChildren<BigMapGenerator>(true);
			if (bigMap != null)
				bigMap.mapPanelInfo.targetPointPrefab = Marker("bigMapTargetPoint", root);
		}

		/// <summary>The extra-time offer holds the game's AddTimeSubPanel, with its reward and close buttons.</summary>
		static void AddTime(AddTimePanel panel)
		{
			Blanks.Create<AddTimeSubPanel>("AddTimeSubPanel", panel.transform);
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
