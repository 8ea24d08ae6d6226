/*
 * An input validator that accepts only digits and formats them as "(ddd) ddd-dddd" while they are
 * typed. Each new digit is appended according to the current text length, with the brackets, space
 * and dash inserted as needed, and the caret is moved to the end.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Logs on every keystroke, including rejected ones.
            Debug.Log("Trying to validate...");
            //First filter out characters that are not digits
            if ((ch < '0') || (ch > '9'))
                return (char) 0;

            //Construct the phone number with '(' ... ')' '-' as separators.
            int selPos = 0;
            // Only the case where i equals n appends anything. The earlier passes only overwrite
            // selPos, so the result depends only on the current length n, and the digit always
            // goes at the end wherever pos was. At length 14, the full "(555) 123-4567", no case
            // matches i == n, so the text stays unchanged but pos becomes 14 and ch is still
            // returned.
            for (int i = 0, n = text.Length; i < n + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        // Empty text becomes "(5" with the caret at 2, because the bracket is
                        // added in front.
                        if (i == n) text = "(" + ch;
                        selPos = 2;
                        break;
                    case 1:
                        if (i == n) text += ch;
                        selPos = 2;
                        break;
                    case 2:
                        if (i == n) text += ch;
                        selPos = 3;
                        break;
                    case 3:
                        // Example: "(55" plus 5 gives "(555) " and caret 6. Cases 4, 5 and 9 cover
                        // text whose separator was deleted, so "(555" plus 1 gives "(555) 1".
                        if (i == n) text += ch + ") ";
                        selPos = 6;
                        break;
                    case 4:
                        if (i == n) text += ") " + ch;
                        selPos = 7;
                        break;
                    case 5:
                        if (i == n) text += " " + ch;
                        selPos = 7;
                        break;
                    case 6:
                        if (i == n) text += ch;
                        selPos = 7;
                        break;
                    case 7:
                        if (i == n) text += ch;
                        selPos = 8;
                        break;
                    case 8:
                        if (i == n) text += ch + "-";
                        selPos = 10;
                        break;
                    case 9:
                        if (i == n) text += "-" + ch;
                        selPos = 11;
                        break;
                    case 10:
                        if (i == n) text += ch;
                        selPos = 11;
                        break;
                    case 11:
                        if (i == n) text += ch;
                        selPos = 12;
                        break;
                    case 12:
                        if (i == n) text += ch;
                        selPos = 13;
                        break;
                    case 13:
                        if (i == n) text += ch;
                        selPos = 14;
                        break;
                }
            }

            //Set new cursor position.
            pos = selPos;

            return ch;
        }
    }
}
