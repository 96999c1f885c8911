/*
 * Jitters the camera's local position around a saved resting point for a limited time, then puts
 * it back. Either ShakeCamera overload saves the resting position only when no shake is running,
 * turns on the Animator's root motion and raises shakeCamera. Update then offsets the position
 * each frame by a random point in a sphere of radius shakeAmount and counts shakeDuration down.
 * When the countdown runs out, Update restores the values captured in Awake, the position and root
 * motion, and clears the flag.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    Transform camTransform;

    public float shakeDuration = 0.4f;
    public float shakeAmount = 0.15f;
    public float decreaseFactor = 1f;
    /// <summary>
    /// Defaults captured in Awake so that values passed to the two-argument overload last for one
    /// shake only.
    /// </summary>
    float originShakeAmount;
    float originShakeDuration;
    [HideInInspector]
    public bool shakeCamera;
    Vector3 originalPos;
    Animator anim;

    void Awake()
    {
        camTransform = transform;
        originShakeDuration = shakeDuration;
        originShakeAmount = shakeAmount;
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (shakeCamera)
        {
            if (shakeDuration > 0)
            {
                camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                // With decreaseFactor 2, the default 0.4 would run out after about 0.2 seconds of
                // frame time.
                shakeDuration -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                shakeDuration = originShakeDuration;
                shakeAmount = originShakeAmount;
                camTransform.localPosition = originalPos;
                anim.applyRootMotion = false;
                shakeCamera = false;
            }
        }
    }

    public void ShakeCamera()
    {
        anim.applyRootMotion = true;
        if (!shakeCamera)
        {
            originalPos = camTransform.localPosition;
        }
        shakeCamera = true;
    }

    /// <summary>
    /// A new call during a shake keeps originalPos from the start of that shake.
    /// </summary>
    public void ShakeCamera(float shakeDuration, float shakeAmount)
    {
        this.shakeDuration = shakeDuration;
        this.shakeAmount = shakeAmount;
        anim.applyRootMotion = true;
        if (!shakeCamera)
        {
            originalPos = camTransform.localPosition;
        }
        shakeCamera = true;
    }
}
