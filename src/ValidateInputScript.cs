/*
 * Limits a TMP_InputField on the same object to digits by checking each typed character.
 */
using UnityEngine;
using TMPro;


public class ValidateInputScript : MonoBehaviour
{
    private void Awake()
    {
        TMP_InputField input = transform.GetComponent<TMP_InputField>();
        input.onValidateInput += delegate (string text, int charIndex, char addedChar) { return MyValidateFuncition(text, charIndex, addedChar);};
    }
    private char MyValidateFuncition(string text, int charIndex, char addedChar) {
        try
        {

            // A one-character string parses only when it is a digit. Anything else throws, is
            // caught, and returns '\0', which the input field treats as rejecting the character.
            int.Parse(addedChar.ToString());
            return (addedChar);
        }
        catch
        {
        }
        return '\0';
    }
}
