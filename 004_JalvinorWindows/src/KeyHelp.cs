/*
 * Decides whether one typed character may enter a numeric field. Integer allows digits and control
 * keys such as backspace, and Decimal also allows a single point, which is refused when dest
 * already holds one. Any other style accepts every character.
 */
using System;

namespace Jalvinor.Windows
{
    public abstract class KeyHelp
    {
        public static bool ValidateKey(ValidateKeyStyle style, char ch, string dest, int decimalPlaces)
        {
            bool isValid = true;
            switch (style)
            {
                case ValidateKeyStyle.Decimal:
                    if (!Char.IsDigit(ch) && !Char.IsControl(ch))
                    {
                        if (ch != '.' || dest.IndexOf('.') != -1)
                        {
                            isValid = false;
                        }
                    }
                    break;
                case ValidateKeyStyle.Integer:
                    if (!Char.IsDigit(ch) && !Char.IsControl(ch))
                    {
                        isValid = false;
                    }
                    break;
            }
            return isValid;
        }
    }
}
