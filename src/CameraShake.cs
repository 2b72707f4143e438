/*
 * Jitters a transform's local position around its resting spot for a set time. The component keeps
 * itself disabled, so Update runs only inside the window that play opens. After delay, play
 * enables the component, and OnEnable records the resting position. After duration, play disables
 * it, and OnDisable puts that position back.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;
    public float shakeAmount = 1f;
    public float delay;

    public float duration = 1f;
    public float interval = 0.033333335f;

    [Range(0, 1)][SerializeField] public float xUnit = 0.5f;

    [Range(0, 1)][SerializeField] public float yUnit = 0.5f;

    [SerializeField] private bool isPreview;

    private Vector3 originalPos;
    private float lasttime;

    void Awake()
    {
        // One frame of the target frame rate: at 60 the shake picks a new offset every 1/60 s of
        // real time.
        interval = 1f / Application.targetFrameRate;
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Start()
    {
        // Stays off until play enables it; a preview instance starts a shake at once.
        enabled = false;
        if (isPreview)
        {
            startShaking();
        }
    }

    void OnDisable()
    {
        camTransform.localPosition = originalPos;
    }

    void Update()
    {
        if (duration > 0)
        {
            if (lasttime == 0 || Time.realtimeSinceStartup - lasttime >= interval)
            {
                lasttime = Time.realtimeSinceStartup;
                // With xUnit 0.5 and shakeAmount 2, x lands within ±1 of the resting x; z never
                // moves.
                camTransform.localPosition = originalPos + new Vector3(UnityEngine.Random.Range(-1f * xUnit, xUnit), UnityEngine.Random.Range(-1f * yUnit, yUnit), 0f) * shakeAmount;
            }
        }
    }

    public void SetCamera(Camera c)
    {
        camTransform = c.transform;
        originalPos = camTransform.localPosition;
    }

    public void startShaking(float _delay, float _duration, float _shakeAmount, float x, float y)
    {
        this.delay = _delay;
        this.duration = _duration;
        this.shakeAmount = _shakeAmount;
        this.xUnit = x;
        this.yUnit = y;
        StartCoroutine("play");
    }

    public void startShaking(float _duration)
    {
        this.duration = _duration;
        StartCoroutine("play");
    }

    public void startShaking()
    {
        StartCoroutine("play");
    }

    System.Collections.IEnumerator play()
    {
        yield return new WaitForSeconds(delay);
        enabled = true;
        yield return new WaitForSeconds(duration);
        enabled = false;
    }
}
