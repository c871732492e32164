// The host's builders for the level scenes ("Game0".."Game3", "FREERUN_GAME_UI") and the prefabs that
// GameInfo.json names: what those scenes and prefabs hold, built from plain boxes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Levels
	{
		public static void RegisterPrefabs()
		{
		}

		/// <summary>A level scene: the UI root, a track of boxes with checkpoints, and the level's ModelManager.</summary>
		public static void BuildGame(bool tutorial)
		{
			Scenes.BuildUI();
			GameObject ground = new GameObject("Ground");
			BoxCollider box = ground.AddComponent<BoxCollider>();
			box.size = new Vector3(20f, 1f, 400f);
			ground.transform.position = new Vector3(0f, -0.5f, 190f);

			GameObject level = new GameObject("ModelManager");
			ModelManager model = level.AddComponent<ModelManager>();
			model.playerStartPoint = new GameObject("PlayerStart").transform;
			model.playerStartPoint.SetParent(level.transform, false);
			model.enemyStartPoint = new GameObject("EnemyStart").transform;
			model.enemyStartPoint.SetParent(level.transform, false);
			model.enemyStartPoint.localPosition = new Vector3(2f, 0f, 0f);
			for (int i = 0; i < 6; i++)
			{
				GameObject point = new GameObject("CheckPoint" + i);
				point.transform.position = new Vector3(0f, 1f, 30f * (i + 1));
				BoxCollider trigger = point.AddComponent<BoxCollider>();
				trigger.isTrigger = true;
				trigger.size = new Vector3(20f, 4f, 2f);
				model.checkPoints.Add(point.AddComponent<CheckPoint>());
			}
		}
	}
}
