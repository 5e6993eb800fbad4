/*
 * Records the chosen input mode under PlayerPrefs key "Input", overwriting any earlier choice.
 */
using UnityEngine;

public class inputstate : MonoBehaviour
{
    public void ButtonM()
    {
        PlayerPrefs.SetString("Input", "Button");
    }
    public void AccelerationM()
    {
        PlayerPrefs.SetString("Input", "Acceleration");
    }
}
