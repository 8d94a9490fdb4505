/*
 * Every frame, even in edit mode, sets the Image's fill to Value over MaxValue and, when a Text is
 * assigned, writes that ratio as a whole percentage.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom progress bar with scalable smooth transition
/// </summary>
[ExecuteInEditMode]
public class bl_ProgressBar : MonoBehaviour
{
    /// <summary>
    /// Maximum and current value of the progress
    /// </summary>
    [Range(1, 100)] public float MaxValue = 100f;
    [Range(0, 100)] public float Value = 100f;

    [SerializeField]
    private Text ValueText;
    Image _image;
    public Image m_Image
    {
        get
        {
            if(_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    void Update()
    {
        if (m_Image == null) return;
        // For example, Value 30 and MaxValue 60 give 50, then a fill of 0.5 and the label "50%".
        var val = (Value / MaxValue) * 100f;
        val /= 100f;
        m_Image.fillAmount = val;
        if(ValueText != null)
        {
            ValueText.text = (val * 100).ToString("F0") + "%";
        }
    }
}
