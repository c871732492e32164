/*
 * Two serializable holders of UI references, filled in the Unity inspector. One groups the widgets
 * of a location button and the other the widgets of a location's detail panel, so a component can
 * expose either group through a single field.
 */
using TypeReferences;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Serializable so Unity saves these plain public fields and shows them as one nested group inside
/// whichever component declares a field of this type.
/// </summary>
[System.Serializable]
public class LocationButtonInfo
{
    [SerializeField] public Image progress;
    [SerializeField] public Text textProgress;
    [SerializeField] public Image locationSign;
    [SerializeField] public Animator stateAnim;
    [SerializeField] public GameObject alert;
    [SerializeField] public Button button;
}
[System.Serializable]
public class LocationPanelInfo
{
    [SerializeField] public Image icon;
    [SerializeField] public Text startButtonName;
    [SerializeField] public Text stagesDiscription;
    [SerializeField] public GameObject alert;
    [SerializeField] public Text alertPhrase;
    [SerializeField] public GameObject freeRunButton;
    [SerializeField] public GameObject startButton;
    [SerializeField] public GameObject vipButton;
    [SerializeField] public GameObject ButtonsContainer;
    [SerializeField] public GameObject vipObject;
    [SerializeField] public Text price;
    [SerializeField] public GameObject priceObj;
    [SerializeField] public Text purchaseButtonText;
    [SerializeField] public StageInfoPool stageInfoPool;
}
