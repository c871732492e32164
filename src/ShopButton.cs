/*
 * Hides a red alert object on Awake and shows it five seconds after Start.
 */
using System.Collections;
using UIManager;
using UnityEngine;

public class ShopButton : MonoBehaviour
{
    [SerializeField] private GameObject redAlert;
    
    

    private void Awake()
    {
        redAlert.SetActive(false);
    }

    void Start()
    {
        StartCoroutine(EnableRedAlert());
    }
    
    IEnumerator EnableRedAlert()
    {
        // Scaled time, so a zero timeScale holds it back.
        yield return new WaitForSeconds(5f);
        
        redAlert.SetActive(true);
    }
}
