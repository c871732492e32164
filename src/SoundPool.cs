using UnityEngine;

//pool of sound origin
public class SoundPool : BarPool
{

}
