using UnityEngine;

//effects pool - comboEffect, BulletTimeEffect
public class EffectPool : BarPool
{ 


}
