/// <summary>
/// The enum value order is what the comments list; inserting a member shifts every later value.
/// </summary>
public class CharacterState
{
	/// <summary>
	/// Available character states.
	/// </summary>
	public enum States
	{
        /// <summary>
        /// 0
        /// </summary>
        Idle,
        /// <summary>
        /// 1
        /// </summary>
        Walk,
        /// <summary>
        /// 2
        /// </summary>
    	Run,
        /// <summary>
        /// 3
        /// </summary>
        Jump,
        /// <summary>
        /// 4
        /// </summary>
        Roll,
        /// <summary>
        /// 5
        /// </summary>
        Climb,
        /// <summary>
        /// 6
        /// </summary>
        Blocked,
        /// <summary>
        /// 7
        /// </summary>
        OnLadder,
        /// <summary>
        /// 8
        /// </summary>
        Crouch,
        /// <summary>
        /// 9
        /// </summary>
        Slide,
        /// <summary>
        /// 10
        /// </summary>
        Vault,
        /// <summary>
        /// 11
        /// </summary>
        HalfClimb,
    }
}
