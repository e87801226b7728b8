/*
 * Kinds of numeric field that KeyHelp.ValidateKey checks typed characters against.
 */
namespace Jalvinor.Windows
{
    public enum ValidateKeyStyle
    {
        Decimal,
        Integer,
        /// <summary>Digits with one decimal point, the same check as Decimal.</summary>
        Numdot = Decimal,
        /// <summary>A number followed by a distance unit; every character is accepted.</summary>
        NumberDistance_Unit = 2
    }
}
