// The rival's input, read by PlayerController. GetSpeed gives a forward input drawn from the level's
// EnemyBehaviour speed range (drawn again every few seconds); GetJump is true when its detectors see a gap
// or a ray sees an obstacle ahead; GetCrouch when its crouch detector sees something at head height.
// PlayerController gives the rival no turning input, so the AI turns it toward the nearest active
// checkpoint itself.
using UnityEngine;

public class AIController : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Degrees per second the rival turns toward its target")]
    public float turnSpeed = 180f;
    [Tooltip("Seconds between two speed draws")]
    public float changeSpeedTime = 3f;
    [Tooltip("Metres ahead within which an obstacle makes the rival jump")]
    public float jumpReach = 1.5f;

    private EnemyBehaviour enemyBehaviour;
    private float currentSpeed;
    private float timer;

    private void Start()
    {
        LevelsInfo info = GameInfoParser.instance.LevelInfo(GameStats.GetFreeRunMode(), GameStats.GetLocation(),
            GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
        enemyBehaviour = info.enemySettings.enemyBehaviour;
        NewSpeed();
    }

    private void NewSpeed()
    {
        // The range's ends come in no set order.
        float min = Mathf.Min(enemyBehaviour.speed.x, enemyBehaviour.speed.y);
        float max = Mathf.Max(enemyBehaviour.speed.x, enemyBehaviour.speed.y);
        currentSpeed = Random.Range(min, max);
        timer = changeSpeedTime;
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            NewSpeed();
        }

        if (ModelManager.instance == null || playerObjectObserver.character.CharState == CharacterState.States.OnLadder ||
            playerObjectObserver.character.CharState == CharacterState.States.Climb)
        {
            return;
        }
        Transform body = playerObjectObserver.character.transform;
        Vector3 target = ModelManager.instance.NearestActiveCheckPoints(body.position) - body.position;
        target.y = 0;
        if (target.magnitude < 0.01f)
        {
            return;
        }
        float wanted = Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg;
        float yaw = Mathf.MoveTowardsAngle(body.eulerAngles.y, wanted, turnSpeed * Time.deltaTime);
        body.rotation = Quaternion.Euler(0, yaw, 0);
    }

    public float GetSpeed()
    {
        return currentSpeed;
    }

    public bool GetJump()
    {
        // No ground ahead: a gap to jump over.
        if (playerObjectObserver.abyssDetector != null && !playerObjectObserver.abyssDetector.IsCheck)
        {
            return true;
        }
        // Anything in front, low boxes too, within jumpReach (its ObjectDetector scans only for the player,
        // and the wall detector gives up on faces lower than about half its rays).
        Transform body = playerObjectObserver.character.transform;
        return Physics.Raycast(body.position + Vector3.up * 0.3f, body.forward, jumpReach, playerObjectObserver.wallDetector.targetLayers);
    }

    public bool GetCrouch()
    {
        return playerObjectObserver.crouchDetector != null && playerObjectObserver.crouchDetector.IsCheck;
    }
}
