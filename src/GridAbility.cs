// Climbing a grid (a climbable fence) works like a ladder, found by the grid detector instead of the ladder
// detector.
public class GridAbility : LadderAbility
{
    protected override LadderDetector Detector
    {
        get { return playerObjectObserver.gridDetector; }
    }
}
