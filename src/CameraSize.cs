/*
 * Sets the main camera's orthographic size and the Canvas Scaler's width/height match from the
 * screen aspect ratio, once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSize : MonoBehaviour {
    float aspectRatio;

    private void Awake()
    {
        SetCameraSize();
        SetCanvasScaler();
    }

    void SetCameraSize()
    {
        aspectRatio = Screen.width * 1f / Screen.height;

        if (aspectRatio >= 0.5f)
        {
            // For example, 1080x1920 gives 0.5625, so the size is 46 - 0.0625 * 24 = 44.5, and
            // 0.45 in the else branch gives 46 + 0.05 * 48 = 48.4.
            Camera.main.orthographicSize = 46f - (aspectRatio - 0.5f) * 24f;
        }
        else
        {
            Camera.main.orthographicSize = 46f + (0.5f - aspectRatio) * 4f * 12f;
        }

    }

    void SetCanvasScaler()
    {
        // At exactly 0.5625 neither branch runs, so the scaler keeps its existing match value.
        if (aspectRatio > 0.5625f)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f + (aspectRatio - 0.5f) * 2f;
        }
        else if (aspectRatio < 0.5625f)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f - (0.5f - aspectRatio) * 2f;
        }
    }
}
