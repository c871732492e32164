// The inspector values that the UI scene gives its panels (lists, counts, settings the code reads).
using UnityEngine;

namespace Host
{
	public static class UiShop
	{
		public static void Setup(Transform root)
		{
		}
	}
}
