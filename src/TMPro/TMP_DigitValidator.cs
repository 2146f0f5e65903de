/*
 * Accepts only the digits 0 to 9, appending each to the text and moving the caret one step. Any
 * other character is rejected by returning zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}
