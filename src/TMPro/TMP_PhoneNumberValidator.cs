/*
 * Formats digits typed into a TMP input field as a phone number shaped (###) ###-####, adding the
 * parenthesis, space and dash as the text grows. Non-digits are rejected by returning zero. Each
 * accepted digit is appended according to the current text length, and pos moves past the new
 * characters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Check for valid characters.
            if (ch < '0' || ch > '9')
                return (char)0;

            int length = text.Length;

            // Runs cases 0 through the current length, but only the case equal to length changes
            // the text. Because every case sets pos, pos ends with the last case's value. Text of
            // 14 or more characters gets nothing appended, and pos ends at 14.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Trace from empty text while typing 5551234567: "(5", then "(55", then case 3
                    // gives "(555) ". Cases 6 and 7 add digits, case 8 gives "(555) 123-", and
                    // cases 10 to 13 finish "(555) 123-4567".
                    case 0: // Format is (###) ###-####
                        if (i == length)
                            text = "(" + ch;                       
                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text = text + ch;
                        pos = 2;
                        break;

                    case 2:
                        if (i == length)
                            text = text + ch;
                        pos = 3;
                        break;

                    case 3:
                        if (i == length)
                            text = text + ch + ") ";
                        pos = 6;
                        break;
                    // Cases 1, 4, 5 and 9 apply only when the text lacks the punctuation the other
                    // cases add. For example, "(555" of length 4 gets ") " before the digit.
                    case 4:
                        if (i == length)
                            text = text + ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text = text + " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text = text + ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text = text + ch;
                        pos = 8;
                        break;
                    case 8:
                        if (i == length)
                            text = text + ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text = text + "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text = text + ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text = text + ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text = text + ch;
                        pos = 13;
                        break;
                    case 13:
                        if (i == length)
                            text = text + ch;
                        pos = 14;
                        break;

                }
            }
            
       
            // An accepted digit is returned even when no case appended it.
            return ch;
        }        
    }
}
