/*
 * Holds one title text reference and defines no behaviour.
 */
using TMPro;
using UnityEngine;

public class VFXTitileManager : MonoBehaviour
{
    public TextMeshProUGUI titleText;
}
