/*
 * Displays the given string in its serialized Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeacText : MonoBehaviour
{
    [SerializeField]private Text text;
    public void ChangeText(string talk)
    {
        text.text = talk;
    }
}
