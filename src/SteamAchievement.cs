/*
 * Empty component that CustomeSteamAchievement fetches from its own GameObject in Start.
 */
using UnityEngine;

public class SteamAchievement : MonoBehaviour {
    
}
