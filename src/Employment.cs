using UnityEngine;

//script determines whether the object free is
public class Employment : MonoBehaviour
{
	/// <summary>
	/// Set by activation: enabled means busy, disabled means free for reuse.
	/// </summary>
	public bool free;
	public virtual void Employ()
	{
		free = false;
	}
	public virtual void NotEmploy()
	{
		free = true;
	}

	/// <summary>
	/// The pool relies on these hooks, so toggling the object is enough to take or release it.
	/// </summary>
	protected void OnEnable()
	{
		Employ();
	}
	protected void OnDisable()
	{
		NotEmploy();
	}
}
