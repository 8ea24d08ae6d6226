using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        //Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Only ASCII digits pass: each is appended to the text and moves pos by one. Returning
            // 0 rejects the character.
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char) 0;
        }
    }
}
