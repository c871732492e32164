using UnityEngine;

//map poll
public class MapPool : BarPool
{ 
}
