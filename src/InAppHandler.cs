/*
 * Serves as the base for purchase handlers. While enabled, it listens to StoreManager's complete
 * and fail events, filters them by purchaseID and calls the overridable Success or Fail. Both of
 * these end by raising ReviewInformationInAppEvent, so listeners such as purchase buttons refresh.
 */
using UnityEngine;

public class InAppHandler : MonoBehaviour
{
    /// <summary>
    /// Set by each subclass, in Start or, for the offer handler, in Subscribe. Events for any other
    /// ID are ignored.
    /// </summary>
    protected string purchaseID;

    #region Review Coins

    public delegate void ReviewInformationInAppDelegate();
    public static event ReviewInformationInAppDelegate ReviewInformationInAppEvent;
    public static void ReviewInformation()
    {
        if (ReviewInformationInAppEvent != null)
        {
            ReviewInformationInAppEvent();
        }
    }

    #endregion

    protected void OnEnable()
    {
        Subscribe();
    }

    protected void OnDisable()
    {
        Unsubscribe();
    }

    protected virtual void Subscribe()
    {
        StoreManager.Instance.CompletePurchaseEvent += m_Success;
        StoreManager.Instance.FailPurchaseEvent += m_Fail;
    }

    protected virtual void Unsubscribe()
    {
        StoreManager.Instance.CompletePurchaseEvent -= m_Success;
        StoreManager.Instance.FailPurchaseEvent -= m_Fail;
    }

    /// <summary>
    /// Exceptions thrown by Success are logged with the purchase ID rather than passed back up to
    /// the store's event call.
    /// </summary>
    void m_Success(string id)
    {
        try
        {
            if (id == purchaseID)
                Success();
        }
        catch (System.Exception x)
        {
            Debug.LogError("error");
            Debug.LogError(purchaseID);
            Debug.LogException(x);
        }
    }

    void m_Fail(string id, string error)
    {
        if (id == purchaseID)
            Fail();
    }

    /// <summary>
    /// Overrides apply their rewards first, then call this to record the purchase ID and notify
    /// listeners.
    /// </summary>
    protected virtual void Success()
    {
        GameStats.AddBoughtPurchase(purchaseID);
        ReviewInformation();
    }

    protected virtual void Fail()
    {
        ReviewInformation();
    }
}
