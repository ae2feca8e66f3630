/*
 * Two writing modes, Format and Add, with implicit values 0 and 1.
 */
namespace AutoMode
{
    enum WrittingMode
    {
        Format,
        Add
    }
}
