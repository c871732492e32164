/*
 * Lists panel types; InterstitialManager hides the bottom banner while any of them is active.
 */
using UnityEngine;

public class InterstitialInformation : ScriptableObject
{
	#pragma warning disable 0169
	[TypeReferences.ClassExtends(typeof(UIManager.Panel))]
	public TypeReferences.ClassTypeReference[] panelsWithoutBanners;
}
