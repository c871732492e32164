/*
 * Exposes the most recently enabled instance statically and fires its animator's Active trigger on
 * request.
 */
using UnityEngine;

public class ObjectEffect : MonoBehaviour
{
    public static ObjectEffect instance;

    public Animator anim;

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
    }

    public void Active()
    {
        anim.SetTrigger("Active");
    }
}
