/*
 * Shows a short alert with an optional description, and can shake it and swap in a randomly
 * mirrored background. It then fades the alert out and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using CALMENO;

public class AlertBox : MonoBehaviour
{
    public Text txtAlertMsg;
    public Text txtAlertDesc;
    public CanvasGroup cg;

    Color color;
    Vector3 originPosition;
    Quaternion originRotation;
    public Image backImage;
    public Sprite defaultSprite;
    public Sprite skillSprite;
    public float shake_decay = 0.01f;
    public float coef_shake_intensity = 1f;
    public bool isShaked;

    private float shake_intensity;

    void Awake()
    {
        originPosition = cg.transform.localPosition;
    }

    void Update()
    {
        if (shake_intensity > 0)
        {
            // The offset size comes from coef_shake_intensity, while shake_intensity only counts
            // down. With the defaults of 1 and 0.01, the shake lasts 100 frames.
            cg.transform.localPosition = originPosition + Random.insideUnitSphere * coef_shake_intensity;
            shake_intensity -= shake_decay;
        }
        else
        {
            cg.transform.localPosition = originPosition;
        }
    }

    public void InitAlert(string Msg, string Desc, bool Shaking = false)
    {
        gameObject.SetActive(true);
        txtAlertMsg.text = Msg;
        // The shake runs only when both isShaked and the Shaking argument are true.
        if (isShaked && Shaking) Shake();

        if (txtAlertDesc != null)
        {
            txtAlertDesc.text = Desc;
        }
        if (Shaking == true)
        {
            float startX = 1f, startY = 1f;
            if (Random.Range(0, 2) == 0) startX *= -1;
            if (Random.Range(0, 2) == 0) startY *= -1;
            backImage.sprite = skillSprite;
            backImage.rectTransform.localScale = new Vector2(startX, startY);
        }
        else
        {
            backImage.sprite = defaultSprite;
            backImage.rectTransform.localScale = Vector3.one;
        }

        // A new alert restarts the fade, so the 1.5-second hold begins again.
        if (cr != null) StopCoroutine(cr);
        cr = StartCoroutine(FadeOut());
    }

    private Coroutine cr;
    private IEnumerator FadeOut()
    {
        Color color = Color.white;
        float fAlhpa = 0f;

        cg.alpha = 1f;

        yield return new WaitForSeconds(1.5f);

        // After the hold, alpha drops by 4 per unscaled second and reaches zero in 0.25 seconds,
        // after which the object is hidden.
        while (true)
        {
            fAlhpa += Time.unscaledDeltaTime * 4;
            cg.alpha = 1f - fAlhpa;

            if (cg.alpha <= 0f) break;
            yield return null;
        }

        gameObject.SetActive(false);
    }

    public void Shake()
    {
        shake_intensity = coef_shake_intensity;
    }
}
