using UnityEngine;

//the script for putting on (material) the clothes of char and enemy
public class PutOnClothes : MonoBehaviour
{
    //information of level
    private LevelsInfo currentModeSettings;

    //settings of enemy
    private EnemySettings currentEnemySettings;

    //mesh which need the change of material
    public SkinnedMeshRenderer meshRenderer;

    //put on the material for the first time
    private void Awake()
    {
        ActiveSkin();
    }

    //put on the material of player or enemy
    public void ActiveSkin()
    {
        // The tag decides the source: the player uses the chosen skin of the chosen character, and
        // anything else uses the enemy settings of the current level.
        if (gameObject.tag == "Player")
        {
            meshRenderer.material = GameInfoParser.instance.GetSkinMaterial((Characters) GameStats.GetCharacter(),
                (Skins) GameStats.GetSkin(GameStats.GetCharacter()));
        }
        else
        {
            // The level comes from the free-run mode, the location and the stage and level stored
            // for that location.
            currentModeSettings = GameInfoParser.instance.LevelInfo(GameStats.GetFreeRunMode(), GameStats.GetLocation(),
                GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
            currentEnemySettings = new EnemySettings();
            currentEnemySettings = currentModeSettings.enemySettings;
            meshRenderer.material =
                GameInfoParser.instance.GetSkinMaterial(currentEnemySettings.character, currentEnemySettings.skin);
        }
    }
}
