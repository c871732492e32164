// Climbing a round grid works like a ladder, found by the round grid detector.
public class RoundGridAbility : LadderAbility
{
    protected override LadderDetector Detector
    {
        get { return playerObjectObserver.roundGridDetector; }
    }
}
