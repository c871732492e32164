using UnityEngine;

//minimap poll
public class MiniMapPool : BarPool
{

}
