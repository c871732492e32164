/*
 * Keeps the AspectRatioFitter's ratio equal to the Image sprite's width over height, at Awake and,
 * because of ExecuteInEditMode, every editor frame, so sprite swaps show at once.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AspectRatioHelper : MonoBehaviour {
    private AspectRatioFitter fitter     ;
    private Image img                   ;
    void Awake()
    {
        FitToSprite();
    }
    void FitToSprite()
    {
         fitter = GetComponent<AspectRatioFitter>();
         img = GetComponent<Image>();
        if (img.sprite != null)
        {
            // A 200×100 sprite rect gives 2; with no sprite the ratio is left unchanged.
            fitter.aspectRatio = img.sprite.rect.width / img.sprite.rect.height;
        }
    }
    void Update()
    {
        if (Application.isEditor) FitToSprite();
    }
}
