/*
 * Keeps itself across scene loads and starts the consent flow once the AMEvents plugin is
 * initialized, either at once or through the init callback, then shows the policy content one
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AMEvents;

public class GDPR : MonoBehaviour
{
    #region Start

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        if (AMEvents.AMEvents.isInit)
        {
            StartGdpr();
        }
        else
        {
            AMEvents.AMEvents.isInitPlugin(StartGdpr);
        }
    }

    void StartGdpr()
    {
        Debug.Log("start gdpr");
        AMEvents.Policy.StartGDPR();
        StartCoroutine(DelayedShowPolicy());
    }

    IEnumerator DelayedShowPolicy()
    {
        yield return new WaitForSeconds(1f);
        AMEvents.Policy.ShowPolicyContent();
    }

    #endregion
}
