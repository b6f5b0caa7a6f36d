/*
 * Every frame, colours the fill by the slider value divided by 100 on the gradient.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderColorManager : MonoBehaviour
{
    public Slider slider;
    public Image fillImage;
    public Gradient gradient;

    void Update()
    {
        float value = slider.value / 100f;
        fillImage.color = gradient.Evaluate(value);
    }
}
