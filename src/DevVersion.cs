/*
 * Writes the application version into this object's TextMeshPro UI text on Awake.
 */
using UnityEngine;
using TMPro;

public class DevVersion : MonoBehaviour
{
    private TextMeshProUGUI text;

    private void Awake()
    {
        // Needs a TextMeshProUGUI on this same GameObject.
        text = GetComponent<TextMeshProUGUI>();
        text.text = Application.version;
    }
}
