using System;
using UnityEngine;
using TMPro;

namespace TMPro
{
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Check if input is a numerical value & return it. If not, return null character.
            if (ch >= '0' && ch <= '9')
            {
                // Inserts the accepted character at the caret, then advances the caret past it.
                text = text.Insert(pos, ch.ToString());
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}
