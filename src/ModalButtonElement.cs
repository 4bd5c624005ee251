/*
 * Holds one modal button's label and Button, which ModalUI fills in for each button it creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalButtonElement : MonoBehaviour
{
    public Text label;
    public Button button;
}
